using UnityEngine;

public class MelveriaUnityAds: MonoBehaviour
{
	[SerializeField]
	bool enableTestMode; //判断是否为测试模式
	public static MelveriaUnityAds instance;
	public TipsShow tip;
	[SerializeField]
	private string androidGameId = "YOUR_ANDROID_GAME_ID";
	[SerializeField]
	private string iosGameId = "YOUR_IOS_GAME_ID";

	/// <summary>
	/// 每次广告时支持的对象(如:默认“rewardedVideo”可放宽任何视频广告)。 
	/// </summary>
	public string zoneId = "rewardedVideo";//当然是指奖励video的zonid咯

	/// <summary>
	/// 默认情况下，金额将奖励广告视频的完成。 
	/// </summary>
	public int rewardQty = 250;//也就是,玩广告250.

	void Start()
	{
		instance = this;
		string gameId = null;
		if (string.IsNullOrEmpty (zoneId))
			zoneId = null;
#if UNITY_IOS || UNITY_IPHONE || UNITY_IPAD
        gameId = iosGameId;
#endif
		gameId = androidGameId;
	}

	public void showUnityADs ()
	{
		
	}

	public void OnsureBtnClick ()
	{
	}
}
