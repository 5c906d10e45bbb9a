/*
 * Holds static, process-wide game state: three feature flags (advert, login, pay), the signed-in
 * user's identity fields, and four share-result events. setSwitch decodes a JSON switch reply with
 * MiniJSON, updates the flags, and then calls LoginScene's getSwitch_Success, so the flags are
 * settled before that callback runs. setUserinfo decodes a user-info reply, copies the fields it
 * finds into the statics and saves several of them to PlayerPrefs under moneymanager keys. The
 * share methods raise their matching events for any subscribers.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 游戏参数开关逻辑
/// </summary>
public partial class GameSwitch
{
    private const string TAG = "GameSwitch";
    public static Texture2D UserIconTexture;

    /// <summary>
    /// The flags stay false until setSwitch sees a matching switch entry.
    /// </summary>
    public static bool login_switch = false;

    public static bool pay_switch = false;

    public static bool adver_switch = false;

    public static string UserId = "0000000000";

    public static string Token = "0000000000";

    public static string UserGender = "0000000000";

    public static string UserIcon = String.Empty;

    /// <summary>
    /// The static initializer reads the name once, when the type is first used; Start and CheckName
    /// overwrite it later.
    /// </summary>
    public static string UserName = NetworkConstant.GetUserName();

    public static string Openid = "OPENID_PLACEHOLDER";
    public static string Unionid = "UNIONID_PLACEHOLDER";
    public static string GameName = "小小富翁";
    public static string PlatName = "测试";
    public static string PhoneNum = String.Empty;
    public static string ShareType = String.Empty;
    public static bool isWxLogin = false;

    public delegate void OnshareSuccessHander();
    public static event OnshareSuccessHander OnshareSuccess;//分享成功

    public delegate void OnshareRewardHander();
    public static event OnshareRewardHander OnshareReward;//领取分享好友的奖励

    public delegate void OnshareRankHander();
    public static event OnshareRankHander OnshareRankReward;//领取分享排行榜的奖励

    public delegate void OnshareFailHander();
    public static event OnshareFailHander OnshareFail;//微信分享失败

    void Start()
    {
        UserName = NetworkConstant.GetUserName();
    }

    public static void shareSuccess()
    {
        // This check is needed because raising an event that has no subscribers would throw a
        // NullReferenceException. The other share methods follow the same pattern.
        if (OnshareSuccess != null)
        {
            OnshareSuccess.Invoke();
        }
    }

    public static void shareReward()
    {

        if (OnshareReward != null)
        {
            OnshareReward.Invoke();
        }
    }

    public static void shareRank()
    {

        if (OnshareRankReward != null)
        {
            OnshareRankReward.Invoke();
        }
    }

    public static void shareFail()
    {
        if (OnshareFail != null)
        {
            OnshareFail.Invoke();
        }
    }

    //获取开关在的数据
    public static void setSwitch(string data)
    {
        // When data is null, parsing is skipped and the flags keep their earlier values, but the
        // LoginScene callback below still runs.
        if (data != null)
        {
            Debug.Log( "-获取开关数据-" + data);
            Hashtable hash = (Hashtable)MiniJSON.jsonDecode(data);
            // Only a reply whose msg field is exactly "success" changes any flag.
            if (hash != null && hash["msg"] != null && hash["msg"].Equals("success"))
            {
                ArrayList array = (ArrayList)hash["switchInfo"];
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                    {
                        // status is compared through ToString, so a numeric 1 and the string "1"
                        // both match. switch001 can only turn adverts on, and status 0 leaves
                        // adver_switch unchanged. switch002 and switch003 follow status 1 or 0,
                        // and any other status leaves the flag as it was. Example:
                        // [{switch002,0},{switch003,1}] sets login_switch false and pay_switch
                        // true, and adver_switch keeps its old value.
                        if (((Hashtable)array[i])["switchCode"].Equals("switch001") && ((Hashtable)array[i])["status"].ToString().Equals("1"))
                        {
                            adver_switch = true;
                            Debug.Log("数据   ----------------- " + adver_switch);
                        }
                        else if (((Hashtable)array[i])["switchCode"].Equals("switch002") && ((Hashtable)array[i])["status"].ToString().Equals("1"))
                        {
                            login_switch = true;

                            Debug.Log("数据   ----------------- " + login_switch);
                        }
                        else if (((Hashtable)array[i])["switchCode"].Equals("switch002") && ((Hashtable)array[i])["status"].ToString().Equals("0"))
                        {
                            login_switch = false;
                        }
                        // When the same code appears twice, the later entry wins because the loop
                        // runs in array order.
                        if (((Hashtable)array[i])["switchCode"].Equals("switch003") && ((Hashtable)array[i])["status"].ToString().Equals("1"))
                        {
                            pay_switch = true;

                        }
                        else if (((Hashtable)array[i])["switchCode"].Equals("switch003") && ((Hashtable)array[i])["status"].ToString().Equals("0"))
                        {
                            pay_switch = false;
                        }
                    }
                }
            }
        }

       // This runs on every call, including null or failed replies, so the login scene always gets
       // its callback.
       LoginScene.GetSingle().getSwitch_Success();
    }

    public static void setUserinfo(string data)
    {
        Hashtable hash = (Hashtable)MiniJSON.jsonDecode(data);
        if (hash == null)
        {
            Debug.LogWarning("Set user info data failed, data:" + data);
            return;
        }
        // The type field must be present. Only type "1" updates state; any other type leaves
        // everything untouched.
        if (hash["type"].ToString().Equals("1"))
        {
            // A missing field keeps the previous value, which is the placeholder default until the
            // first successful reply.
            if (hash["UserId"] != null)
                UserId = hash["UserId"].ToString();

            if (hash["Token"] != null)
                Token = hash["Token"].ToString();

            if (hash["UserGender"] != null)
                UserGender = hash["UserGender"].ToString();

            if (hash["Openid"] != null)
            {
                Openid = hash["Openid"].ToString();
                PlayerPrefs.SetString(moneymanager.GameOpenid, Openid);
            }
            if (hash["Unionid"] != null)
            {
                Unionid = hash["Unionid"].ToString();
                PlayerPrefs.SetString(moneymanager.GameUnionid, Unionid);
            }

            // An empty icon string is ignored, so an icon received earlier is not cleared.
            if (hash["UserIcon"] != null && !hash["UserIcon"].ToString().Equals(String.Empty))
            {
                UserIcon = hash["UserIcon"].ToString();
                Debug.Log("Common--------==" + UserIcon);
            }

            if (hash["UserName"] != null)
            {
                CheckName(hash["UserName"].ToString());
            }
            // The login is marked as successful for any type-1 reply, even one that carries no
            // user fields.
            PlayerPrefs.SetString(moneymanager.GameLogin, "Success");
            // This saves whatever icon is currently held, including one kept from an earlier call.
            if (!UserIcon.Equals(string.Empty))
            {
                Debug.Log("Common.GameIcon==" + UserIcon);
                PlayerPrefs.SetString(moneymanager.GameIcon, UserIcon);
            }
        }
    }

    // Keeps the login name from the SDK and saves it, so NetworkConstant.GetUserName returns it.
    public static void CheckName(string name)
    {
        UserName = name;
        PlayerPrefs.SetString(moneymanager.GameUserName, name);
    }
}
