using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The vehicle's boost: it pushes the vehicle harder for the boost's time, and while the "Boost"
/// button is held.
/// </summary>
public class CarMachineCon : MonoBehaviour
{
    public float boostAcceleration = 20;
    public float boostTime;

    public void DoBoost(float seconds)
    {
        boostTime = Mathf.Max(boostTime, seconds);
    }

    void FixedUpdate()
    {
        boostTime = Mathf.Max(boostTime - Time.deltaTime, 0);
        if (boostTime > 0 || CrossPlatformInputManager.GetButton("Boost"))
        {
            GetComponent<Rigidbody>().AddForce(transform.forward * boostAcceleration, ForceMode.Acceleration);
        }
    }
}
