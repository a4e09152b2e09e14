using UnityEngine;
using DG.Tweening;

/// <summary>
/// A UI piece known by its object's name. Show activates it and scales it in, Hide scales it out
/// and deactivates it, SetTweenHide hides it at once. The static forms act on every piece of that
/// name, hidden ones too, and all of them run on real time, so they work while the game is paused.
/// </summary>
public class UITween : MonoBehaviour
{
    public float duration = 0.3f;

    public static void ShowTween(string tweenName)
    {
        foreach (UITween tween in Named(tweenName))
        {
            tween.Show();
        }
    }

    public static void HideTween(string tweenName)
    {
        foreach (UITween tween in Named(tweenName))
        {
            tween.Hide();
        }
    }

    public static void SetTweenHide(string tweenName)
    {
        foreach (UITween tween in Named(tweenName))
        {
            tween.transform.DOKill();
            tween.gameObject.SetActive(false);
        }
    }

    static UITween[] Named(string tweenName)
    {
        return System.Array.FindAll(Resources.FindObjectsOfTypeAll<UITween>(), t => t.gameObject.name == tweenName);
    }

    public void ShowAllThisName()
    {
        ShowTween(gameObject.name);
    }

    public void HideAllThisName()
    {
        HideTween(gameObject.name);
    }

    public void Show()
    {
        transform.DOKill();
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, duration).SetUpdate(true);
    }

    public void Hide()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, duration).SetUpdate(true).OnComplete(() => { gameObject.SetActive(false); });
    }
}
