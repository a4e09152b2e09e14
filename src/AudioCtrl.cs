/*
 * Blends two looping engine clips for the VehicleController on this object. While the throttle
 * axis is nonzero, the high clip's pitch and volume follow the vehicle's speed and the low clip
 * fades the opposite way. With no throttle, the low clip returns to full volume while the high
 * clip and its pitch fade to zero. Both clips are muted while TimeManager.scale is zero.
 */
using UnityEngine;

public class AudioCtrl : MonoBehaviour {
    public AudioClip lowClip;
    public AudioClip hightClip;
    private AudioSource motoSound;
    private AudioSource runSound;
    private VehicleController car;
    private float pitch;
    public float motoPitch = 0.6f;
    public float maxPitch = 0.6f;

    // Use this for initialization
    void Start () {
        motoSound = gameObject.AddComponent<AudioSource>();
        runSound = gameObject.AddComponent<AudioSource>();
        motoSound.clip = lowClip;
        runSound.clip = hightClip;
        runSound.spatialBlend = 0.5f;
        motoSound.spatialBlend = 0.5f;
        motoSound.loop = true;
        runSound.loop = true;
        motoSound.Play();
        runSound.Play();
        motoSound.pitch = motoPitch;

        car = GetComponent<VehicleController>();
    }
	
	// Update is called once per frame
	void Update () {
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis(car.ThrottleAxisName) != 0)
        {
            pitch = Mathf.MoveTowards(pitch, maxPitch, Time.deltaTime);
            // Pitch is speed times 0.1, capped at maxPitch. For example, at 4 units per second
            // with maxPitch 0.6, the pitch is 0.4, so the high clip aims for 0.4/0.6 ≈ 0.67 volume
            // and the low clip for 0.33.
            pitch = Mathf.Clamp(car.rigibody.velocity.magnitude * 0.1f, 0, maxPitch);
            // Volumes move toward their targets by at most one unit per second, so a full
            // crossfade takes about a second.
            runSound.volume = Mathf.MoveTowards(runSound.volume,pitch / maxPitch, Time.deltaTime);
            motoSound.volume = Mathf.MoveTowards(motoSound.volume, 1-pitch / maxPitch, Time.deltaTime);
        }
        else
        {
            motoSound.volume = Mathf.MoveTowards(motoSound.volume, 1, Time.deltaTime);
            runSound.volume = Mathf.MoveTowards(runSound.volume, 0, Time.deltaTime);
            pitch = Mathf.MoveTowards(pitch, 0, Time.deltaTime);
        }
        runSound.pitch = pitch;
        // This runs after the volume updates, so the zero wins for this frame; the fades start
        // again from zero once scale is nonzero.
        if (TimeManager.scale == 0)
        {
            runSound.volume = 0;
            motoSound.volume = 0;
        }
    }
}
