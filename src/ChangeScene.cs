using DG.Tweening;

public static class ChangeScene
{
    /// <summary>
    /// Loads the scene after the given number of real seconds.
    /// </summary>
    public static void StartChange(string sceneName, float delay)
    {
        DOVirtual.DelayedCall(delay, () => { Loading.LoadScene(sceneName); });
    }
}
