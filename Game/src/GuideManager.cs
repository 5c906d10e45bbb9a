/*
 * Runs a first-play tutorial made of a welcome panel and four guide panels under one GuideUI root.
 * Start decides whether the tutorial is needed. StartGuide opens it at step 1, and the public
 * SetStep switches panels. Step 6 stores completion in PlayerPrefs under "GuidePass", so later
 * launches skip the tutorial.
 */
using UnityEngine;

public class GuideManager : MonoBehaviour {

    public GameObject GuideUI;

    public GameObject WelcomeUI;
    public GameObject Guide1;
    public GameObject Guide2;
    public GameObject Guide3;
    public GameObject Guide4;
    int stepNum;

    /// <summary>
    /// This is static so other scripts can read it. StartGuide sets it to true.
    /// </summary>
    public static bool isFirstGame = false;
    // Use this for initialization
    void Start () {
        string str = moneymanager.GetMoney().number;
        // GetInt returns 0 when the key was never saved, so a first launch starts the guide. If
        // the guide was passed (1) but the money string reads "0", the flag is reset and the guide
        // runs again. With "120", nothing happens.
        int value = PlayerPrefs.GetInt("GuidePass");
        if (value == 0)
        {
            StartGuide();
        }
        else if(str == "0")
        {
            PlayerPrefs.SetInt("GuidePass", 0);
            StartGuide();
        }
	}

    void StartGuide()
    {
        isFirstGame = true;
        // The panels are set before the root is shown, so the welcome panel is the first thing
        // visible.
        SetStep(1);
        GuideUI.SetActive(true);
    }

    /// <summary>
    /// Steps 1 to 5 each turn on exactly one of WelcomeUI and Guide1 to Guide4, and hide the
    /// others. Step 6 records completion and hides the whole root. Any other value only logs a
    /// warning and leaves the panels unchanged.
    /// </summary>
    public void SetStep(int index)
    {
        switch (index)
        {
            case 1:
                WelcomeUI.SetActive(true);
                Guide1.SetActive(false);
                Guide2.SetActive(false);
                Guide3.SetActive(false);
                Guide4.SetActive(false);
                break;
            case 2:
                WelcomeUI.SetActive(false);
                Guide1.SetActive(true);
                Guide2.SetActive(false);
                Guide3.SetActive(false);
                Guide4.SetActive(false);
                break;
            case 3:
                WelcomeUI.SetActive(false);
                Guide1.SetActive(false);
                Guide2.SetActive(true);
                Guide3.SetActive(false);
                Guide4.SetActive(false);
                break;
            case 4:
                WelcomeUI.SetActive(false);
                Guide1.SetActive(false);
                Guide2.SetActive(false);
                Guide3.SetActive(true);
                Guide4.SetActive(false);
                break;
            case 5:
                WelcomeUI.SetActive(false);
                Guide1.SetActive(false);
                Guide2.SetActive(false);
                Guide3.SetActive(false);
                Guide4.SetActive(true);
                break;
            case 6:
                PlayerPrefs.SetInt("GuidePass", 1);
                GuideUI.SetActive(false);
                break;

            default:
                Debug.LogWarning("Unknown step:" + index.ToString());
                break;
        }
    }

    /// <summary>
    /// 是否点击到UI
    /// </summary>
    public bool isOnUI()
    {
        return this.GuideUI.activeSelf;
    }
}
