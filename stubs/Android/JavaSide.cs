// Stand-in for the Java side of the game's Android SDKs (not the SDKs themselves): registers the Java class
// names the game reaches through AndroidJavaObject/AndroidJavaClass, and delivers their answers as Unity
// messages on a later frame, as Java's UnitySendMessage does.
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace JavaSide
{
    public static class Java
    {
        [ModuleInitializer]
        internal static void RegisterClasses()
        {
            AndroidJavaObject.Register("com.dalrora.payment.util.HuaweiSDKManager", typeof(HuaweiSDKManager));
            AndroidJavaObject.Register("com.melveria.tencent.TencentManager", typeof(TencentManager));
            AndroidJavaObject.Register("android.content.ClipData", typeof(ClipData));
            AndroidJavaObject.Register("com.unity3d.ads.UnityAds", typeof(UnityAds));
        }

        /// <summary>UnitySendMessage: calls the method on the named object's scripts on the next frame.</summary>
        public static void UnitySendMessage(string objectName, string method, string arg)
        {
            Debug.Log("java: " + objectName + "." + method + "(" + arg + ")");
            var go = Engine.FindAny(objectName);
            if (ReferenceEquals(go, null)) Debug.LogWarning("UnitySendMessage: object " + objectName + " not found");
            else Engine.AddTimer(go, 0f, () => go.SendMessage(method, arg));
        }

        /// <summary>A JSON object of string values from name, value pairs.</summary>
        public static string Json(params string[] pairs)
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                sb.Append(i == 0 ? "" : ",").Append(Quote(pairs[i])).Append(':').Append(Quote(pairs[i + 1]));
            return sb.Append('}').ToString();
        }

        static string Quote(string s) { return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
    }

    /// <summary>The payment services behind the billing SDKs: every purchase answers unpaid unless a test set PayNext.</summary>
    public static class Billing
    {
        /// <summary>Set only by a test's own call, after the game started: the next purchase answers paid (then unpaid again).</summary>
        public static bool PayNext;

        internal static bool Paid()
        {
            bool paid = PayNext;
            PayNext = false;
            Debug.Log("java: billing answers " + (paid ? "paid" : "unpaid"));
            return paid;
        }
    }
}
