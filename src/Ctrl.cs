using UnityEngine;

/// <summary>
/// Gives the rigidbody an initial velocity of 10 along world X.
/// </summary>
public class Ctrl : MonoBehaviour {
    public Vector3 speed;
    public Vector3 target;

    void Start()
    {
        GetComponent<Rigidbody>().velocity = new Vector3(10,0,0);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
