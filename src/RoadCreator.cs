using UnityEngine;

/// <summary>
/// The road of a level prefab.
/// </summary>
public class RoadCreator : MonoBehaviour
{
}
