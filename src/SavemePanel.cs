using UnityEngine;

/// <summary>
/// Offers to go on after a fail, for money or for a rewarded ad. hasad tells whether an ad is
/// ready; the ad services never make one ready here.
/// </summary>
public class SavemePanel : MonoBehaviour
{
    public bool hasad;

    public void ShowPanel()
    {
        gameObject.SetActive(true);
    }
}
