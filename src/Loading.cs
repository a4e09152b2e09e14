/*
 * Switches straight to the named scene, with no delay of its own.
 */
using UnityEngine;

public static class Loading
{
    public static void LoadScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }
}
