// Stand-in for the Unity engine's components (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems):
// physics without collisions, box colliders for raycasts, and sound, particles, animator and UI
// pieces that only keep their state. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public bool useGravity = true;
        public float mass = 1;

        /// <summary>
        /// Velocity changes at once, inside the call, and Force and Acceleration scale by
        /// Time.deltaTime at that moment; Unity applies added forces at the next physics step, over
        /// the fixed timestep.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);

        Vector3 Change(Vector3 push, ForceMode mode)
        {
            float perMass = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1 / mass : 1;
            float step = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.deltaTime : 1;
            return push * perMass * step;
        }

        /// <summary>One fixed step: gravity, then move and turn the transform. No collisions.</summary>
        internal void Step(float seconds)
        {
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * seconds;
            transform.position += velocity * seconds;
            if (angularVelocity.magnitude > 1e-6f)
            {
                // The angular speed is taken as degrees per second here, while Unity's
                // Rigidbody.angularVelocity is in radians per second.
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * seconds, angularVelocity) * transform.rotation;
            }
        }
    }

    /// <summary>An axis-aligned box at the transform's position, sized by its local scale.</summary>
    public class Collider : Component
    {
    }

    public class WheelCollider : Collider
    {
    }

    public struct WheelFrictionCurve
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized;
            foreach (Collider box in Resources.FindObjectsOfTypeAll<Collider>().Where(c => c.gameObject.activeInHierarchy))
            {
                // The box follows world axes and the object's own local scale, ignoring rotation
                // and parents; Unity's colliders keep their own shape, rotation and world scale.
                Vector3 center = box.transform.position, half = box.transform.localScale * 0.5f;
                // Starting near at 0 makes a ray whose origin lies inside a box hit it at distance
                // 0; Unity's Raycast does not detect a collider that contains the origin.
                float near = 0, far = maxDistance;
                float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
                float[] lo = { center.x - half.x, center.y - half.y, center.z - half.z }, hi = { center.x + half.x, center.y + half.y, center.z + half.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = -1;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance) hitInfo = new RaycastHit { point = origin + dir * near, distance = near, collider = box };
            }
            return hitInfo.collider != null;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Sound is a device: a source only keeps what it was told.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float spatialBlend;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>No animator controller is written, so no state ever has a given name.</summary>
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) => false;
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetLayerWeight(int layerIndex) => layerWeights.GetValueOrDefault(layerIndex);
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public class StateMachineBehaviour : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
    }

    public class Toggle : Behaviour
    {
        public bool isOn = true;
    }
}

namespace UnityEngine.EventSystems
{
    // Only imported by the game; a namespace is seen from another assembly only through a type.
    class EventSystem
    {
    }
}
