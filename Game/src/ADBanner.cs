/*
 * Forwards ad requests to the current Android activity through UnityPlayer.currentActivity,
 * calling its ShowBannerAd or ShowInterstitialAd method only when GameSwitch.adver_switch is true;
 * Awake exposes the component as the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;


public class ADBanner : MonoBehaviour {
	
	public static ADBanner Instance = null;
	private AndroidJavaClass mJc;
	private AndroidJavaObject mJo;

	void Awake(){
		Instance = this;
	}
	void Start () {
		
	}
	
	public void ShowBannerAd()
	{
		try{
			if(GameSwitch.adver_switch == true){
				Debug.Log("ShowBannerAd-------------------");
				// The activity is fetched anew on each call.
				mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");
				mJo.Call("ShowBannerAd");
			}
		}catch(System.Exception e){
			// Any exception from the Java call is logged, not rethrown.
			Debug.Log(e);
		}
	}

	//插屏广告
	public void ShowInterstitialAd()
	{
		try{
			if(GameSwitch.adver_switch == true){
				Debug.Log("ShowBannerAd-------------------");
				mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");
				mJo.Call("ShowInterstitialAd");
			}
		}catch(System.Exception e){
			Debug.Log(e);
		}
	}
}
