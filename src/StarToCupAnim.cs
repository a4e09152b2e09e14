using UnityEngine;

/// <summary>
/// The score panel: the player's bar with its three stars.
/// </summary>
public class StarToCupAnim : MonoBehaviour
{
    public StarScoreItem playerItem;
}
