/*
 * Drives the built scene from the console. Main parses the key=value arguments, starts the level
 * through LevelScene.Start, then reads lines until input ends and splits each on spaces for
 * Execute. Commands find objects and their components by name through reflection; call, set and
 * inspect reach the public members of the first component that has a match. An exception in one
 * command is printed, and the loop goes on with the next line.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// dotnet run --project example -- [level=N] [money=N] [free] [ctrl=N]
/// Sets the player's saved state (ctrl: the control scheme), loads the scene "Level", then reads commands, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int level = 1, money = 0, ctrl = 0;
        // Later arguments override earlier ones, and "free" must be an exact argument. A number
        // that int.Parse rejects throws here, before the scene starts and outside the loop's try.
        foreach (string arg in args)
        {
            if (arg.StartsWith("level=")) level = int.Parse(arg.Substring(6));
            if (arg.StartsWith("money=")) money = int.Parse(arg.Substring(6));
            if (arg.StartsWith("ctrl=")) ctrl = int.Parse(arg.Substring(5));
        }
        // The ctrl value goes into the "CtrlType" pref in the callback, after the load but before
        // the first frame.
        LevelScene.Start(level, money, args.Contains("free"), () => PlayerPrefs.SetInt("CtrlType", ctrl));
        Console.WriteLine("Scene \"Level\" loaded. Commands: wait S | call OBJECT METHOD [ARGS] | post NAME | axis NAME +|-|0 | set OBJECT MEMBER VALUE | show | inspect OBJECT");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // A missing word shows up as an index past the end of words. Invoke and SetValue
                // wrap a failing method's error in an inner exception, whose message is shown
                // instead.
                Console.WriteLine("error: " + (e is IndexOutOfRangeException ? "missing argument" : (e.InnerException ?? e).Message));
            }
        }
    }

    static void Execute(string[] words)
    {
        // An empty or all-space line splits into no words, so FirstOrDefault gives null and
        // nothing runs.
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" works under any locale.
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "call":
                Call(Find(words[1]), words[2], words.Skip(3).ToArray());
                break;
            case "post":
                NotificationCenter.DefaultCenter.PostNotification(null, words[1]);
                break;
            case "axis":
                // Any word other than + or - sets the axis to zero.
                if (words[2] == "+") CrossPlatformInputManager.SetAxisPositive(words[1]);
                else if (words[2] == "-") CrossPlatformInputManager.SetAxisNegative(words[1]);
                else CrossPlatformInputManager.SetAxisZero(words[1]);
                break;
            case "set":
                // The value is rejoined from the remaining words, so it may hold spaces, though a
                // run of spaces becomes one.
                Set(Find(words[1]), words[2], string.Join(" ", words.Skip(3)));
                break;
            case "show":
                // global:: is needed because inside Program the name Main means the Main method,
                // not the Main class.
                Console.WriteLine($"scene: {Application.loadedLevelName}  time scale: {Time.timeScale}  money: {(global::Main.Sington().GetUserData().money)}");
                foreach (GameObject root in AllObjects().Where(o => o.transform.parent == null)) Show(root.transform, "  ");
                break;
            case "inspect":
                foreach (Component component in Components(Find(words[1])))
                {
                    Console.WriteLine(component.GetType().Name);
                    foreach (MemberInfo member in Members(component.GetType())) Console.WriteLine($"  {member.Name} = {Format(Read(component, member))}");
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so hidden panels can be found, inspected
    /// and set.
    /// </summary>
    static GameObject[] AllObjects() => Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).ToArray();

    /// <summary>The object of that name, an active one first.</summary>
    public static GameObject Find(string name)
    {
        // Ordering by !activeInHierarchy puts active objects (false) first, so an active object
        // wins among same-named ones.
        return AllObjects().Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault() ?? throw new ArgumentException("no object " + name);
    }

    static Component[] Components(GameObject go) => Resources.FindObjectsOfTypeAll<Component>().Where(c => c.gameObject == go).ToArray();

    static void Call(GameObject go, string methodName, string[] args)
    {
        foreach (Component component in Components(go))
        {
            // A method matches when the word count lies between its required and total parameter
            // counts. For example, "call FollowCamera ChangeCameraByName Camera_First" gives one
            // word to a method with one required parameter and two in all, so it matches, and
            // immediately takes its default, false. The first component with a match is called,
            // and no other.
            MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                // Each word goes through Convert.ChangeType, which handles strings, numbers, bools
                // and other convertible types and throws for the rest.
                object[] values = parameters.Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
                method.Invoke(component, values);
                return;
            }
        }
        throw new ArgumentException($"no method {methodName} on {go.name}");
    }

    static void Set(GameObject go, string memberName, string value)
    {
        foreach (Component component in Components(go))
        {
            // The first component with a public instance field or non-indexed property of that
            // name takes the value.
            MemberInfo member = Members(component.GetType()).FirstOrDefault(m => m.Name == memberName);
            if (member is FieldInfo field) field.SetValue(component, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            if (member is PropertyInfo property) property.SetValue(component, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
            if (member != null) return;
        }
        throw new ArgumentException($"no member {memberName} on {go.name}");
    }

    static MemberInfo[] Members(Type type)
    {
        // Members declared on Component or UnityEngine.Object, such as transform and name, are
        // left out of listing and setting.
        return type.GetMembers(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m is FieldInfo || m is PropertyInfo p && p.GetIndexParameters().Length == 0)
            .Where(m => m.DeclaringType != typeof(Component) && m.DeclaringType != typeof(UnityEngine.Object)).ToArray();
    }

    static object Read(Component component, MemberInfo member)
    {
        try
        {
            // A getter that throws gives its message as the value, so one bad member does not stop
            // the listing.
            return member is FieldInfo field ? field.GetValue(component) : ((PropertyInfo)member).GetValue(component);
        }
        catch (Exception e)
        {
            return "error: " + (e.InnerException ?? e).Message;
        }
    }

    static void Show(Transform node, string indent)
    {
        // An inactive object is skipped with its whole subtree, so show lists only what is active.
        if (!node.gameObject.activeInHierarchy) return;
        UnityEngine.UI.Text text = node.GetComponent<UnityEngine.UI.Text>();
        Console.WriteLine(indent + node.gameObject.name + (text != null ? ": " + text.text : ""));
        foreach (Transform child in AllObjects().Select(o => o.transform).Where(t => t.parent == node)) Show(child, indent + "  ");
    }

    static string Format(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            // A destroyed Unity object is not a C# null, but its overloaded == reports it equal to
            // null; this case catches it before the Component case would read its gameObject.
            case UnityEngine.Object unityObject when unityObject == null:
                return "null (destroyed)";
            case Component component:
                return component.gameObject.name;
            case GameObject go:
                return go.name;
            case string text:
                return "\"" + text + "\"";
            // Strings come before IEnumerable because a string is a sequence of chars, and
            // dictionaries come before it so entries print as key: value.
            case IDictionary dictionary:
                return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => k + ": " + Format(dictionary[k]))) + "}";
            case IEnumerable items:
                return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
        }
        Type type = value.GetType();
        // Other class values print their public fields recursively, for example a CameraView as
        // {name: "Camera_First", distance: 0.2, height: 0.4}; structs and delegates fall through
        // to Convert.ToString.
        if (type.IsClass && !(value is Delegate))
        {
            return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + ": " + Format(f.GetValue(value)))) + "}";
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
