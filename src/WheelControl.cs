/*
 * Serializable data for one wheel that can be edited in the Inspector: its WheelCollider and
 * visual Transform, a stiffness value and friction curve, rotation, steer angle and torque values,
 * and the HasSteering, HasTorque and HasEBrake flags.
 */
using UnityEngine;

[System.Serializable]
public class WheelControl
{
    [SerializeField]
    public WheelCollider Collider;                              //承重

    [SerializeField]
    public float nomralStiffness;                              //路面刚度

    [SerializeField]
    public WheelFrictionCurve fwheelFrinctionCure;              //摩擦曲线

    [SerializeField]
    public Transform Transform;

    [SerializeField]
    public float Rotation;
    [SerializeField]
    public float SteerAngle;                                    //最大转向角度
    [SerializeField]
    public float Torque;
    [SerializeField]
    public bool HasSteering;                                    //是否前轮 默认为false
    [SerializeField]
    public bool HasTorque;
    [SerializeField]
    public bool HasEBrake;


}
