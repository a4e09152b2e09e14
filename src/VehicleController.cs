using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// A car pushed along its forward axis by the throttle axis.
/// </summary>
public class VehicleController : MonoBehaviour
{
    public string ThrottleAxisName = "Vertical";
    public Rigidbody rigibody;
    public float acceleration = 5;

    void Awake()
    {
        rigibody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        rigibody.AddForce(transform.forward * (CrossPlatformInputManager.GetAxis(ThrottleAxisName) * acceleration), ForceMode.Acceleration);
    }
}
