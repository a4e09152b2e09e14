using UnityEngine;

/// <summary>
/// Pops the free-mode tip window once; the pref remembers that it was shown.
/// </summary>
public class FreeModeTipManage : MonoBehaviour
{
    public static FreeModeTipManage single;

    public GameObject tipWindow;

    string shownKey = "FreeModeTipShown";

    void Awake()
    {
        single = this;
    }

    public void CheckPopWindowTip()
    {
        if (PlayerPrefs.GetInt(shownKey, 0) == 0)
        {
            PlayerPrefs.SetInt(shownKey, 1);
            tipWindow.SetActive(true);
        }
    }
}
