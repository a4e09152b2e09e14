/*
 * Keeps a list of observer components for each notification name. A post calls SendMessage with
 * that name and a new Notification on each observer, in the order added. The default center is
 * made on first use, on an object kept across loads. An observer added twice receives each post
 * twice.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts a named notification to every observer of that name, by calling the observer's method
/// of the same name with the Notification. Observers destroyed since are skipped.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
    public class Notification
    {
        public Component sender;
        public string name;

        public Notification(Component sender, string name)
        {
            this.sender = sender;
            this.name = name;
        }
    }

    static NotificationCenter defaultCenter;

    Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                GameObject go = new GameObject("Default Notification Center");
                DontDestroyOnLoad(go);
                defaultCenter = go.AddComponent<NotificationCenter>();
            }
            return defaultCenter;
        }
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
        {
            observers[name] = new List<Component>();
        }
        observers[name].Add(observer);
    }

    public void PostNotification(Component sender, string name)
    {
        if (!observers.ContainsKey(name))
        {
            return;
        }
        // Destroyed observers compare equal to null and are pruned before sending.
        observers[name].RemoveAll(o => o == null);
        Notification note = new Notification(sender, name);
        // The list is copied first, so an observer that adds observers during its message leaves
        // the loop unchanged.
        foreach (Component observer in observers[name].ToArray())
        {
            observer.SendMessage(name, note);
        }
    }
}
