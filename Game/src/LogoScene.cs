/*
 * Runs the startup screen: a server version check, then a one-time terms agreement, then loading
 * of both the local save and the server save so the player can choose one before the game scene
 * loads. Start launches VersionCheck. On success it either starts ChangeScene at once, when
 * PlayerPrefs records an earlier agreement, or raises show_agreement so that OnGUI draws the
 * terms. ChangeScene decrypts the local save file and requests the server save, passing each to
 * LoadData to fill the label sets and save times. It then shows LoadDataScene and waits while
 * Update runs that panel's checks, choices and warning, and once the panel closes it loads
 * GameScene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;

public class LogoScene : MonoBehaviour
{
    public const int LOADSTATE_LOCAL = 0;
    public const int LOADSTATE_SERVER = 1;
    /// <summary>
    /// Reads and writes LoginScene.DataLoadState, so the choice made here is visible there. -1
    /// means no choice yet; 0 and 1 are the LOADSTATE constants.
    /// </summary>
    public static int DataLoadState { get { return LoginScene.DataLoadState; } set { LoginScene.DataLoadState = value; } }

    public GameObject Title;//不动
    public GUIText WaitForLogin;
    /// <summary>
    /// Base text for the animated waiting label. Update resets WaitForLogin to this text plus dots.
    /// </summary>
    public string Wait_For_Info = "连接中";//不动

    public GameObject PopupBox;
    public GUIText PopupBox_Text;
    public UIButton PopupBox_Button;
    public UIButton PopupBox_UpdateTip;
    /// <summary>
    /// Set when OnGUI must draw the terms. It is cleared on acceptance and when the "agree first"
    /// popup replaces the terms.
    /// </summary>
    private bool show_agreement = false;

    // ■■■■■■■■ LoadDataScene 오브젝트 ■■■■■■■■
    public GameObject LoadDataScene;
    public UIButton LoadFromLocal_Button;
    public UIButton LoadFromServer_Button;
    public UIButton LoadData_Complete_Button;
    /// <summary>
    /// Per side, LoadData fills entries 0–4 with values and 5 with the save time. Entry 6 is a "no
    /// data" notice whose active state Update reads to decide whether that side's load button
    /// appears. The parent GUITexture of entry 0 is tinted to show which side is selected.
    /// </summary>
    public GUIText[] Data_Local_Label;
    public GUIText[] Data_Server_Label;
    public GUIText Data_State_Label;
    public GameObject Data_Explain_Label;
    public UIButton[] Data_Check_Buttons;
    public UIButton Data_Check_All_Button;
    public GameObject Data_Old_Warning_Popup;
    public GUIText Data_Old_Warning_Message;
    public UIButton Data_Old_Warning_Button;
    /// <summary>
    /// The check colours are compared by exact equality in Update and isCheckAllData, so a check
    /// image's colour is its checked state; Active and UnActive must stay distinct.
    /// </summary>
    private Color Data_Color_Active = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    private Color Data_Color_UnActive = new Color(0.25f, 0.25f, 0.25f, 0.5f);
    private Color Check_Color_Active = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    private Color Check_Color_UnActive = new Color(0.5f, 0.5f, 0.5f, 0.15f);
    /// <summary>
    /// Both times stay at MinValue until parsed. With both at MinValue, choosing local gives no
    /// warning, while choosing server gives the older-server warning, because Compare returns 0 and
    /// the test is &gt;= 0.
    /// </summary>
    private System.DateTime Local_Save_Time = System.DateTime.MinValue;
    private System.DateTime Server_Save_Time = System.DateTime.MinValue;
    private string Local_Jam = "0";
    private string Server_Jam = "0";
    //-------------------------------------------

    public Texture2D Black_BG;//不动
    public Texture2D Agreement_BG;//不动
    public Texture2D Agreement_Check;//不动
    public Texture2D[] Agreement_Button;//不动
    public Font eng_font;

    /// <summary>
    /// Accumulates frame time in VersionCheck; reaching 15 seconds abandons the request.
    /// </summary>
    private float versioncheck_timeout = 0;
    /// <summary>
    /// Paces the waiting-dot animation at one step per 0.3 seconds.
    /// </summary>
    private float wait_text_timer = 0;
    Vector2 agreementUI_scroll = Vector2.zero;
    /// <summary>
    /// Drag state for AgreementScroll: touch offset, current value, previous-frame value, and fling
    /// speed.
    /// </summary>
    private float agree1_scroll_root, agree1_scroll_val, before_agree1_scroll, agree1_scroll_speed;

    /// <summary>
    /// agreement is the checkbox state. total_agreement becomes true once the terms are accepted,
    /// now or earlier, and stops OnGUI drawing the dim overlay.
    /// </summary>
    private bool agreement = false;
    private bool total_agreement = false;
    public TextAsset agreement_txt;

    public GameObject BlackBG;//不动
    public GameObject[] IntroImgs;//不动
    public GUIText Nowloading;//不动
    public GameObject TouchToContinue;//不动
    /// <summary>
    /// Set by ChangeScene after the popup closes; it enables the waiting-dot animation in Update.
    /// </summary>
    private bool isChangeProcess = false;//不动

    void Start() // Use this for initialization
    {
        // WaitForSeconds and Time.deltaTime are scaled, so with a time scale of zero the delays
        // and the timeout below would never advance.
        Time.timeScale = 1;
        DataLoadState = -1;
        // Every check starts unchecked, so the player must tick each one, or press check-all,
        // before any load button appears.
        for (int i = 0; i < Data_Check_Buttons.Length; i++)
            Data_Check_Buttons[i].transform.GetChild(0).GetComponent<GUITexture>().color = Check_Color_UnActive;

        StartCoroutine(VersionCheck());
    }

    IEnumerator VersionCheck()
    {
        // Shows the waiting message with no button, so it cannot be dismissed during the request.
        PopupBox.SetActive(true);
        PopupBox_Text.GetComponent<ScreenRateText>().font_size = 30;
        PopupBox_Text.text = "正从服务器中确认版本.\n请稍候";
        PopupBox_Button.gameObject.SetActive(false);

        string version_code = string.Empty;
        // Both listed platforms send the same version string; any other platform sends an empty
        // one.
        if (NetworkConstant.PLATFORM == NetworkConstant.PLATFORM_GOOGLE)
            version_code = "TEST";
        else if (NetworkConstant.PLATFORM == NetworkConstant.PLATFORM_CULTURELAND)
            version_code = "TEST";

        SimpleJSON.JSONClass jsonParam = new SimpleJSON.JSONClass();
        jsonParam["requestProtocol"] = "protocolVersionCheck";
        jsonParam["version"] = version_code;


        // Posts the JSON as a UTF-8 body to the plain API URL, unlike the encrypted request in
        // ChangeScene.
        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, System.Text.Encoding.UTF8.GetBytes(jsonParam.ToString()));

        // Polls once per frame. Both the loop condition and the inner break stop at 15 seconds, so
        // the check below can tell a timeout from a finished request. At 60 fps this is about 900
        // frames.
        while (!w.isDone && versioncheck_timeout < 15f)
        {
            versioncheck_timeout += Time.deltaTime;
            if (versioncheck_timeout >= 15f)
                break;

            yield return null;
        }

        // Restores the button and hides the popup before the branch below decides which message,
        // if any, to show.
        PopupBox_Button.gameObject.SetActive(true);
        PopupBox.SetActive(false);

        if (versioncheck_timeout >= 15f)//Timeout.
        {
            PopupBox.SetActive(true);
            PopupBox_Text.GetComponent<ScreenRateText>().font_size = 30;
            PopupBox_Text.text = "确认网络状态后\n重新运行。";

            w.Dispose();
        }
        else if (w.error != null)
        {
            // A transport error ends here without Dispose; the popup's text makes its button quit
            // in Update.
            Debug.Log("on version check Error: " + w.error);

            PopupBox.SetActive(true);
            PopupBox_Text.GetComponent<ScreenRateText>().font_size = 30;
            PopupBox_Text.text = "连接服务器失败.";
        }
        else
        {
            Debug.Log("on version check Result: " + w.text);

            SimpleJSON.JSONNode N = SimpleJSON.JSONNode.Parse(w.text);
            // A literal "null" body or any non-success code falls to the else branch, which shows
            // the server's message with the help-link button.
            if (w.text != "null" && N[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
            {
                // A stored 0, which is also the default when the key is unset, means the terms
                // must be shown. OnGUI writes 1 on acceptance.
                bool _needs_agreement = PlayerPrefs.GetInt("AgreementKey") == 0 ? true : false;
                if (_needs_agreement == false)//이전에 동의했다면 이벤트 스킵.
                {
                    total_agreement = true;
                    show_agreement = false;
                    WaitForLogin.gameObject.SetActive(true);
                    StartCoroutine(ChangeScene());
                }
                else
                {
                    // The terms appear one second after a successful check.
                    yield return new WaitForSeconds(1);//여유시간 1초.
                    total_agreement = false;
                    show_agreement = true;
                }
            }
            else
            {
                PopupBox.SetActive(true);
                PopupBox_Text.GetComponent<ScreenRateText>().font_size = 30;
                // If this server message equals one of the texts matched in Update, the popup
                // button acts on it. Any other text only closes the popup.
                PopupBox_Text.text = N[NetworkConstant.KEY_RESULT_MESSAGE];
                PopupBox_UpdateTip.gameObject.SetActive(true);
            }

            w.Dispose();
        }
    }

    void Update()
    {
        // ■■■■■■■■■■■■■■■■■■ LoadDataScene 부분 동작 코드 ■■■■■■■■■■■■■■■■■■
        if (LoadDataScene.activeSelf)
        {
            // Tints the chosen side's panel darker than the other one and hides the explanation
            // once a choice exists.
            if (DataLoadState == LOADSTATE_LOCAL)
            {
                Data_State_Label.text = "从手机中调取信息后继续进行。";
                Data_Local_Label[0].transform.parent.GetComponent<GUITexture>().color = Data_Color_Active;
                Data_Server_Label[0].transform.parent.GetComponent<GUITexture>().color = Data_Color_UnActive;
                Data_Explain_Label.SetActive(false);
            }
            else if (DataLoadState == LOADSTATE_SERVER)
            {
                Data_State_Label.text = "从服务器中调取信息后继续进行。";
                Data_Local_Label[0].transform.parent.GetComponent<GUITexture>().color = Data_Color_UnActive;
                Data_Server_Label[0].transform.parent.GetComponent<GUITexture>().color = Data_Color_Active;
                Data_Explain_Label.SetActive(false);
            }
            else
            {
                Data_State_Label.text = string.Empty;
                Data_Explain_Label.SetActive(true);
            }

            // Until every check is ticked, only check-all is shown, both panels get the same tint,
            // and the choice resets to -1. Unticking any box therefore undoes a selection.
            if (isCheckAllData() == false)
            {
                Data_Check_All_Button.gameObject.SetActive(true);

                LoadFromLocal_Button.gameObject.SetActive(false);
                LoadData_Complete_Button.gameObject.SetActive(false);
                LoadFromServer_Button.gameObject.SetActive(false);

                Data_Local_Label[0].transform.parent.GetComponent<GUITexture>().color =
                    Data_Server_Label[0].transform.parent.GetComponent<GUITexture>().color = Data_Color_Active;

                DataLoadState = -1;
            }
            else
            {
                Data_Check_All_Button.gameObject.SetActive(false);

                // A side's load button is shown only when that side's "no data" notice (entry 6)
                // is inactive. This branch shows buttons but never hides them again.
                if (Data_Local_Label[6].gameObject.activeSelf == false)
                    LoadFromLocal_Button.gameObject.SetActive(true);
                if (Data_Server_Label[6].gameObject.activeSelf == false)
                    LoadFromServer_Button.gameObject.SetActive(true);

                // Complete appears only after a choice is made and while no warning popup is open.
                // Pressing the warning's button closes it, so Complete appears on the next frame.
                if (DataLoadState != -1)
                {
                    if(Data_Old_Warning_Popup.activeSelf)
                    {
                        LoadData_Complete_Button.gameObject.SetActive(false);

                        if (Data_Old_Warning_Button.isDown())
                        {
                            Data_Old_Warning_Popup.SetActive(false);
                        }
                    }
                    else
                        LoadData_Complete_Button.gameObject.SetActive(true);
                }
            }

            // Each press flips that check image between the two colours.
            for (int i = 0; i < Data_Check_Buttons.Length; i++)
            {
                if (Data_Check_Buttons[i].isDown())
                {
                    Data_Check_Buttons[i].transform.GetChild(0).GetComponent<GUITexture>().color =
                        (Data_Check_Buttons[i].transform.GetChild(0).GetComponent<GUITexture>().color == Check_Color_Active ? Check_Color_UnActive : Check_Color_Active);
                }
            }

            if (Data_Check_All_Button.isDown())
            {
                for (int i = 0; i < Data_Check_Buttons.Length; i++)
                {
                    Data_Check_Buttons[i].transform.GetChild(0).GetComponent<GUITexture>().color = Check_Color_Active;
                }
            }

            // Warns when the server save is newer. Example: server saved at 10:00 and local at
            // 09:00 makes Compare return 1, so the warning opens, but local stays selected.
            if (LoadFromLocal_Button.isDown())
            {
                DataLoadState = LOADSTATE_LOCAL;

                if(System.DateTime.Compare(Server_Save_Time, Local_Save_Time) > 0)
                {
                    Data_Old_Warning_Message.text = "手机中的数据比\n服务器中的数据\n旧!";
                    Data_Old_Warning_Popup.SetActive(true);
                    Data_Old_Warning_Button.gameObject.SetActive(true);
                }
                else
                {
                    Data_Old_Warning_Popup.SetActive(false);
                }
            }
            // With no local file (notice active), server is chosen without a warning. Otherwise a
            // local save that is newer or equally new triggers the warning. Server is selected in
            // every branch.
            if (LoadFromServer_Button.isDown())
            {
                if (Data_Local_Label[6].gameObject.activeSelf == true)
                {
                    Data_Old_Warning_Popup.SetActive(false);
                    DataLoadState = LOADSTATE_SERVER;
                }
                else if(System.DateTime.Compare(Local_Save_Time, Server_Save_Time) >= 0)
                {
                    Data_Old_Warning_Message.text = "服务器中的数据比\n手机中的数据\n旧!";
                    Data_Old_Warning_Popup.SetActive(true);
                    Data_Old_Warning_Button.gameObject.SetActive(true);
                    DataLoadState = LOADSTATE_SERVER;
                }
                else
                {
                    Data_Old_Warning_Popup.SetActive(false);
                    DataLoadState = LOADSTATE_SERVER;
                }
            }
            // Hiding the panel ends ChangeScene's wait loop, which then loads the game scene.
            if (LoadData_Complete_Button.isDown() && DataLoadState != -1)
            {
                LoadDataScene.SetActive(false);
            }
        }

        // ■■■■■■■■■■■■■■■■■■ 나머지 부분 동작 코드 ■■■■■■■■■■■■■■■■■■
        else
        {
            // The maximum passed is int.MaxValue, so AgreementScroll in effect clamps only at
            // zero.
            if (show_agreement)
            {
                AgreementScroll(ref agree1_scroll_root, ref agree1_scroll_val, ref before_agree1_scroll, ref agree1_scroll_speed, int.MaxValue, ScreenRateUI.mRect(60, 329, 520, 535));

                //터치도중은 스크롤변경 방지.
                if (Input.GetMouseButton(0))
                {
                    // While touched, the drag value drives the view. After release, the decaying
                    // speed keeps it moving, and the value is synced back so that the next drag
                    // starts from where the view ended up.
                    agreementUI_scroll.y = agree1_scroll_val;
                }
                else
                {
                    agreementUI_scroll.y += agree1_scroll_speed;
                    agree1_scroll_val = agreementUI_scroll.y;
                }
            }

            // The popup's meaning is read from its text: error and exit messages quit, "agree
            // first" reopens the terms, and the update notice opens the store or quits. Any
            // unmatched text just closes the popup.
            if (PopupBox.activeSelf)
            {
                if (PopupBox_Button.isDown())
                {
                    switch (PopupBox_Text.text)
                    {
                        // These cases all quit the application.
                        case "将机器的时间按照实际时间\n调整后重新开始。":
                        case "确认网络状态后\n重新运行。":
                        case "连接服务器失败.":
                        case "是否要结束游戏？":
                        case "正在检查服务器.\n预计1小时内可恢复。":
                            {
                                Application.Quit();
                                break;
                            }
                        case "请先同意条款":
                            {
                                show_agreement = true;
                                break;
                            }
                        case "게임 업데이트, 버그패치가 적용된\n새 버전이나왔습니다.\n\n업데이트 후 이용가능합니다.":
                            {
                                // Returning here skips the SetActive(false) below, so the update
                                // popup stays on screen.
                                if (NetworkConstant.PLATFORM == NetworkConstant.PLATFORM_GOOGLE)
                                    Application.OpenURL("market://details?id=me.draritro.suddenrich");
                                else if (NetworkConstant.PLATFORM == NetworkConstant.PLATFORM_CULTURELAND)
                                    Application.Quit();
                                return;
                            }
                    }
                    PopupBox.SetActive(false);
                }

                if (PopupBox_UpdateTip.isDown())
                {
                    // Opens a help page in the browser; this button is shown only after a failed
                    // version result.
                    Application.OpenURL("https://support.example/SuddenRich/customer/faq/68");
                }
            }
            else if (Title.activeSelf && isChangeProcess == true)
            {
                // 타이틀 로딩시 로그인 중 텍스트.
                wait_text_timer += Time.deltaTime;
                // Each step appends " ." until the text is 10 or more characters longer than the
                // base, then resets it. From the reset value (base + 6 characters), the steps go
                // to +8, then +10, then reset again, so three to five dots cycle.
                if (wait_text_timer > 0.3f)
                {
                    wait_text_timer = 0;

                    //최대 숫자 자리수.
                    if (WaitForLogin.text.Length - Wait_For_Info.Length >= 10)
                        WaitForLogin.text = Wait_For_Info + " . . .";
                    else
                        WaitForLogin.text += " .";
                }
            }
        }
    }

    /// <summary>
    /// Drag-to-scroll with fling, tested against a rectangle in Input.mousePosition pixel
    /// coordinates. On press it stores root = scroll − touch y. While held, scroll = root + y, and
    /// _beforepos keeps the previous frame's value, so on release the speed is the last frame's
    /// movement. A negative maximum is treated as 0.
    /// </summary>
    public void AgreementScroll(ref float _root, ref float _scroll, ref float _beforepos, ref float _speed, float _maxscroll, Rect _scrollRect)
    {
        if (_maxscroll < 0)
            _maxscroll = 0;

        if (_scrollRect.Contains(Input.mousePosition))
        {

            if (Input.GetMouseButtonDown(0))
            {
                _beforepos = _scroll;
                _root = _scroll - Input.mousePosition.y;
            }
            else if (Input.GetMouseButton(0))
            {
                _beforepos = _scroll;
                _scroll = Mathf.Clamp(_root + Input.mousePosition.y, 0, _maxscroll);
            }
            else if (Input.GetMouseButtonUp(0))
                _speed = _scroll - _beforepos;
        }

        // Applied every call, even while dragging. Speed loses 5% per call, for example 20, then
        // 19, then 18.05, approaching zero without a fixed stop.
        _scroll = Mathf.Clamp(_scroll + _speed, 0, _maxscroll);
        _speed = Mathf.Lerp(_speed, 0, 0.05f);
    }

    void OnGUI()
    {
        // Dims the screen at half alpha until the terms are accepted.
        if (total_agreement == false)
        {
            GUI.color = new Color(1, 1, 1, 0.5f);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Black_BG);
            GUI.color = Color.white;
        }

        if (show_agreement)//약관, 당근 배경.
        {
            // These GUI.skin changes modify the shared skin and remain for later GUI calls.
            GUI.skin.font = eng_font;

            GUI.DrawTexture(ScreenRateUI.mRect(0, 132, 640, 871), Agreement_BG);
            GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
            GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.verticalScrollbar.fixedWidth = ScreenRateUI.GetX(5f);
            GUI.skin.verticalScrollbarThumb.fixedWidth = ScreenRateUI.GetX(5f);
            GUILayout.BeginArea(ScreenRateUI.mRect(60, 272, 520, 535));
            agreementUI_scroll = GUILayout.BeginScrollView(
                agreementUI_scroll,
                GUIStyle.none,
                GUI.skin.verticalScrollbar,
                GUILayout.Width(ScreenRateUI.GetX(520)),
                GUILayout.Height(ScreenRateUI.GetY(535)));

            GUILayout.Label(agreement_txt.text);
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            // Clearing the button backgrounds makes the checkbox hit area invisible. The accept
            // button below sets image backgrounds again, and those remain on the skin afterwards.
            GUI.skin.button.normal.background = null;
            GUI.skin.button.hover.background = null;
            GUI.skin.button.active.background = null;
            if (GUI.Button(ScreenRateUI.mRect(185, 827, 42, 42), string.Empty))
                agreement = !agreement;

            if (agreement)
                GUI.DrawTexture(ScreenRateUI.mRect(175, 811, 66, 47), Agreement_Check);

            GUI.skin.button.normal.background = Agreement_Button[0];
            GUI.skin.button.hover.background = Agreement_Button[0];
            GUI.skin.button.active.background = Agreement_Button[1];
            // Acceptance stores the flag and starts ChangeScene, the same path VersionCheck takes
            // when agreement was already stored.
            if (GUI.Button(ScreenRateUI.mRect(213, 892, 214, 82), string.Empty))
            {
                if (agreement)
                {
                    total_agreement = true;
                    show_agreement = false;
                    PlayerPrefs.SetInt("AgreementKey", 1);
                    WaitForLogin.gameObject.SetActive(true);
                    StartCoroutine(ChangeScene());
                }
                else
                {
                    // Declining shows the "agree first" popup. Its button in Update sets
                    // show_agreement again.
                    PopupBox.SetActive(true);
                    PopupBox_Text.GetComponent<ScreenRateText>().font_size = 40;
                    PopupBox_Text.text = "请先同意条款";
                    show_agreement = false;
                }
            }
        }
    }

    IEnumerator ChangeScene()
    {
        // Waits for any popup to close before continuing.
        while (PopupBox.activeSelf == true)
            yield return null;

        isChangeProcess = true;

        yield return new WaitForSeconds(1);//원래 프레임으로 돌리는데 시간이 필요.

        Title.SetActive(false);
        WaitForLogin.gameObject.SetActive(false);
        BlackBG.SetActive(true);

        // Clears any choice before the panel is filled.
        DataLoadState = -1;

        // Each key and IV string is 8 ASCII characters, which gives the 8 bytes DES requires.
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Key = System.Text.Encoding.ASCII.GetBytes("DES_KEY_");
        des.IV = System.Text.Encoding.ASCII.GetBytes("DES_IV__");

        // file is located localdata path.
        try
        {
            // The save file name is per user.
            string path = Application.persistentDataPath + "/SaveData" + NetworkConstant.GetUserID();
            if (File.Exists(path))
            {
                try
                {
                    FileStream loadfile = File.Open(path, FileMode.Open, FileAccess.Read);
                    // Decrypts as it reads; ReadToEnd pulls the whole plaintext before LoadData
                    // parses it.
                    CryptoStream cryptostreamRead = new CryptoStream(loadfile, des.CreateDecryptor(), CryptoStreamMode.Read);
                    StreamReader loadstreamReader = new StreamReader(cryptostreamRead);
                    string loaddata = loadstreamReader.ReadToEnd();
                    cryptostreamRead.Close();
                    loadfile.Close();

                    LoadData(loaddata, true);
                }
                catch (System.Exception e)
                {
                    // A decrypt or parse failure here, including an index past the end in
                    // LoadData, puts the exception message in local entry 3. Labels filled before
                    // the failure keep their values.
                    Debug.LogException(e);
                    Data_Local_Label[3].text = e.Message;
                }
            }
            else
            {
                // With no local file, the notice is shown and the local button hidden; the notice
                // then keeps Update from showing that button again.
                Data_Local_Label[6].gameObject.SetActive(true);
                LoadFromLocal_Button.gameObject.SetActive(false);
            }
        }
        catch (System.Exception e)
        {
            print(e.Message);
            Data_Local_Label[6].text = "在读取\n存储在本地的游戏信息时\n发现了问题。";
            Data_Local_Label[6].gameObject.SetActive(true);
        }
		// end of file loading.



        SimpleJSON.JSONClass jsonParam = new SimpleJSON.JSONClass();
        // The request JSON is encrypted with NetworkConstant.Encrypt and sent to the AES URL. The
        // reply is decrypted with Descrypt before parsing.
        jsonParam["requestProtocol"] = "protocolLoad";
        jsonParam["userID"] = NetworkConstant.GetUserID();

        string param = NetworkConstant.Encrypt(jsonParam.ToString());

        WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_AES_URL, System.Text.Encoding.UTF8.GetBytes(param));
        yield return w;
        // A network error leaves N null, which takes the fallback path.
        SimpleJSON.JSONNode N = w.error == null ? SimpleJSON.JSONNode.Parse(NetworkConstant.Descrypt(w.text)) : null;
        // On any failure the choice falls back to local and no panel is shown.
        if (N != null && N[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
        {
            // The raw userData is kept in GameManager.ServerSaveData, and LoadData's server branch
            // reads the save time from it.
            GameManager.ServerSaveData = N["userData"];
            LoadData(GameManager.ServerSaveData, false);
            LoadDataScene.SetActive(true);// 플레이어가 로컬/서버 데이터를 고를 때까지 대기.
            while (LoadDataScene.activeSelf)
                yield return null;
        }
        else
            DataLoadState = LOADSTATE_LOCAL;

        Nowloading.GetComponent<GUIText>().color = Color.white;
        Nowloading.GetComponent<GUIText>().text = "Now Loading...";
        Nowloading.GetComponent<GUIText>().fontSize = ScreenRateText.FontSize(60);

		// Loads GameScene through ResourceManager.
		ResourceManager.GetSingleton().LoadSceneFromAb("GameScene");
    }

    /// <summary>
    /// Parses a '|'-separated save string with one running index i. Each of the first three fields
    /// has the form "digits,extra". The digits go to the number, and the part after the comma, if
    /// any, is passed to moneymanager.LoadDataNumber. Example: "12,3|" gives "12" and calls
    /// LoadDataNumber with "3". There is no bounds checking, so a missing '|' throws.
    /// </summary>
    void LoadData(string loaddata, bool _isLocal)
    {
        string moneyNumber, eachMoneyNumber, secondMoneyNumber, bankMoneyNumber, jamNumber;
        moneyNumber = eachMoneyNumber = secondMoneyNumber = bankMoneyNumber = jamNumber = string.Empty;
        int i = 0;
        string tempsum = string.Empty;
        bool valueon = false;

        // 现有金额.
        for (; ; )
        {
            // The '|' ends the field and i moves past it for the next loop.
            if (loaddata[i] == '|')
            {
                i++;
                break;
            }
            if (loaddata[i] == ',')
            {
                valueon = true;
            }
            else if (valueon == true)
                tempsum += loaddata[i];
            else
                moneyNumber += loaddata[i];

            i++;
        }
        // Called only when the field had text after a comma.
        if (tempsum != string.Empty)
            moneymanager.LoadDataNumber(ref moneyNumber, tempsum);

        // 数字秒增加金额.
        tempsum = string.Empty;
        // Second field: the per-second amount, in the same "digits,extra" form.
        valueon = false;
        for (; ; )
        {
            if (loaddata[i] == '|')
            {
                i++;
                break;
            }
            if (loaddata[i] == ',')
            {
                valueon = true;
            }
            else if (valueon == true)
                tempsum += loaddata[i];
            else
                secondMoneyNumber += loaddata[i];

            i++;
        }
        if (tempsum != string.Empty)
            moneymanager.LoadDataNumber(ref secondMoneyNumber, tempsum);

        // 数字。 ( 每一个点击增加。)
        tempsum = string.Empty;
        // Third field: the per-click amount.
        valueon = false;
        for (; ; )
        {
            if (loaddata[i] == '|')
            {
                i++;
                break;
            }
            if (loaddata[i] == ',')
            {
                valueon = true;
            }
            else if (valueon == true)
                tempsum += loaddata[i];
            else
                eachMoneyNumber += loaddata[i];

            i++;
        }
        if (tempsum != string.Empty)
            moneymanager.LoadDataNumber(ref eachMoneyNumber, tempsum);

        // 数字类型每增加一个.
        for (; ; )
        {
            // The fourth field is skipped whole.
            if (loaddata[i] == '|')
            {
                i++;
                break;
            }
            i++;
        }

        // 无需的资料
        for (; ; )
        {
            // The fifth field is skipped.
            if (loaddata[i] == '|')
            {
                i++;
                break;
            }
            i++;
        }

        // 以数字形式计算银行余额。
        tempsum = string.Empty;
        // Sixth field: the bank balance.
        valueon = false;
        for (; ; )
        {
            if (loaddata[i] == '|')
            {
                // Unlike the first three fields, LoadDataNumber is called here even when nothing
                // followed a comma.
                moneymanager.LoadDataNumber(ref bankMoneyNumber, tempsum);
                i++;
                break;
            }
            if (loaddata[i] == ',')
            {
                valueon = true;
            }
            else if (valueon == true)
                tempsum += loaddata[i];
            else
                bankMoneyNumber += loaddata[i];

            i++;
        }

        // 无需的资料
        for (; ; )
        {
            // The seventh and eighth fields are skipped.
            if (loaddata[i] == '|')
            {
                i++;
                break;
            }
            i++;
        }

        // 无需的资料
        for (; ; )
        {
            if (loaddata[i] == '|')
            {
                i++;
                break;
            }
            i++;
        }

        // 无需的资料
        i++;
        // Skips four characters with no bounds check.
        i++;
        i++;
        i++;

        // 数字宝石增加
        if (i++ != loaddata.Length)
        {
            for (; ; )
            {
                if (loaddata[i] == '|')
                {
                    i++;
                    break;
                }
                jamNumber += loaddata[i];
                i++;
            }
        }
        else
            jamNumber = "0";

        // An empty jam field is shown as 0.
        if (jamNumber == string.Empty)
        {
            jamNumber = "0";
        }

        // True for the local file and false for the server save, so only the chosen label set and
        // save time are filled.
        if (_isLocal)
        {
            Data_Local_Label[0].text = "现有金额 ：" + moneymanager.NumToWon(moneyNumber);//money
            Data_Local_Label[1].text = "每秒增加金额：" + moneymanager.NumToWon(secondMoneyNumber);//Secondmoney
            Data_Local_Label[2].text = "每点击一次增加金额：" + moneymanager.NumToWon(eachMoneyNumber);//Eachmoney
            Data_Local_Label[3].text = "银行存款金额：" + moneymanager.NumToWon(bankMoneyNumber);//bankmoney
            Data_Local_Label[4].text = "宝石：" + jamNumber + "个";
            Local_Jam = jamNumber;

            // 数据加载后，在这里记录保存日期.
            DESCryptoServiceProvider loaddes = new DESCryptoServiceProvider();
            // The play-info file uses its own DES key and IV, separate from the save file's.
            loaddes.Key = System.Text.Encoding.ASCII.GetBytes("KEY_HERE");
            loaddes.IV = System.Text.Encoding.ASCII.GetBytes("IV__HERE");
            string loadpath = Application.persistentDataPath + "/PlayInfoData" + NetworkConstant.GetUserID();
            if (File.Exists(loadpath))
            {
                try
                {
                    FileStream loadfile = File.Open(loadpath, FileMode.Open, FileAccess.Read);
                    CryptoStream cryptostreamRead = new CryptoStream(loadfile, loaddes.CreateDecryptor(), CryptoStreamMode.Read);
                    StreamReader loadstreamReader = new StreamReader(cryptostreamRead);
                    string loaddata_time = loadstreamReader.ReadToEnd();
                    cryptostreamRead.Close();
                    loadfile.Close();

                    // The save time is the 14th '|'-separated field. A file with fewer fields
                    // leaves Local_Save_Time at MinValue and entry 5 unchanged.
                    var save_time = loaddata_time.Split('|');
                    // DateTime.Parse uses the current culture; text it cannot parse throws, and
                    // the catch below only logs it.
                    if (save_time.Length >= 14)
                    {
                        Local_Save_Time = System.DateTime.Parse(save_time[13]);
                        Data_Local_Label[5].text = "存储时间：" + Local_Save_Time.ToString();
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        else
        {
            Data_Server_Label[0].text = "现有金额 ：" + moneymanager.NumToWon(moneyNumber);//money
            Data_Server_Label[1].text = "每秒增加金额：" + moneymanager.NumToWon(secondMoneyNumber);//Secondmoney
            Data_Server_Label[2].text = "每点击一次增加金额：" + moneymanager.NumToWon(eachMoneyNumber);//Eachmoney
            Data_Server_Label[3].text = "银行存款金额：" + moneymanager.NumToWon(bankMoneyNumber);//bankmoney
            Data_Server_Label[4].text = "宝石：" + jamNumber + "个";
            Server_Jam = jamNumber;

            // 数据加载后，在这里记录保存日期.
            string save_Info_server = GameManager.ServerSaveData.Split('#')[3];
            // Takes the fourth '#'-separated section of the server data and its 14th '|' field,
            // both indexed without a length check.
            var save_time_server = save_Info_server.Split('|');

            Server_Save_Time = System.DateTime.Parse(save_time_server[13]);
            Data_Server_Label[5].text = "存储时间：" + Server_Save_Time.ToString();
        }
    }

    bool isCheckAllData()
    {
        // Returns false at the first check image still showing the unchecked colour. An empty
        // array counts as all checked.
        for (int i = 0; i < Data_Check_Buttons.Length; i++)
            if (Data_Check_Buttons[i].transform.GetChild(0).GetComponent<GUITexture>().color == Check_Color_UnActive)
                return false;

        return true;
    }
}
