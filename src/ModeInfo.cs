using UnityEngine;

/// <summary>
/// The mode chosen before the level. It lives beside Main, so it is kept across scenes with it.
/// </summary>
public class ModeInfo : MonoBehaviour
{
    public bool freeMode;

    public static ModeInfo GetSington()
    {
        Main main = Main.Sington();
        return main.GetComponent<ModeInfo>() ?? main.gameObject.AddComponent<ModeInfo>();
    }

    public bool IsInFreeMode()
    {
        return freeMode;
    }
}
