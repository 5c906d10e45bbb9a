/*
 * Drives a running game session from Unity's per-frame Update: once a second it credits the
 * per-second income, and every 30 seconds it has each manager write its own save data. It also
 * routes the Escape key either to closing an open menu or to a platform-specific exit. A server
 * save can be requested separately; a coroutine posts the encrypted total save data and then
 * invokes a caller-supplied callback, and a flag keeps only one such save in flight.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class GameManager : MonoBehaviour
{
    public ingameUI UI;

    /// <summary>
    /// Seconds since the last income tick; it is reset to zero rather than reduced, so frame time
    /// past one second is dropped.
    /// </summary>
    private float add_money_timer;

    private float save_timer;

    public delegate void OnSaveData();

    public OnSaveData onSaveData;

    /// <summary>
    /// True while a server save coroutine runs; requests made in that window are ignored, their
    /// callbacks included.
    /// </summary>
    private bool save_process = false;

    public static string ServerSaveData = "";

    void Awake()
    {
        // Runs in Awake, so rank-war data is loaded before the first Update can save it.
        RankWarInfoManager.Instance.LoadDataOnStart();
    }

    void Update()
    {
        add_money_timer += Time.deltaTime;
        if (add_money_timer >= 1f)
        {
            add_money_timer = 0f;
            // With a per-second rate of 5, each tick adds 5, however many frames passed.
            moneymanager.AddMoney(moneymanager.GetMPS());
        }

        save_timer += Time.deltaTime;
        if (save_timer >= 30f)
        {
            save_timer = 0;
            SaveAllData();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UI.isOnMenu())
            {
                UI.OnBackPress();
            }
            else
            {
                // With no menu open, three platforms call ExitGame on the bridge object, one shows
                // an exit notice, and any other platform does nothing.
                if (moneymanager.PLATFORM == moneymanager.PLATFORM_MIGU)
                {
                    GameObject unityBridgeGameObject = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
					HuaweiBillingLogic uiBridge = unityBridgeGameObject.GetComponent<HuaweiBillingLogic>();

                    uiBridge.ExitGame();
                }
                else if (moneymanager.PLATFORM == moneymanager.PLATFORM_KuYu)
                {
                    GameObject unityBridgeGameObject = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
					HuaweiBillingLogic uiBridge = unityBridgeGameObject.GetComponent<HuaweiBillingLogic>();

                    uiBridge.ExitGame();
                }
                else if (moneymanager.PLATFORM == moneymanager.PLATFORM_LenoVo)
                {
                    UI.OpenNoticeExit();
                }
                else if (moneymanager.PLATFORM == moneymanager.PLATFORM_PUBLIC)
                {
                    GameObject unityBridgeGameObject = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
					HuaweiBillingLogic uiBridge = unityBridgeGameObject.GetComponent<HuaweiBillingLogic>();

                    uiBridge.ExitGame();
                }
            }
        }
    }

    public void SaveAllData()
    {
        moneymanager.instance.SaveDate();
        AbilityManager.Instance.SaveData();
        SupportObjManager.Instance.SaveData();
        BuildLayer.Instance.SaveData();
        PlayInfoManager.Instance.SaveData();
        charactercontrol.Instance.SaveData();
        RankWarInfoManager.Instance.SaveData();
    }

    public void RequestServerSaveData(OnSaveData _onSaveData = null)
    {
        if (!save_process)
        {
            // Stored in a field so the coroutine can call it after the request finishes.
            onSaveData = _onSaveData;
            save_process = true;
            StartCoroutine(ServerSaveProcess());
        }
    }

    IEnumerator ServerSaveProcess()
    {
        JSONClass jsonParam = new JSONClass();
        jsonParam["requestProtocol"] = "protocolSave";
        jsonParam["userID"] = NetworkConstant.GetUserID();
        jsonParam["userData"] = moneymanager.GetTotalSaveData();
        jsonParam["ctn"] = AndroidManager.Instance.GetCTN();

        // The JSON is encrypted and then sent as UTF-8 bytes in the POST body.
        string param = NetworkConstant.Encrypt(jsonParam.ToString());

        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_AES_URL, System.Text.Encoding.UTF8.GetBytes(param));
        yield return w;
        if (w.error == null)
        {
            w.Dispose();
        }

        // Cleared whether or not the request failed, so the callback runs in both cases.
        save_process = false;

        if (onSaveData != null)
        {
            onSaveData();
        }
    }
}
