/*
 * Drives a rider's Animator and foot and hand IK from an RMCRealisticMotorcycleController. Each
 * frame, Update reads the bike's speed, steering and reversing flag and sets the Speed, CtrlDir,
 * Reversing and Driving parameters. It then picks a foot mode: in reverse or near standstill, the
 * feet step around two small looping Curvy splines; otherwise they go to the driving positions or
 * their IK fades out. UpdateFootPosition, UpdateHandWeight and SmoothCtrl keep their state in this
 * component's fields between frames, and CheckRootIkconfigureIndex finds the IK entry indices on
 * demand. StartEngine starts a chain of delayed calls, and the OutSide notification switches to
 * the death state.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using DG.Tweening;
using System.Collections.Generic;
using FluffyUnderware.Curvy;

public class MotorDriverAnimator : MonoBehaviour {
    public RMCRealisticMotorcycleController targetMotorcycle;
    public Animator driver;
    public AnimatorIKControl animatorIKControl;
    /// <summary>
    /// When true, the Speed parameter gets the raw speed; when false, it is clamped to
    /// animatorHighSpeedValue.
    /// </summary>
    public bool moveDriverBodyInHightSpeed = true;
    public bool movePassagerBodyInHightSpeed = true;
    public float animatorHighSpeedValue = 38;
    /// <summary>
    /// Enables the animator layer 1 weight changes in InitDriverStart and at full speed.
    /// </summary>
    public bool bendDriverBody = true;
    public List<RMCWheelSkidmarks> wheelSkids = new List<RMCWheelSkidmarks>();

    /// <summary>
    /// While set, UpdateHandWeight leaves entry 0 of iKConfigures untouched.
    /// </summary>
    public bool inCheeringFlag;
    public GameObject dollDriver;
    public bool useDollDriver;

    /// <summary>
    /// Foot loop travel, in spline tf per second. Each frame uses at most 0.02 seconds of it, so a
    /// value of 2 moves a foot by at most 0.04 per frame.
    /// </summary>
    public float footSplineTfMoveSpeed;
    public float footIkControlWeightMoveTowardSpeed = 2;
    public float footIkControlPositionLerpSpeed = 30;
    public float footDrivingPositionLerpSpeed = 3;

    public Transform leftFootDrivingPosition;
    public Transform rightFootDrivingPosition;

    /// <summary>
    /// Phase gap between the feet on their loops; 0.5 puts them half a loop apart.
    /// </summary>
    public float leftAndRightFootPercentOffset = 0.5f;
    public float footPercentMaxDeltaOffset = 0.2f;
    /// <summary>
    /// Bike speed at or below which the rider switches to foot mode, and below which the feet stop
    /// stepping.
    /// </summary>
    public float footmoveMinSpeed = 0.1f;
    public float reversingMinSpeed = 0.01f;

    public float rightFootCurrentTfPosition;

    /// <summary>
    /// Index 0 is the left foot's loop and index 1 the right foot's. Each needs at least four
    /// control points, which Start reshapes.
    /// </summary>
    public CurvySpline[] footPositionSpline;

    /// <summary>
    /// Lean limit used while riding. Start overwrites it with the motorcycle's value, so it can be
    /// restored after foot mode.
    /// </summary>
    public float maxHorizontalLean = 0f;
    /// <summary>
    /// Lean limit applied to the motorcycle while in foot mode.
    /// </summary>
    public float minHorizontalLean = 2;

    public Vector3 localSpeed;
    public bool isReveing = false;
    public bool inDeathState = false;
    public bool inDrivingState = false;
    public bool inGettingState = false;
    public float currentSpeed;
    public float ctrl;
    public float footHeight = 0.125f;
    public float footDistance = 0.25f;
    public float leftFootCurrentTfPosition = 0.5f;
    /// <summary>
    /// Foot positions are spline tf values in 0..1. Because the loop starts and ends at the same
    /// point, 0 and 1 are the same place.
    /// </summary>
    public float leftFootTargetTfPosition = 0.5f;
    // IK control properties
    public int leftFootIKconfigureIndex = -1;
    public float rightFootTargetTfPosition = 0.5f;
    /// <summary>
    /// Both IK indices stay -1 until CheckRootIkconfigureIndex finds the LeftFoot and RightFoot
    /// goals. A foot whose index stays -1 is skipped in UpdateFootPosition.
    /// </summary>
    public int rightFootIKconfigureIndex = -1;


    /// <summary>
    /// Copied from the motorcycle in Start. At or above this speed, layer 1 fades out while
    /// bendDriverBody is set.
    /// </summary>
    public float fullStateSpeed;

    public Transform driverGetOnEndTargetTransform;

    public bool isAnimation;

    [SerializeField]
    public AnimatorIKControl passagerAnimatorIKControl;
    public Transform passagerTargetTransform;
    public CurvySpline[] passagerGetOnPath;
    public CurvySpline[] passagerGetOffPath;


    public float starEnterDelay = 5;
    public float starEngineSoundDelay = 2;
    public float starEngineLoopSoundDelay = 2;
    /// <summary>
    /// Counts down in Update. Once it drops below zero, GetDrivingState reports true whatever the
    /// animator state is, so hand IK fades in.
    /// </summary>
    public float startHandWeightDelayTime = 3;

    /// <summary>
    /// Shared steering value that SmoothCtrl eases from frame to frame; 1 means centred.
    /// </summary>
    public float tempPassagerCtrlDir = 1.0f;

    /// <summary>
    /// Largest steering offset from centre that SmoothCtrl allows for the driver.
    /// </summary>
    public float driverTurnnActionScale = 1f;

    public float rotationCameraDuration = 2;



    public float passagerActionSpeedScale = 0.5f;
    public float passagerTurnnActionScale = 0.5f;


    void Start()
    {
        // Registers this component for "OutSide" notifications, which NotificationCenter delivers
        // to the OutSide method.
        NotificationCenter.DefaultCenter.AddObserver(this, "OutSide");
        targetMotorcycle.UpdateInputs(0, 0, false);
        targetMotorcycle.canControl = true;
        // Each spline becomes linear and is rebuilt so that Interpolate follows straight segments
        // between the control points set below.
        RefreshSplineArray(footPositionSpline);
        RefreshSplineArray(passagerGetOnPath);
        RefreshSplineArray(passagerGetOffPath);
        for (int i = 0; i < footPositionSpline.Length; i++)
        {
            // The four points form a closed triangle in the spline's local space: up at
            // footHeight, then forward, then back at footDistance, and up again. The start and end
            // points coincide, so the feet can wrap from tf 1 to 0.
            footPositionSpline[i].ControlPoints[0].transform.localPosition = Vector3.up * footHeight;
            footPositionSpline[i].ControlPoints[1].transform.localPosition = Vector3.forward * footDistance;
            footPositionSpline[i].ControlPoints[2].transform.localPosition = -Vector3.forward * footDistance;
            footPositionSpline[i].ControlPoints[3].transform.localPosition = Vector3.up * footHeight;
        }
        maxHorizontalLean = targetMotorcycle.chassisHorizontalLeanLerpMax;

        fullStateSpeed = targetMotorcycle.fullStateSpeed;
    }

    /// <summary>
    /// Switches every spline in the array to linear interpolation and refreshes it at once. An
    /// empty array is left as it is.
    /// </summary>
    public static void RefreshSplineArray(CurvySpline[] targetCurvySplineArray) 
    {
        for (int i = 0; i < targetCurvySplineArray.Length; i++)
        {
            targetCurvySplineArray[i].Interpolation = CurvyInterpolation.Linear;
            targetCurvySplineArray[i].SetDirtyAll(true, true);
            targetCurvySplineArray[i].Refresh();
        }
    }



    /// <summary>
    /// Expects iKConfigures to contain a LeftFoot goal. It sets that entry to full weight at once,
    /// snaps entries 0 and 1 to zero weight, and turns layer 1 fully on when bendDriverBody is set.
    /// </summary>
    void InitDriverStart()
    {
        CheckRootIkconfigureIndex();
        animatorIKControl.iKConfigures[leftFootIKconfigureIndex].weight = 1;
        UpdateHandWeight(0, true);
        if (bendDriverBody)
        {
            driver.SetLayerWeight(1, 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (startHandWeightDelayTime > 0)
        {
            startHandWeightDelayTime -= Time.deltaTime;
        }
        // Both states come from the animator's current or next state, so they are already true
        // during a transition into those states.
        inDrivingState = GetDrivingState();
        inGettingState = GetGettingIn();

        ctrl = targetMotorcycle.GetSteerInput;
        if (inDeathState)
        {
            // After OutSide, the speed fed to the animator winds down at 20 units per second; for
            // example, from 10 it reaches 0 in half a second.
            currentSpeed = Mathf.MoveTowards(currentSpeed, 0, 20 * Time.deltaTime);
        }
        else
        {
            currentSpeed = targetMotorcycle.Speed;
        }
        // Idle is set by StopEngine and cleared by StartEngine, so this branch runs only after the
        // engine has started.
        if (!driver.GetBool("Idle"))
        {
            // Velocity in the bike's own frame; z is the forward component, which the standstill
            // check for CtrlDir uses.
            localSpeed = targetMotorcycle.transform.InverseTransformDirection(targetMotorcycle.GetRigid.velocity);
            if (localSpeed.z <= reversingMinSpeed)
            {
                isReveing = true;
            }
            else
            {
                isReveing = false;
            }
            if (targetMotorcycle.GetMotorInput <= 0 && localSpeed.z < 0)
            {
                if (localSpeed.z < -reversingMinSpeed)
                {
                    isReveing = true;
                }
            }
            else
            {
                isReveing = false;
            }
            isReveing = targetMotorcycle.IsRevering;
            // A nearly stopped bike also takes the reversing path, so the rider puts their feet
            // down.
            if (!isReveing && targetMotorcycle.Speed <= footmoveMinSpeed)
            {
                isReveing = true;
            }
            if (inDrivingState || inGettingState)
            {
                UpdateHandWeight(1);
            }

            if (!isAnimation)
            {
                // When stopped and not rolling forward, steering is eased back to centre (1).
                // Otherwise, steer input in -1..1 maps to 0..2.
                if (targetMotorcycle.Speed < footmoveMinSpeed && localSpeed.z <= reversingMinSpeed)
                {
                    driver.SetFloat("CtrlDir", SmoothCtrl(driver, 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime, driverTurnnActionScale));
                }
                else
                {
                    driver.SetFloat("CtrlDir", SmoothCtrl(driver, targetMotorcycle.GetSteerInput + 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime, driverTurnnActionScale));
                }
            }
            else
            {
                // A fixed steering pose is held while isAnimation is set.
                driver.SetFloat("CtrlDir", 0.2f);
            }
            driver.SetBool("Reversing", isReveing);
            driver.SetBool("Driving", !isReveing);
            if (isReveing)
            {
                driver.SetFloat("Speed", -currentSpeed);

                // Capping the step at 0.02 seconds keeps a long frame from jumping a foot far
                // along its loop.
                float tempSplineTfMoveSpeed = footSplineTfMoveSpeed * Mathf.Min(Time.deltaTime, 0.02f);
                if (targetMotorcycle.Speed > footmoveMinSpeed)
                {
                    // The left foot moves toward lower tf, so both feet run around the loop
                    // against the order of its control points.
                    leftFootTargetTfPosition = Mathf.Repeat(leftFootCurrentTfPosition - tempSplineTfMoveSpeed, 1);
                    // The right foot trails the left by leftAndRightFootPercentOffset, which is
                    // half a loop by default, so the feet move in opposite phase. Repeat wraps the
                    // value into 0..1. For example, with the left foot at 0.1 and a step of 0.05,
                    // the left target is 0.05 and the right foot is Repeat(0.05-0.5, 1) = 0.55.
                    rightFootTargetTfPosition = Mathf.Repeat(leftFootTargetTfPosition - leftAndRightFootPercentOffset, 1);
                    UpdateFootPosition(leftFootTargetTfPosition, rightFootTargetTfPosition);
                }
                else
                {
                    // Below footmoveMinSpeed, both feet rest at the middle of their loops.
                    UpdateFootPosition(0.5f, 0.5f);
                }
                // The lean limit is lowered while the feet are down and restored from
                // maxHorizontalLean when riding.
                targetMotorcycle.chassisHorizontalLeanLerpMax = minHorizontalLean;
                driver.SetLayerWeight(1, Mathf.MoveTowards(driver.GetLayerWeight(1), 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime));
            }
            else
            {
                targetMotorcycle.chassisHorizontalLeanLerpMax = maxHorizontalLean;
                if (moveDriverBodyInHightSpeed)
                {
                    driver.SetFloat("Speed", currentSpeed);
                }
                else
                {
                    driver.SetFloat("Speed", Mathf.Clamp(currentSpeed, 0, animatorHighSpeedValue));
                }
                // Any magnitude of 4 or more is a sentinel: the feet go to the driving positions,
                // or their IK fades out if none is set.
                UpdateFootPosition(-10, -10);
                if (targetMotorcycle.Speed >= fullStateSpeed && bendDriverBody)
                {
                    driver.SetLayerWeight(1, Mathf.MoveTowards(driver.GetLayerWeight(1), 0, footIkControlWeightMoveTowardSpeed * Time.deltaTime));
                }
                else
                {
                    driver.SetLayerWeight(1, Mathf.MoveTowards(driver.GetLayerWeight(1), 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime));
                }
            }
        }
        else
        {
            // Layer 1 fades out while idle, and hand IK stays on only while mounting or driving.
            driver.SetLayerWeight(1, Mathf.MoveTowards(driver.GetLayerWeight(1), 0, footIkControlWeightMoveTowardSpeed * Time.deltaTime));
            if (inDrivingState || inGettingState)
            {
                UpdateHandWeight(1);
            }
            else
            {
                UpdateHandWeight(0);
            }
            UpdateFootPosition(-10, -10);

        }
    }

    /// <summary>
    /// Sets the animator running, then after starEngineSoundDelay plays the start sound. That call
    /// waits starEngineLoopSoundDelay more before the loop sound, which is 4 seconds in total with
    /// the defaults.
    /// </summary>
    public void StartEngine()
    {
        driver.SetBool("Idle", false);
        DOVirtual.DelayedCall(starEngineSoundDelay, PlayStartEngineSound);
    }

    public void PlayStartEngineSound()
    {
        targetMotorcycle.PlayEngineSound(true);
        DOVirtual.DelayedCall(starEngineLoopSoundDelay, PlayEngineSound);
    }

    /// <summary>
    /// Also clears controlByOther on the motorcycle and asks CarParkGameRule to move to the next
    /// camera.
    /// </summary>
    public void PlayEngineSound()
    {
        targetMotorcycle.PlayEngineSound(false);
        targetMotorcycle.controlByOther = false;
        Debug.Log("Set :controlByOther"+targetMotorcycle.controlByOther+ " -->" + Time.time);
        CarParkGameRule.instanse.CameraNextChange();
    }

    public void StopEngine()
    {
        driver.SetBool("Idle", true);
    }



    /// <summary>
    /// Takes a tf value in 0..1 for each foot, or a magnitude of 4 or more to leave the loop. On
    /// the loop, the IK target is eased toward the world point on that foot's spline and turned
    /// toward this object's rotation, and its weight rises only while inDrivingState. Off the loop,
    /// the target eases to the foot's driving position with full weight; with no driving position,
    /// it snaps to the loop's midpoint and its weight fades to zero. The values stored at the end
    /// become the next frame's starting point, and 0.5 is stored when off the loop.
    /// </summary>
    public void UpdateFootPosition(float leftFootPercent, float rightFootPercent)
    {
        CheckRootIkconfigureIndex();
        if (leftFootIKconfigureIndex != -1)
        {
            if (Mathf.Abs(leftFootPercent) < 4)
            {
                Vector3 realPosition = animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.position;
                // Vector3.Lerp clamps its factor to 1, so at a speed of 30 the target snaps
                // straight to the spline point whenever a frame lasts 1/30 second or more.
                realPosition = Vector3.Lerp(realPosition, Interpolate(footPositionSpline[0], leftFootPercent), footIkControlPositionLerpSpeed * Time.deltaTime);
                animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.position = realPosition;
                animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.rotation = Quaternion.Lerp(
                    animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.rotation, transform.rotation, footDrivingPositionLerpSpeed * Time.deltaTime);
                if (inDrivingState )
                {
                    animatorIKControl.iKConfigures[leftFootIKconfigureIndex].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[leftFootIKconfigureIndex].weight, 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
                }
            }
            else
            {
                leftFootPercent = 0.5f;
                if (leftFootDrivingPosition == null)
                {
                    animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.position = Interpolate(footPositionSpline[0], 0.5f);
                    animatorIKControl.iKConfigures[leftFootIKconfigureIndex].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[leftFootIKconfigureIndex].weight, 0, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
                }
                else
                {
                    animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.position = Vector3.Lerp(animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.position, leftFootDrivingPosition.position, footDrivingPositionLerpSpeed * Time.deltaTime);
                    animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.rotation = Quaternion.Lerp(animatorIKControl.iKConfigures[leftFootIKconfigureIndex].targetTransform.rotation, leftFootDrivingPosition.rotation, footDrivingPositionLerpSpeed * Time.deltaTime);
                    animatorIKControl.iKConfigures[leftFootIKconfigureIndex].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[leftFootIKconfigureIndex].weight, 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
                }
            }

        }
        if (rightFootIKconfigureIndex != -1)
        {
            if (Mathf.Abs(rightFootPercent) < 4)
            {
                Vector3 realPosition = animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.position;
                realPosition = Vector3.Lerp(realPosition, Interpolate(footPositionSpline[1], rightFootPercent), footIkControlPositionLerpSpeed * Time.deltaTime);
                animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.position = realPosition;
                animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.rotation = Quaternion.Lerp(
                    animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.rotation, transform.rotation, footDrivingPositionLerpSpeed * Time.deltaTime);
                if (inDrivingState)
                {
                    animatorIKControl.iKConfigures[rightFootIKconfigureIndex].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[rightFootIKconfigureIndex].weight, 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
                }
            }
            else
            {
                rightFootPercent = 0.5f;
                if (rightFootDrivingPosition == null)
                {
                    animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.position = Interpolate(footPositionSpline[1], 0.5f);
                    animatorIKControl.iKConfigures[rightFootIKconfigureIndex].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[rightFootIKconfigureIndex].weight, 0, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
                }
                else
                {
                    animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.position = Vector3.Lerp(animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.position, rightFootDrivingPosition.position, footDrivingPositionLerpSpeed * Time.deltaTime);
                    animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.rotation = Quaternion.Lerp(animatorIKControl.iKConfigures[rightFootIKconfigureIndex].targetTransform.rotation, rightFootDrivingPosition.rotation, footDrivingPositionLerpSpeed * Time.deltaTime);
                    animatorIKControl.iKConfigures[rightFootIKconfigureIndex].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[rightFootIKconfigureIndex].weight, 1, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
                }
            }

        }
        leftFootCurrentTfPosition = leftFootPercent;
        rightFootCurrentTfPosition = rightFootPercent;
    }


    /// <summary>
    /// Returns a rotation that faces along the spline's tangent at targetTf, turned into world
    /// space. TransformVector also applies the spline's scale before LookRotation.
    /// </summary>
    public static Quaternion GetSplineRotation(CurvySpline path, float targetTf)
    {
        return Quaternion.LookRotation(path.transform.TransformVector(path.GetTangent(targetTf)));
    }

    /// <summary>
    /// Curvy gives the point in the spline's local space, and FixPathPosition turns it into a world
    /// position.
    /// </summary>
    public static Vector3 Interpolate(CurvySpline path, float tf)
    {
        return FixPathPosition(path, path.Interpolate(tf));
    }

    public static Vector3 FixPathPosition(CurvySpline path, Vector3 localPosition)
    {
        return path.transform.TransformPoint(localPosition);
    }

    /// <summary>
    /// Scans only while an index is still -1. If a goal appears more than once, the last match
    /// wins; if it is missing, the scan repeats on every call.
    /// </summary>
    void CheckRootIkconfigureIndex()
    {
        if (leftFootIKconfigureIndex == -1 || rightFootIKconfigureIndex == -1)
        {
            for (int i = 0; i < animatorIKControl.iKConfigures.Count; i++)
            {
                if (animatorIKControl.iKConfigures[i].targetIk == AvatarIKGoal.LeftFoot)
                {
                    leftFootIKconfigureIndex = i;
                }
                if (animatorIKControl.iKConfigures[i].targetIk == AvatarIKGoal.RightFoot)
                {
                    rightFootIKconfigureIndex = i;
                }
            }
        }
    }



    /// <summary>
    /// Sets entries 0 and 1 of iKConfigures toward targetHandWeight. By default they change at
    /// footIkControlWeightMoveTowardSpeed per second, so a full fade takes half a second at 2; with
    /// immediatly set, they jump straight to it.
    /// </summary>
    public void UpdateHandWeight(float targetHandWeight, bool immediatly = false)
    {
        if (!immediatly)
        {
            if (!inCheeringFlag)
            {
                animatorIKControl.iKConfigures[0].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[0].weight, targetHandWeight, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
            }
            animatorIKControl.iKConfigures[1].weight = Mathf.MoveTowards(animatorIKControl.iKConfigures[1].weight, targetHandWeight, footIkControlWeightMoveTowardSpeed * Time.deltaTime);
        }
        else
        {
            if (!inCheeringFlag)
            {
                animatorIKControl.iKConfigures[0].weight = targetHandWeight;
            }
            animatorIKControl.iKConfigures[1].weight = targetHandWeight;
        }
    }

    /// <summary>
    /// Checks layer 0 for MotorBikeStand, Reversing or Driving, in either the current or the next
    /// state.
    /// </summary>
    public bool GetDrivingState()
    {
        AnimatorStateInfo stateinfo = driver.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo nextstateinfo = driver.GetNextAnimatorStateInfo(0);
        if (stateinfo.IsName("MotorBikeStand") ||
            stateinfo.IsName("Reversing") || stateinfo.IsName("Driving") ||
            nextstateinfo.IsName("MotorBikeStand") ||
            nextstateinfo.IsName("Reversing") || nextstateinfo.IsName("Driving") || startHandWeightDelayTime < 0)
        {
            return true;
        }
        return false;
    }


    public bool GetGettingIn()
    {
        AnimatorStateInfo stateinfo = driver.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo nextstateinfo = driver.GetNextAnimatorStateInfo(0);
        if (stateinfo.IsName("MotorbikeEnterFromLeft") ||
            nextstateinfo.IsName("MotorbikeEnterFromLeft"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Detaches the doll from its parent and shows it in place of the IK-driven rider, then enters
    /// the death state that winds the animator speed down.
    /// </summary>
    void OutSide(NotificationCenter.Notification note)
    {
        if (dollDriver != null)
        {
            dollDriver.transform.parent = null;
            dollDriver.SetActive(true);
            animatorIKControl.gameObject.SetActive(false);
        }
        inDeathState = true;
    }

    public void SetPassagerIkControlWeight(float targetWeight)
    {
        passagerAnimatorIKControl.SetIkControlWeight(targetWeight);
    }


    /// <summary>
    /// Moves the shared value toward target by at most maxDelta, then clamps it to 1 ± maxOffset.
    /// For example, from 1 toward 0 with maxDelta 0.033 and maxOffset 1, it returns 0.967; with
    /// maxOffset 0.5, it can never fall below 0.5.
    /// </summary>
    public float SmoothCtrl(Animator currentAnimator, float target, float maxDelta, float maxOffset)
    {
        tempPassagerCtrlDir = Mathf.Clamp(Mathf.MoveTowards(tempPassagerCtrlDir, target, maxDelta), 1 - maxOffset, 1 + maxOffset);
        return tempPassagerCtrlDir;
    }

    /// <summary>
    /// Run from the Inspector's context menu. It replaces the list with every RMCWheelSkidmarks
    /// found on this object and its children.
    /// </summary>
    [ContextMenu("GetWheelSkids")]
    public void GetWheelSkids()
    {
        wheelSkids.Clear();
        wheelSkids.AddRange(gameObject.GetComponentsInChildren<RMCWheelSkidmarks>());
    }

    public void ToggleWheelSkidAnyway(bool flag)
    {
        targetMotorcycle.skidAnyWay = flag;
    }
}
