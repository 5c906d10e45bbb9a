/*
 * Keeps one persistent component that receives offerwall, login, coupon and deeplink callbacks.
 * When the offerwall closes it asks the ingameUI on the "UI" object to run RequestGiftBox.
 * Deeplink JSON drives a cross-promotion reward: gems go out only if the named package is
 * installed, and otherwise its store page opens. Several lifecycle and tracking hooks are empty.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SimpleJSON;
public class IGAWorksManager : MonoBehaviour {

    public const int PushID_Bank = 0;
    public const int PushID_Cat = 1;
    public const int PushID_RulletToday = 2;

    /// <summary>
    /// Static, so the static onLoginComplete can set it without an instance.
    /// </summary>
    static string userID = System.String.Empty;

    void Awake() {
        // Keeps this object alive across scene loads so later callbacks can still reach it.
        DontDestroyOnLoad(this);
    }


    void onCloseOfferwall()
    {
        print("IGAW on close offall");
        GameObject.Find("UI").GetComponent<ingameUI>().StartCoroutine("RequestGiftBox");
    }

    void Start() {
    }

    void OnApplicationPause(bool pauseStatus) {
    }

    void OnApplicationQuit() {
    }

    public static void onLoginComplete(string _userID) {
        userID = _userID;
    }

    public static void onTutorialComplete() {
    }

    public static void onBuyItem(string _price) {
    }

    public void onSendCouponSucced(string msg, int itemKey = 0, string itemName = null, long quantity = 0) {
        Debug.Log("on send coupon succed : " + msg);
    }

    public void onSendCouponFailed(string _msg) {
        Debug.Log("on send coupon fail : " + _msg);
    }

    void mOnReceiveDeeplinkData(string deeplink) {
        JSONNode deeplinkInfo = JSONNode.Parse(deeplink);

        // Fallbacks when keys are missing: 30 gems and item ID 99.
        string pri = "30";
        
        if(deeplinkInfo["reward_val"]!= null)
        {
            pri = (string)deeplinkInfo["reward_val"];
        }
        int _itemid = 99;
        if (deeplinkInfo["ID"] != null)
        {
            _itemid = deeplinkInfo["ID"].AsInt;
        }
        if (AndroidManager.Instance.CheckInstalledPackage((string)deeplinkInfo["packageName"]))
        {
                // Only the last rewarded ID is remembered, so rewarding ID 5, then 7, lets ID 5
                // pay again.
                if (moneymanager.isReciveCrossPromotionGetReward == _itemid)
                {
                    GameObject.Find("UI").GetComponent<ingameUI>().SetPopup("已获奖励");
                }
                else
                {
                    moneymanager.AddJam(pri);
                    moneymanager.isReciveCrossPromotionGetReward = _itemid;
                    // Saves after setting the guard so the reward isn't granted twice after a
                    // restart.
                    moneymanager.instance.SaveDate();
                    GameObject.Find("UI").GetComponent<ingameUI>().SetPopup("作为设置的奖励获得\n" + pri + "宝石！");
                }          
        }
        else
        {
            // Package not installed: opens its market page instead of rewarding.
            Application.OpenURL("market://details?id=" + (string)deeplinkInfo["packageName"]);
        }
    }
}
