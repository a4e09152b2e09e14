/*
 * Spins this object about its local Z axis at up to maxSpeed degrees per second, scaled by the
 * root Helicopter's powerValue; full speed is reached once power is about 0.91.
 */
using UnityEngine;

public class Airscrew : MonoBehaviour
{
    private Helicopter helicopter;
    private float nowSpeed;
    public float maxSpeed = 2000;
    private void Start()
    {

        if (transform.root.GetComponent<Helicopter>() != null)
        {
            helicopter = transform.root.GetComponent<Helicopter>();
        }
    }

    private void Update()
    {
        nowSpeed = Mathf.Clamp(helicopter.powerValue * 1.1f, 0, 1) * maxSpeed;
        transform.Rotate(0, 0, nowSpeed * Time.deltaTime);
    }
}
