/*
 * Plays one looping clip whose pitch and volume both equal the sibling Helicopter's powerValue
 * times 1.2, capped at 1. Full sound is reached near power 0.83, and the clip is muted while
 * TimeManager.scale is zero.
 */
using UnityEngine;

public class HelicopterAudioCtrl : MonoBehaviour {
    public AudioClip audioClip;
    public float effect3D = 0.1f;
    private AudioSource audioSound;
    private Helicopter helicopter;

    void Start()
    {
        helicopter = GetComponent<Helicopter>();
        audioSound = gameObject.AddComponent<AudioSource>();
        audioSound.clip = audioClip;
        audioSound.volume = 0;
        audioSound.pitch = 0;
        audioSound.loop = true;
        audioSound.spatialBlend = effect3D;
        audioSound.Play();
    }

    // Update is called once per frame
    void Update () {
        audioSound.pitch = Mathf.Clamp01(helicopter.powerValue * 1.2f);
        audioSound.volume = Mathf.Clamp01(helicopter.powerValue * 1.2f);
        if (TimeManager.scale == 0)
        {
            audioSound.volume = 0;
        }
    }
}
