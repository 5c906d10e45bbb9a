/*
 * Wraps Android Java calls made through Unity's JNI bridge. These copy text to the system
 * clipboard, probe for root access, check whether a package is installed, read the device's line
 * number, and start and finish an external bill payment. Awake caches the current Unity activity,
 * which ExportString, GetCTN and the payment call need, so they must run after Awake. Instance
 * returns an existing component or creates one on a new GameObject.
 */
using UnityEngine;
using System;
using System.IO;

public class AndroidManager : MonoBehaviour
{
	static AndroidManager _instance = null;

	public bool purchaseOk = false;
	public bool purchaseCancle = false;
	public AndroidJavaObject activity;

	void Awake ()
	{
		AndroidJavaClass UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = UnityClass.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void ExportString(string exportData)
	{
		// The clipboard is reached on Android's UI thread through runOnUiThread, so this method
		// returns before the copy takes place.
		activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			
			// Create ClipboardManager object
			var clipboardManager = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
			
			// Make ClipData object. Use newPlainText function.
			var clipDataClass = new AndroidJavaClass("android.content.ClipData");
			var clipData = clipDataClass.CallStatic<AndroidJavaObject>("newPlainText", "simple text", exportData);
			
			// Register clip data to ClipboardManager
			clipboardManager.Call("setPrimaryClip", clipData);

		}));
	}

	// Use It to determe device is rooting.
	public bool isRooted ()
	{
		// A device counts as rooted if executing su does not throw. Only when it throws are the
		// su-related file paths below checked, and any one of them existing is enough.
		bool _isRooted = false;
		try {
			using (var javaRuntimeClass = new AndroidJavaClass("java.lang.Runtime")) { // try to getting runtime class instance
				using (var javaRuntime = javaRuntimeClass.CallStatic<AndroidJavaObject>("getRuntime")) { //try to getting runtime
					javaRuntime.Call<AndroidJavaObject>("exec", new object[]{"su"}); //try to execution of su
					_isRooted = true;
				}
			}
		} catch (Exception exception) {
			Debug.Log(exception.Message);
			//Second test for rooting
			if (File.Exists("/system/bin/su")) {
				_isRooted = true;
				Debug.Log("exists file 1");
			}
			if (File.Exists("/system/xbin/su")) {
				_isRooted = true;
				Debug.Log("exists file 1");
			}
			if (File.Exists("/system/app/superuser.apk")) {
				_isRooted = true;
				Debug.Log("exists file 1");
			}
			if (File.Exists("/data/data/com.noshufou.android.su")) {
				_isRooted = true;
				Debug.Log("exists file 1");
			}
		}
		print ("on check rooting : " + _isRooted);
		return _isRooted;
	}

	public bool CheckInstalledPackage(string packageName)
	{	
		bool bInstalled = false;
		// The thread is attached and a local frame pushed so that every Java local reference made
		// below is released by PopLocalFrame in finally, on both success and failure.
		AndroidJNI.AttachCurrentThread();
		AndroidJNI.PushLocalFrame(0);
		try
		{
			using(AndroidJavaClass androidClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject javaObject = androidClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using(AndroidJavaObject packageManager = javaObject.Call<AndroidJavaObject>("getPackageManager"))
					{
						// getApplicationInfo throws when the package is absent, which reaches the
						// catch and returns false.
						using(AndroidJavaObject appInfo = packageManager.Call<AndroidJavaObject>("getApplicationInfo", packageName, 128))
						{
							bInstalled = true;
						}
					}
				}
			}
		}
		catch(System.Exception e)
		{
			// android.content.pm.PackageManager$NameNotFoundException
			Debug.Log(e.Message);
			bInstalled = false;
		}	
		finally
		{
			AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
		}
		
		return bInstalled;
	}

	public string GetCTN()
	{
		using (var javaObject = activity.Call<AndroidJavaObject>("getSystemService", activity.GetStatic<string>("TELEPHONY_SERVICE")))
		{
			// A null or empty line number falls through, and the method returns "-1" instead.
			string ctn = javaObject.Call<string>("getLine1Number");
			if (!string.IsNullOrEmpty(ctn))
				return ctn;
		}

		return "-1";
	}

	/* call cultureland plugin jar's */
	public void CultuerlendPayment(string _billcode) {
		// The activity and bill code are handed to the plugin's static Call. The result comes back
		// later as a JSON string through OnCulturelandPurchaseEnd.
		AndroidJavaClass cultureClass = new AndroidJavaClass("me.draritro.cultureland.suddenrich.culturelandplugin.MainActivity");
		cultureClass.CallStatic("Call", new object[]{activity, _billcode});
	}

	/* When end cultureland purchase to call this from cultureland jar */
	public void OnCulturelandPurchaseEnd(string _message) {
		var N = SimpleJSON.JSONNode.Parse(_message);
		print ("on cultureland purchase end : " + _message + " / " + N["retCode"].AsInt);
		string controlCode = (string)N["data"]["controlCode"];
		// Success needs retCode 0 and a non-empty data.controlCode. For example,
		// {"retCode":0,"data":{"controlCode":"A1"}} succeeds, while any other retCode or a missing
		// code ends the purchase through OnPurchaseEnd.
		if (N["retCode"].AsInt == 0 && controlCode != null && controlCode != string.Empty)
		{
			print ("cultureland purcahse success!!");
			moneymanager.instance.OnCulturelandPurchaseSuccess(controlCode);
		}
		else
		{
			moneymanager.instance.OnPurchaseEnd();
		}
	}

	public static AndroidManager Instance{
		get{
			if (_instance == null) {
				// A component already in the scene is reused; a new GameObject is created only
				// when none is found.
				_instance = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
				if(_instance == null)
				{
					_instance = new GameObject ("AndroidManager").AddComponent<AndroidManager> ();
				}
			}
			return _instance;
		}
	}
}
