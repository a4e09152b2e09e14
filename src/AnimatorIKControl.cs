using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rider's IK goals, each with its target and weight.
/// </summary>
public class AnimatorIKControl : MonoBehaviour
{
    [System.Serializable]
    public class IKConfigure
    {
        public AvatarIKGoal targetIk;
        public Transform targetTransform;
        public float weight;
    }

    public List<IKConfigure> iKConfigures = new List<IKConfigure>();

    public void SetIkControlWeight(float weight)
    {
        foreach (IKConfigure configure in iKConfigures)
        {
            configure.weight = weight;
        }
    }
}
