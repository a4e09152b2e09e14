using UnityEngine;

/// <summary>
/// Plays the UI's particle effects where they are asked for.
/// </summary>
public class UIParticlesManage : MonoBehaviour
{
    public static UIParticlesManage single;

    public ParticleSystem congratulationParticle;

    void Awake()
    {
        single = this;
    }

    public void PlayParticle(Vector3 position, ParticleSystem particle, Transform parent)
    {
        particle.transform.parent = parent;
        particle.transform.position = position;
        particle.gameObject.SetActive(true);
        particle.Play();
    }
}
