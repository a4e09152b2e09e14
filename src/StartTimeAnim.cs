using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The start countdown: it shows n down to 1, one a second, then hides and calls back.
/// </summary>
public class StartTimeAnim : MonoBehaviour
{
    public Text countText;

    public void init()
    {
        countText.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void PlayAnim(int count, Action callBack)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < count; i++)
        {
            string shown = (count - i).ToString();
            DOVirtual.DelayedCall(i, () => { countText.text = shown; });
        }
        DOVirtual.DelayedCall(count, () =>
        {
            gameObject.SetActive(false);
            callBack();
        });
    }
}
