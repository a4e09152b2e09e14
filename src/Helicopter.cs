/*
 * Flies a Rigidbody from cross-platform input axes, switching between two states. In Land, a
 * negative LeftVertical raises powerValue toward 1, and otherwise power decays; reaching 1
 * switches to Fly, turns gravity off and starts a looping bob tween on body. In Fly, the axes push
 * the craft up or down, sideways and forward, yaw it, tilt the visual body child, add a levelling
 * torque and cap its speed. LandDetect runs after this each physics step and returns to Land, with
 * gravity, when ground is within reach and LeftVertical is positive. FixedUpdate does nothing
 * until isCanUse is true.
 */
using UnityEngine;
using DG.Tweening;

public class Helicopter : MonoBehaviour
{
    public enum HelicoperState
    {
        Land, Fly
    }

    public bool isCanUse = false;
    public float powerSpeed = 0.1f;
    public float changeToFlyStateTime = 1;
    public float force = 1000f;

    /// <summary>
    /// Spin-up level in 0..1, read by the rotor and audio components. With powerSpeed 0.1, it takes
    /// 10 seconds to rise from 0 to 1.
    /// </summary>
    public float powerValue;

    public float upAcceleration = 200;
    public float sideAcceleration = 200;
    public float forwardAcceleration = 200;

    public float maxSpeed = 10;
    /// <summary>
    /// Scales the levelling torque per degree of tilt. With 0.0001, a 10 degree tilt adds 0.001 to
    /// the angular velocity each physics step.
    /// </summary>
    public float stableValue = 0.0001f;

    /// <summary>
    /// Length of the downward ray used to detect ground.
    /// </summary>
    public float landDetectDistance = 1;

    public Rigidbody rigibody;
    public Transform body;
    public Vector3 bodyAngle = Vector3.zero;

    public HelicoperState state;

    private void Start()
    {
        rigibody = GetComponent<Rigidbody>();
    }

    private void LateUpdate()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Returns the craft to Land whenever ground is within landDetectDistance below the pivot and
    /// LeftVertical is positive. The debug line is red on a hit and green otherwise.
    /// </summary>
    void LandDetect()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, landDetectDistance))
        {
            Debug.DrawLine(transform.position, transform.position + Vector3.down * landDetectDistance, Color.red);
            if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("LeftVertical") > 0)
            {
                // Kills the bob tween, leaving body at whatever height it had reached.
                body.DOKill();
                state = HelicoperState.Land;
                rigibody.useGravity = true;
            }
        }
        else
        {
            Debug.DrawLine(transform.position, transform.position + Vector3.down * landDetectDistance, Color.green);
        }
    }
    void FixedUpdate()
    {
        if (!isCanUse)
        {
            return;
        }
        if (state == HelicoperState.Land)
        {
            if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("LeftVertical") < 0)
            {
                // Inside FixedUpdate, Time.deltaTime gives the fixed step, so the rise rate does
                // not depend on frame rate. If Land was just re-entered with power still at 1, a
                // negative LeftVertical switches straight back to Fly on the next step.
                powerValue = Mathf.MoveTowards(powerValue, 1, powerSpeed * Time.deltaTime);
                if (powerValue == 1)
                {
                    state = HelicoperState.Fly;
                    rigibody.useGravity = false;
                    // Moves body between its current local height and 0.5 over one second, back
                    // and forth, for as long as the craft stays in Fly.
                    body.DOLocalMoveY(0.5f, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                powerValue = Mathf.MoveTowards(powerValue, 0, powerSpeed * Time.deltaTime);
            }
        }
        if (state == HelicoperState.Fly)
        {
            // The axis is negated, so a negative LeftVertical climbs and a positive one descends,
            // which matches the landing check.
            rigibody.AddForce(-transform.up * (upAcceleration * UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("LeftVertical")), ForceMode.Acceleration);
            // Lerp with a factor of 2 * delta moves about 4 percent of the remaining gap per 0.02
            // second step toward 30 degrees times the axis. Only the body child turns, not the
            // Rigidbody.
            bodyAngle.z = Mathf.Lerp(bodyAngle.z, -30 * UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"), 2 * Time.deltaTime);
            bodyAngle.x = Mathf.Lerp(bodyAngle.x, 30 * UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical"), 1 * Time.deltaTime);
            body.localEulerAngles = bodyAngle;
            rigibody.AddForce(transform.right * UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal") * sideAcceleration, ForceMode.Acceleration);
            rigibody.AddForce(transform.forward * UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical") * forwardAcceleration, ForceMode.Acceleration);
            rigibody.AddTorque(new Vector3(0, UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("LeftHorizontal") * 1, 0), ForceMode.Acceleration);
            // DeltaAngle turns each Euler angle from 0..360 into the signed turn back to level, in
            // -180..180, so the torque grows with the tilt, turns the craft back, and is zero when level.
            Vector3 tilt = new Vector3(Mathf.DeltaAngle(transform.eulerAngles.x, 0), 0, Mathf.DeltaAngle(transform.eulerAngles.z, 0));
            if (tilt.z > 0)
            {
                rigibody.AddTorque(transform.forward * tilt.z * stableValue, ForceMode.VelocityChange);
            }
            if (tilt.z < 0)
            {
                rigibody.AddTorque(transform.forward * tilt.z * stableValue, ForceMode.VelocityChange);
            }
            if (tilt.x > 0)
            {
                rigibody.AddTorque(transform.right * tilt.x * stableValue, ForceMode.VelocityChange);
            }
            if (tilt.x < 0)
            {
                rigibody.AddTorque(transform.right * tilt.x * stableValue, ForceMode.VelocityChange);
            }
            // Rescales an overspeed velocity and keeps its direction. For example, a velocity of
            // 12 with maxSpeed 10 becomes 10.
            if (rigibody.velocity.magnitude > maxSpeed)
            {
                rigibody.velocity = rigibody.velocity.normalized * maxSpeed;
            }
        }
        LandDetect();
    }
}
