using UnityEngine;
using DG.Tweening;

/// <summary>
/// The pop shown when a pickup is taken. It stays for animTime seconds.
/// </summary>
public class GetRewardAnim : MonoBehaviour
{
    public float animTime = 1;

    public void PlayAnim()
    {
        gameObject.SetActive(true);
        DOVirtual.DelayedCall(animTime, () => { gameObject.SetActive(false); });
    }
}
