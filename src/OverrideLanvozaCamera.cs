using UnityEngine;

/// <summary>
/// This vehicle's own first-person view, written into the follow camera's views.
/// </summary>
public class OverrideLanvozaCamera : MonoBehaviour
{
    public SmoothFollow.CameraView firstView = new SmoothFollow.CameraView { name = "Camera_First" };

    public void OverrideTargetData(SmoothFollow follow)
    {
        follow.views.RemoveAll(v => v.name == firstView.name);
        follow.views.Add(firstView);
    }
}
