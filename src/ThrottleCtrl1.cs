/*
 * Drives the cross-platform input axis named by Name: OnThrottleDown sets it positive when the
 * gears toggle is on and negative when it is off, and OnThrottleUp sets it to zero.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ThrottleCtrl1 : MonoBehaviour
{

    public UnityEngine.UI.Toggle gears;

    public string Name;

    public bool canUse = true;
    void Start()
        {
	        
	        
	}

    public void OnThrottleDown()
    {
        if (canUse)
        {
            if (gears.isOn)
            {
                UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxisPositive(Name);
            }
            else
            {
                UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxisNegative(Name);
            }

        }
        else
        {
            // When canUse is false, a press acts like a release, so the axis is set to zero
            // instead of being moved.
            OnThrottleUp();
           

            
        }
    }

    public void OnThrottleUp()
    {

        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxisZero(Name);
    }

  
}
