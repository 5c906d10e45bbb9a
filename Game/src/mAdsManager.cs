/*
 * Shows a rewarded ad through one of two ad paths, trying the one named by mState first and
 * falling back to the other when Show_ reports false. When the ad service sends GetReward,
 * OnGetRewardCallback runs and mState flips, so successive ads alternate which path is tried
 * first. OnGetRewardCallback is invoked without a null check, so it must be assigned before any ad
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class mAdsManager : MonoBehaviour
{
    public static mAdsManager Instance;

    public delegate void OnGetReward();

    public OnGetReward OnGetRewardCallback;

    enum AD_State
    {
        Unity,
        Vungle
    }

    private AD_State mState = AD_State.Vungle;

    void Awake()
    {
        // Kept across scene loads, so the GetReward message, addressed by this object's name,
        // still finds it.
        DontDestroyOnLoad(this);
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowAds()
    {
        switch (mState)
        {
            case AD_State.Unity:
                {
                    if(!Show_UnityAD())
                    {
                        Show_VungleAD();
                    }
                }
                break;

            case AD_State.Vungle:
                {
                    if(!Show_VungleAD())
                    {
                        Show_UnityAD();
                    }
                }
                break;
        }
    }

    bool Show_UnityAD()
    {
        // The ad service reports a watched ad with the GetReward message to this object.
        new AndroidJavaClass("com.unity3d.ads.UnityAds").CallStatic("show", gameObject.name);
        return true;
    }

    bool Show_VungleAD()
    {
        return false;
    }

    public void GetReward()
    {
        OnGetRewardCallback();

        if (mState == AD_State.Unity)
        {
            mState = AD_State.Vungle;
        }
        else if (mState == AD_State.Vungle)
        {
            mState = AD_State.Unity;
        }
    }
}
