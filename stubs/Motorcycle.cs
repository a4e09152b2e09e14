// Plain stand-in for the Realistic Motorcycle Controller asset (RMCRealisticMotorcycleController,
// RMCWheelSkidmarks): no wheels or suspension. With control it reads the virtual axes "Vertical"
// and "Horizontal" and pushes its Rigidbody along its forward axis.
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class RMCRealisticMotorcycleController : MonoBehaviour
{
    public bool canControl = true;
    public bool controlByOther;
    public bool skidAnyWay;
    public float acceleration = 10;
    public float chassisHorizontalLeanLerpMax = 10;
    public float fullStateSpeed = 60;
    public AudioSource engineAudio;
    public float skidVolume;

    float motorInput, steerInput;

    public Rigidbody GetRigid => GetComponent<Rigidbody>();
    public float GetMotorInput => motorInput;
    public float GetSteerInput => steerInput;
    /// <summary>Km/h, from the Rigidbody's speed.</summary>
    public float speed => GetRigid.velocity.magnitude * 3.6f;
    public float Speed => speed;
    /// <summary>Backing up under negative motor input.</summary>
    public bool IsRevering => motorInput < 0 && transform.InverseTransformDirection(GetRigid.velocity).z < 0;

    public void UpdateInputs(float motor, float steer, bool brake)
    {
        motorInput = motor;
        steerInput = steer;
    }

    void FixedUpdate()
    {
        bool driven = canControl && !controlByOther;
        UpdateInputs(driven ? CrossPlatformInputManager.GetAxis("Vertical") : 0, driven ? CrossPlatformInputManager.GetAxis("Horizontal") : 0, false);
        GetRigid.AddForce(transform.forward * (motorInput * acceleration), ForceMode.Acceleration);
    }

    public void PlayEngineSound(bool starting)
    {
        Debug.Log(starting ? "Motorcycle: engine starting" : "Motorcycle: engine running");
        engineAudio.loop = !starting;
        engineAudio.Play();
    }

    public void playSkidAudio(float volume) => skidVolume = volume;
}

public class RMCWheelSkidmarks : MonoBehaviour
{
}
