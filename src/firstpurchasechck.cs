/*
 * Each frame, hides showGif while the button's choosed flag is true and shows it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class firstpurchasechck : MonoBehaviour {
    public ThreeStateButton button;
    public Image showGif;
	
	// Update is called once per frame
	void Update () {
        if (button.choosed==true)
        {
            showGif.enabled = false;
        }
        else
        {
            showGif.enabled = true;
        }
    }
}
