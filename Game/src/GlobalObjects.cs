/*
 * Holds game-wide services on one persistent object. It seeds the random generator, survives scene
 * loads, starts the resource update and, once that finishes, loads the tables and then the login
 * scene. It also picks a weighted random drop of a given type from DropsTable. It builds or checks
 * MD5 signatures over sorted key/value parameters: the plain methods use RequestKey and
 * ResponseKey, and the methods ending in 2 use RequestKey2 and ResponseKey2, with otherwise
 * identical steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Loader;

/// <summary>
/// 全局对象
/// </summary>
public class GlobalObjects : MonoBehaviour
{
    //构造函数
    public GlobalObjects()
    {
        // The most recently constructed instance is the one GetSingle returns.
        globalObject = this;

    }

    /// <summary>
    /// 获取全局单体
    /// </summary>
    /// <returns></returns>
    public static GlobalObjects GetSingle()
    {
        return globalObject;
    }

    /// <summary>
    /// Unity调用
    /// </summary>
    void Awake()
    {
        // Seeding from the tick count gives each run different random rolls.
        UnityEngine.Random.seed = System.Environment.TickCount;

        // Keeps this object, and its singleton reference, alive when OnResourceUpdateFinished
        // switches to LoginScene.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Unity调用
    /// </summary>
    void Start()
    {
       
        // Resets the LowQuality preference to 0 on every start.
        PlayerPrefs.SetInt("LowQuality", 0);
    }

    /// <summary>
    /// 更新资源
    /// </summary>
    public void CheckUpdate()
    {

        // The handler is attached before CheckUpdate so that a completion raised during that call
        // still reaches it. Each call adds one more subscription, so calling twice runs the
        // handler twice per event.
        ResourceManager.GetSingleton().ResourceUpdateFinished += this.OnResourceUpdateFinished;
        ResourceManager.GetSingleton().CheckUpdate();
    }

    /// <summary>
    /// 资源更新加载逻辑
    /// </summary>
    private void OnResourceUpdateFinished()
    {
        // Tables are loaded first, then LoginScene is loaded from an asset bundle.
        TableManager.load();
        ResourceManager.GetSingleton().LoadSceneFromAb("LoginScene");
    }

    /// <summary>
    /// 从掉落表中随机出掉落内容
    /// </summary>
    /// <param name="dropType">掉落类型</param>
    /// <returns>掉落内容或者null(掉落内容==无)</returns>
    public DropsTemplate GetDropRandomInWhichRange(uint dropType)
    {
        DropsTemplate value = new DropsTemplate();

        List<DropsTemplate> list = new List<DropsTemplate>();
        foreach (var item in DropsTable.GetSingleton().mMap)
        {
            // Collects the entries of the requested type, skipping key 0 and null values.
            if (item.Key != 0 && item.Value != null && item.Value.mType == dropType)
            {
                list.Add(item.Value);
            }
        }

        uint probabilitySum = 0;
        for (int i = 0; i < list.Count; i++)
        {
            probabilitySum += list[i].mOdds;
        }

        // If no entry matches, or all matching entries have zero odds, there is no drop and the
        // method returns null.
        if (probabilitySum == 0)
        {
            return null;
        }

        // The float roll is truncated to a whole number from 1 up to the sum. With odds 10 and 30
        // the sum is 40: a roll of 1 to 10 picks the first entry and 11 to 40 the second.
        uint pos = (uint)UnityEngine.Random.Range(1.0f, probabilitySum + 1u);

        uint probs = 0;
        for (int i = 0; i < list.Count; i++)
        {
            probs += list[i].mOdds;
            // Running totals turn each entry's odds into a band, and the first band that reaches
            // pos wins.
            if (pos <= probs)
            {
                value = list[i];
                break;
            }
        }

        // If no band matched, the empty DropsTemplate made at the start is returned, not null.
        return value;
    }

    //将要发送的协议内容的所有字段(不包含空的字段)按照字段名称的字典顺序(A->Z)排序，并以"&"为分隔符进行拼接，
    //然后在拼接字符串后拼接请求密钥，最后将最终拼接的字符串进行MD5字符串化，获取32位的小写字符串
    public string GetVerifyKey(System.Collections.Generic.SortedDictionary<string, string> argsMap)
    {
        string value = string.Empty;
        foreach (KeyValuePair<string, string> item in argsMap)
        {
            // Only empty keys are skipped; an empty value still adds "key=&". With {b:2, a:1} the
            // string becomes "a=1&b=2&" followed by the key.
            if (item.Key != string.Empty)
            {
                value += item.Key + "=" + item.Value + "&";
            }
        }
        value += RequestKey;
        // Trimming off the key's length logs the parameter string without the key.
        Debug.Log("Get verify key args:" + value.Substring(0, value.Length - RequestKey.Length));
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] result = Encoding.UTF8.GetBytes(value);
        result = md5.ComputeHash(result);
        StringBuilder sb = new StringBuilder();
        // The 16 hash bytes become 32 lowercase hex characters.
        for (int i = 0; i < result.Length; i++)
        {
            sb.Append(result[i].ToString("x2").ToLower());
        }
        
        Debug.Log("Get verify key:" + sb.ToString());

        return sb.ToString();
    }

    public bool VerifyMsgKey(System.Collections.Generic.SortedDictionary<string, string> argsMap, string msgKey)
    {
        string value = string.Empty;
        foreach (KeyValuePair<string, string> item in argsMap)
        {
            if (item.Key != string.Empty)
            {
                value += item.Key + "=" + item.Value + "&";
            }
        }
        value += ResponseKey;

        // The response key, not the request key, is appended when checking an incoming message.
        Debug.Log("Verify msg key args:" + value.Substring(0, value.Length - ResponseKey.Length));
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] result = Encoding.UTF8.GetBytes(value);
        result = md5.ComputeHash(result);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            sb.Append(result[i].ToString("x2").ToLower());
        }
        Debug.Log("Verify args key:" + sb.ToString());
        Debug.Log("Verify msg key:" + msgKey.ToString());

        // The received key is lowercased before the comparison, so an uppercase hex signature also
        // matches.
        return msgKey.ToLower() == sb.ToString() ? true : false;
    }


    public string GetVerifyKey2(System.Collections.Generic.SortedDictionary<string, string> argsMap)
    {
        string value = string.Empty;
        foreach (KeyValuePair<string, string> item in argsMap)
        {
            if (item.Key != string.Empty)
            {
                value += item.Key + "=" + item.Value + "&";
            }
        }
        // Same steps as GetVerifyKey, but with the second request key.
        value += RequestKey2;
        Debug.Log("Get verify key args:" + value.Substring(0, value.Length - RequestKey2.Length));
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] result = Encoding.UTF8.GetBytes(value);
        result = md5.ComputeHash(result);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            sb.Append(result[i].ToString("x2").ToLower());
        }

        Debug.Log("Get verify key:" + sb.ToString());

        return sb.ToString();
    }

    public bool VerifyMsgKey2(System.Collections.Generic.SortedDictionary<string, string> argsMap, string msgKey)
    {
        string value = string.Empty;
        foreach (KeyValuePair<string, string> item in argsMap)
        {
            if (item.Key != string.Empty)
            {
                value += item.Key + "=" + item.Value + "&";
            }
        }
        // Same steps as VerifyMsgKey, but with the second response key.
        value += ResponseKey2;
        Debug.Log("Verify msg key args:" + value.Substring(0, value.Length - ResponseKey2.Length));
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] result = Encoding.UTF8.GetBytes(value);
        result = md5.ComputeHash(result);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            sb.Append(result[i].ToString("x2").ToLower());
        }
        Debug.Log("Verify args key:" + sb.ToString());
        Debug.Log("Verify msg key:" + msgKey.ToString());

        return msgKey.ToLower() == sb.ToString() ? true : false;
    }

    /// <summary>
    /// Appended when signing outgoing parameters.
    /// </summary>
    private string RequestKey = "REQUEST_KEY_PLACEHOLDER";
    /// <summary>
    /// Appended when checking incoming parameters.
    /// </summary>
    private string ResponseKey = "RESPONSE_KEY_PLACEHOLDER";

    private string RequestKey2 = "REQUEST_KEY2_PLACEHOLDER";
    private string ResponseKey2 = "RESPONSE_KEY2_PLACEHOLDER";
    
    public static GlobalObjects globalObject;
    //资源管理对象
    public ResourceManager mResourceManager;
    //下载对象
    public DownloadManager mDownloadManager;
};
