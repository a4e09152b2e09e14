using UnityEngine;

/// <summary>
/// The vehicle's first-person state: its first-person camera shows only in that state.
/// </summary>
public class PartyBus : MonoBehaviour
{
    public GameObject FirstCamera;
    public bool firstState;

    public void SetFirstState(bool first)
    {
        firstState = first;
        FirstCamera.SetActive(first);
    }
}
