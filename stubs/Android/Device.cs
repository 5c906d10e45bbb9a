// Stand-in for the Android activity's Java side and the device services the game reaches through it
// (clipboard, telephony, package manager), and for the ad networks: com.unity3d.ads.UnityAds (rewarded
// video) and the activity's banner and interstitial. Every ad is watched to the end. The phone number and
// the installed packages come from the settings GAME_PHONE_NUMBER and GAME_INSTALLED_PACKAGES (comma list).
using System;
using System.Collections.Generic;
using JavaSide;

namespace UnityEngine
{
    public partial class UnityActivity
    {
        public static string TELEPHONY_SERVICE = "phone";
        /// <summary>The object the SDK answers go to (named when the channel SDK is set up).</summary>
        internal string UnityObject;

        public object getSystemService(string name)
        {
            if (name == "clipboard") return new ClipboardManager();
            if (name == TELEPHONY_SERVICE) return new TelephonyManager();
            return null;
        }

        public PackageManager getPackageManager() { return new PackageManager(); }

        public void ShowBannerAd() { Debug.Log("java: banner ad shown"); }

        /// <summary>The interstitial is watched: the ad layer's callback "3" (one gem) goes to the SDK's object.</summary>
        public void ShowInterstitialAd()
        {
            if (UnityObject != null) Java.UnitySendMessage(UnityObject, "callBackAndroid_AD", Java.Json("type", "3"));
        }
    }
}

namespace JavaSide
{
    public class UnityAds
    {
        /// <summary>Shows a rewarded video; the watched ad is reported with GetReward to the named object.</summary>
        public static void show(string objectName) { Java.UnitySendMessage(objectName, "GetReward", null); }
    }

    public class ClipData
    {
        public string Label, Text;
        public static ClipData newPlainText(string label, string text) { return new ClipData { Label = label, Text = text }; }
    }

    public class ClipboardManager
    {
        /// <summary>The device clipboard.</summary>
        public static ClipData PrimaryClip;
        public void setPrimaryClip(ClipData clip) { PrimaryClip = clip; }
    }

    public class TelephonyManager
    {
        public static string Line1Number = Environment.GetEnvironmentVariable("GAME_PHONE_NUMBER") ?? "";
        public string getLine1Number() { return Line1Number; }
    }

    public class ApplicationInfo { public string packageName; }

    public class PackageManager
    {
        public static HashSet<string> Installed = new HashSet<string>(
            (Environment.GetEnvironmentVariable("GAME_INSTALLED_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

        public ApplicationInfo getApplicationInfo(string packageName, int flags)
        {
            if (packageName == null || !Installed.Contains(packageName))
                throw new Exception("android.content.pm.PackageManager$NameNotFoundException: " + packageName);
            return new ApplicationInfo { packageName = packageName };
        }
    }
}
