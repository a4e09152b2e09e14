/*
 * Shows the player's money in a label, refreshed every half second from the user data and
 * optionally grouped with thousands separators. In the scene named by disableAddButtonSceneName,
 * the add button is disabled and the background switches to the disabled sprite. In other scenes
 * the button is enabled and the normal sprite is used.
 */
using UnityEngine;
using UnityEngine.UI;
public class Coins : MonoBehaviour
{
    public Text text;
    public Button addButton;
    public Image addButtonImage;

    public Image bg;

    public Sprite normalSprite;

    public Sprite disableAddButtonSprite;

    public bool separatedNumber = true;

    public string disableAddButtonSceneName = "Shop";
    // Use this for initialization
    void Start()
    {
        if(addButton != null && Application.loadedLevelName == disableAddButtonSceneName)
        {
            addButton.enabled = false;
            bg.sprite = disableAddButtonSprite;
            if(addButtonImage != null)
            {
                addButtonImage.enabled = false;
            }
        }
        else
        {
            if(addButton != null)
            {
                addButton.enabled = true;
            }
            if(addButtonImage != null)
            {
                addButtonImage.enabled = true;
            }
            bg.sprite = normalSprite;
        }
        // The first refresh comes after 0.01 s, then one every 0.5 s, so changes to the money
        // appear without direct calls.
        InvokeRepeating("FreashCoins",0.01f,0.5f);
    }

    [ContextMenu("FreashCoins")]
    void FreashCoins()
    {
        text.text = string.Empty + Main.Sington().GetUserData().money;
        if(separatedNumber)
        {
            text.text = ToSeparatedNumber(text.text);
        }


    }


    public void OnShop()
    {
        ChangeScene.StartChange("Shop", 2);
    }

    /// <summary>
    /// Walks the digits left of the last "." from right to left and inserts the separator before
    /// every third one, but never at the start. "1234567" becomes "1,234,567" and "123456" becomes
    /// "123,456". Inserting from the right keeps the indices still to be visited valid.
    /// </summary>
    public static string ToSeparatedNumber(string targetString, int targetSeparatedCount = 3, string targetSeparatedString = ",")
    {
        string result = targetString;
        int digitCount = 0;
        int pointIndex = targetString.LastIndexOf(".");
        if(pointIndex == -1)
        {
            pointIndex = targetString.Length;
        }
        for (int i = pointIndex - 1; i >= 0; i--)
        {
            digitCount++;
            if (digitCount % targetSeparatedCount == 0 && digitCount != 0 && i != 0)
            {
                Debug.Log("temp : " + digitCount.ToString() + " Index : " + i.ToString());
                result = result.Insert(i, targetSeparatedString);
            }
        }
        Debug.Log("OldCount");

        return result;
    }
}
