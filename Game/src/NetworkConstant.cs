/*
 * Gathers the network layer's shared values, such as endpoints, protocol keys, result codes, and
 * rank, team and gift type ids, together with static helpers that derive the player's identity
 * from the device identifier. The device id feeds the default user name, the PlayerPrefs key for
 * the nickname and the rank war save path. Encrypt and Descrypt are inverse AES transforms over
 * Base64 text using the fixed key string, so Descrypt can read back only what Encrypt produced.
 */
using UnityEngine;
using System.Security.Cryptography;

public class NetworkConstant
{
    public static string RankWarSceneName = "RankWarScene";

    public static readonly int RankWarDataIdx_WarCount = 0;             // 전쟁 횟수
    public static readonly int RankWarDataIdx_Money = 1;                // 터치 머니 발생량
    public static readonly int RankWarDataIdx_Builder = 2;              // 빌더 머니 발생량
    public static readonly int RankWarDataIdx_Character = 3;            // 캐릭터 대미지
    //-------------------------------------------------------------------------------\
    public static readonly string TOUCHTOUCH_API_URL = "http://api.gameserver.example:8180/protocol.api";
    public static readonly string TOUCHTOUCH_API_AES_URL = "http://api.gameserver.example:8180/protocolAES.api";
    public static readonly string TOUCHTOUCH_AES_KEY = "AES_KEY_16_CHARS";
    public static readonly string NOTICE_URL = "http://api.gameserver.example:8180/SuddenRichNotice2_0.tch";
    public static readonly string EXIT_BANNER_URL = "http://api.gameserver.example:8180/SuddenRichExitBanner2_0.tch";
	public static readonly string KEY_REQUEST_PROTOCOL = "requestProtocol";
    public static readonly string KEY_RESPONSE_PROTOCOL = "responseProtocol";
    
    public static readonly int VALUE_RESULT_CODE_SUCCESS = 1;
    public static readonly int VALUE_RESULT_CODE_ERROR = 0;
    
    public static readonly string KEY_RESULT_MESSAGE = "resultMessage";
    public static readonly string KEY_RESULT_CODE = "resultCode";
    public static readonly int RANK_TYPE_TOTAL  = 0;
    public static readonly int RANK_TYPE_GET_MONEY  = 1;
    public static readonly int RANK_TYPE_DONATE_MONEY = 2;
    public static readonly int RANK_TYPE_TOUCH_COUNT = 3;
    public static readonly int RANK_TYPE_FEVER_COUNT = 4;
    public static readonly int RANK_TYPE_BUILD_COUNT = 5;
    public static readonly int RANK_TYPE_RULLET_COUNT = 6;
    public static readonly int RANK_TYPE_PLAY_TIME = 7;

    public static readonly int TEAM_1 = 0;
    public static readonly int TEAM_2 = 1;
    //-------------------------------------------------------------------------------/

    public static readonly int GIFT_TYPE_GEM = 1;
    public static readonly int GIFT_TYPE_MONEY = 2;
    public static readonly int GIFT_TYPE_MPS = 3;
    public static readonly int GIFT_TYPE_MINIGAME = 4;

    public static readonly string PLATFORM_GOOGLE          = "Google";
    public static readonly string PLATFORM_CULTURELAND     = "CultureLand";
    /// <summary>
    /// Selects the active platform from the two constants above.
    /// </summary>
    public static readonly string PLATFORM                 = PLATFORM_CULTURELAND;
    public static readonly string OS = "android";

    public static string GetUserID()
    {
        // Unity's per-device identifier serves as the user id, so every key and path derived from
        // it is per device.
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetUserName()
    {
        string userName = string.Empty;
        // A name stored under moneymanager.GameUserName wins. Otherwise a fixed prefix is joined
        // to the first six characters of the device id, which must therefore be at least six long.
        if(PlayerPrefs.GetString (moneymanager.GameUserName).Length > 0)
        {
            userName = PlayerPrefs.GetString (moneymanager.GameUserName); 
        }
        else
        {
            userName = "游客" + GetUserID().Substring(0,6);
        }
        return userName;
    }

    public static string GetUserNickname()
    {
        // The nickname is stored as Base64 of its UTF-8 bytes. When nothing is stored, PlayerPrefs
        // returns an empty string, which decodes to an empty result and falls back to the
        // placeholder text.
        string r = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString(GetNicknameKey())));
        if(r == string.Empty)
        {
            return System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes("未指定"));
        }
        return r;
    }

    public static bool IsNoneNickname()
    {                                                     
        // Matches the same placeholder literal, so a stored nickname equal to it also counts as
        // unset.
        return GetUserNickname() == "未指定";
    }

    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(TOUCHTOUCH_AES_KEY);
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

        // Uses ECB mode, PKCS7 padding and the UTF-8 bytes of the key constant, and returns the
        // ciphertext as Base64; Descrypt must use the same settings.
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);


        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
    public static string Descrypt(string toDecrypt)
    {
        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(TOUCHTOUCH_AES_KEY);
        // Throws a FormatException when the input is not valid Base64, and decryption fails on
        // data made with another key or padding.
        byte[] toDecryptArray = System.Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

        return System.Text.Encoding.UTF8.GetString(resultArray);
    }

    public static string GetNicknameKey()
    {
        return "NickName" + GetUserID();
    }

    public static string GetRankWarSavePath()
    {
        // One save file per device, under Unity's persistent data folder.
        return Application.persistentDataPath + "/RankWar2Data" + GetUserID();
    }

    public static bool isRankWarScene()
    {
        // Compares the name of the currently loaded scene with RankWarSceneName.
        return Application.loadedLevelName == RankWarSceneName;
    }

}
