/*
 * Places its object behind and above the target by the current named view, easing there each
 * LateUpdate or jumping there when asked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The follow camera. Each named view puts the camera behind and above its target; LateUpdate eases
/// it there.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
    [System.Serializable]
    public class CameraView
    {
        public string name;
        public float distance;
        public float height;
    }

    public Transform target;
    public List<CameraView> views = new List<CameraView>();
    public CameraView currentView;
    public float damping = 5;

    public void ChangeCameraByName(string viewName, bool immediately = false)
    {
        // An unknown name keeps the current view.
        currentView = views.Find(v => v.name == viewName) ?? currentView;
        if (immediately)
        {
            UpdateCamera(true);
        }
    }

    public void UpdateCamera(bool immediately)
    {
        if (target == null || currentView == null)
        {
            return;
        }
        // With the target at the origin facing +z, distance 6 and height 2 give (0, 2, -6).
        Vector3 wanted = target.position - target.forward * currentView.distance + Vector3.up * currentView.height;
        // Each frame covers damping × deltaTime of the gap: 5 × 0.02 = 0.1.
        transform.position = immediately ? wanted : Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
        transform.rotation = Quaternion.LookRotation(target.position - transform.position);
    }

    void LateUpdate()
    {
        UpdateCamera(false);
    }
}
