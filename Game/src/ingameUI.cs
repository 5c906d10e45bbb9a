/*
 * Central in-game UI component: it holds inspector-assigned references to panels, buttons, sounds
 * and textures, the popup text shown to the player, and private state for scrolling lists, timers
 * and roulette flags. Unity calls Start once. Start first registers this instance with the
 * MainConnection singleton and hides the build menu. It then loads menu icon textures through
 * ResourceManager, choosing the shop table for the Menu3 icons by the current platform constant.
 * Last, it applies the saved quality setting, starts the roulette coroutine, loads saved data,
 * refreshes AbilityManager and shows the reward button only when ads are switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using SimpleJSON;

public partial class ingameUI : MonoBehaviour
{
    /// <summary>
    /// Image that OnTexstPress hides; it must be assigned in the inspector, or that method throws
    /// when it dereferences it.
    /// </summary>
    public UnityEngine.UI.Image img;

    /// <summary>
    /// Logs a marker and deactivates the image's GameObject; pressing again leaves it inactive,
    /// since nothing here reactivates it.
    /// </summary>
    public void OnTexstPress()
    {
        print("OnTexstPress");
        img.gameObject.SetActive( false );
    }

    private const string Option_Restore_Message_Wait = "请稍候";
    private const string Option_Restore_Message_Fail = "宝石支付信息请求失败。请确认网络环境后重新尝试。";
    /// <summary>
    /// Composite format string with placeholders {0}, {1} and {2}, so formatting it needs at least
    /// three arguments or string.Format throws a FormatException.
    /// </summary>
    private const string Option_Restore_Message_Complete = "{0}개의 잼과 {1}의 돈이 지급되었습니다.\n지급내용 : {2}";
    private const string Option_Restore_Message_None = "잼 지급 내역이 없습니다. 복구 신청의 경우 '환경설정'-'고객센터'-'1:1문의'로 다시 문의해주세요.";
    public charactercontrol Character;
    public GameObject ButtonFrontBG;
    public UIButton Button1; 
    public UIButton Button2;
    public UIButton Button3;
    public UIButton Button4;
    public UIButton BtnHitEgg;
    public UIButton FreeJamButton;
    public UIButton buttonReward;
    public UIButton buttonBoss;
    public UIButton SkinButton;
    public UIButton DailyGiftButton;
    public UIButton ButtonRank;
    public RankLayer ranklayer;
    public ADLayer adLayer;
    public UIButton CommunityButton;
    public UISpriteButton VIPButton;
    public Transform VIP_Carpet;

    /// <summary>
    /// HideInInspector only removes the field from the inspector; being public, it is still
    /// serialized and readable by other scripts.
    /// </summary>
    [HideInInspector]
    public bool IsVIPUser = false;

    /// <summary>
    /// Starts at -1, below any non-negative level, until code assigns a real value.
    /// </summary>
    private int VIP_Level = -1;
    /// <summary>
    /// The price is held as text, so it can be shown directly but must be parsed before any
    /// arithmetic.
    /// </summary>
    private string VIP_Rullet_Price = "40";

    public UIButton JamButton;  //用来代表钻石的button
    public GUIText JamText; //jam的text

    public ScreenRateUI RulletPointIcon;
    public GUIText RulletPointText;
    public UISpriteButton CharacterCatButton;
    public Bank bank;
    public AbilityUI ability;//属性面板
    public BuildLayer builder;
    public IngameMessageUI message;
    public RankUI Rank;
    public BingoManager bingo;
    public MinigameManager minigame;
    public HitEggs hitEgg;
    public UIButton btn_made;
    public UIButton btn_achievement;
    public RulletPointManager rulletpoint;
    public Blessing blessing;
    public UIButton btn_touch;
    public Christmas christmas;
    public LayerAward award;
    public UIButton btn_game;
    public miniGame minigame_layer;
    public AchievementUI achievementUI;
    public UIButton buttonHead;
    public RwdTips rwdtips;	
    public TipsShow tipsShowUI;
    public GuideManager guideUI;
    public UIHelp uiHelp;
    public UIButton btn_help;
    public LayerAward pnCahsRwd;
    public UIPay uipay;
    public Texture Image_Bg;
    /// <summary>
    /// Menu state starts at MenuState.None when the component is created.
    /// </summary>
    public MenuState mState = MenuState.None;

    public AudioSource ButtonSound;		//버튼음
    public AudioSource RulletStartSound;		//룰렛시작음
    public AudioSource RulletEndSound;		//룰렛종료음
    public AudioSource FeverSound;		//피버시작음
    public AudioSource MessageSound;		//메세지표시음
    public AudioSource ErrorMessageSound;		//에러메세지표시음

    public NoticeManager Notice;
    /// <summary>
    /// Popup texts are public constants, so other classes can read them as ingameUI.Popup_str_...;
    /// embedded \n characters split them into lines.
    /// </summary>
    public const string Popup_str_CheckNotice = "在阅读完公告后,\n点击'已读公告.'之后点击关闭即可 ";
    public const string Popup_str_Exit = "确定要结束吗？";

   public const string Popup_str_Rullet_Fail = "调取签到信息失败。请确认网络状态。";

   public const string Popup_str_To_Review = "哇塞! 今天真是开门红!\n\n留下游戏评论后也许会有更好的事情发生 ^^\n要不要去写游戏评论呢?";
   public const string Popup_str_To_Review_Event = "呼, 多亏恢复原样了!\n\n愚人节的活动很有趣吧？请留下你的感受吧^^";
   public const string Popup_str_RankWar = "!! 新一轮的金钱大战开始了!!\n游戏后在金钱大战中上传我的分数与对手进行比赛！\n仅仅参与就能得到免费宝石, 我队胜利可得到一大堆的奖励!!\n请立即参与!";
   public const string Popup_str_WrongData = "!! 您在使用其他用户存储的数据! 即将进行数据初始化并结束游戏! !!";
   public const string Popup_str_RankWarEnd = "本轮金钱大战结束了.\n稍后离家战场.";
   public const string Popup_str_VIP_RulletWarning = "目前银行有存款\n是否不取款转动转盘呢？";
   public const string Popup_str_NotVIP = "目前道具(宝石) 购买价格为VIP标准,\n因为是林社长推荐的，并且为游戏宣传做出了重大贡献\n\n请确认首富聚会 VIP 相关公告.";
   public const string Popup_str_VIP_Check_Fail = "确认VIP 会员失败.\n可以通过画面左侧的VIP菜单重新进行确认。";
   public const string Popup_str_Item_Go = "金鸡大人一定帮你拿来有用的道具\n\n会花费些时间 要不要拜托一下呢?";
   public const string Popup_str_Wait = "请稍候...";
   public const string Popup_str_SetNickname = "请设置在排名中所使用的昵称.\n昵称每30日可以更换一次";
   public const string Popup_str_RulletRebirthCheck = "!! 转世注意 !!\n\n一旦转世，即可获取转世转盘的奖励，除去宝石和翅膀宝石 \n\n 数据初始化无法恢复.\n\n正确输入'kakao会员编号'点击下方的 '转世'按钮后，转世转盘即将转动 .\n\n是否真要转世?";

    public UnityEngine.GameObject GamebgObject;

    public GameManager Game_Manager;		//게임 매니져
    public BossLayer boss;
    public LayerUserInfo layerUserInfo;
    public LayerSet layerset;
	public Texture2D[] gamebg;

    /// <summary>
    /// Each scrolling list uses the same four floats (root, current, previous, speed), all starting
    /// at zero except a speed of 8.0; the groups below follow the same pattern for the other lists.
    /// </summary>
    float menu1_scroll_root = 0.0f, menu1_scroll = 0.0f, before_menu1_scroll = 0.0f, menu1_scroll_speed = 8.0f;
    float menu2_scroll_root = 0.0f, menu2_scroll = 0.0f, before_menu2_scroll = 0.0f, menu2_scroll_speed = 8.0f;
    float menu2_sub_scroll_root = 0.0f, menu2_sub_scroll=0.0f, before_menu2_sub_scroll = 0.0f, menu2_sub_scroll_speed = 8.0f;
    float menu3_scroll_root = 0.0f, menu3_scroll = 0.0f, before_menu3_scroll = 0.0f, menu3_scroll_speed = 8.0f;

    float gift_scroll_root = 0.0f, gift_scroll = 0.0f, before_gift_scroll = 0.0f, gift_scroll_speed = 8.0f;

    float rullet_rod_scroll_root = 0.0f, rullet_rod_scroll = 0.0f, before_rullet_rod_scroll = 0.0f, rullet_rod_scroll_speed = 8.0f;
    float rullet_char_scroll_root = 0.0f, rullet_char_scroll = 0.0f, before_rullet_char_scroll = 0.0f, rullet_char_scroll_speed = 8.0f;
    float rullet_clone_scroll_root = 0.0f, rullet_clone_scroll = 0.0f, before_rullet_clone_scroll = 0.0f, rullet_clone_scroll_speed = 8.0f;
    float offerwall_scroll_root = 0.0f, offerwall_scroll = 0.0f, before_offerwall_scroll = 0.0f, offerwall_scroll_speed = 8.0f;

    private float AutoPause_Timer = 0.0f;
    /// <summary>
    /// Delay value of 600.0 paired with AutoPause_Timer, which starts at zero.
    /// </summary>
    private float AutoPause_Delay = 600.0f;
    private bool AutoPause_Before_High = false;
    public GameObject AutoPause_Message;

    #region Rullet_Variables
    /// <summary>
    /// A DateTime field that is not assigned here holds default(DateTime), which is
    /// DateTime.MinValue.
    /// </summary>
    DateTime Rullet_DateCheck_Today;

    public UISpriteButton Rullet_Button;

    public UISpriteButton Rullet_Tab_Normal_Button;
    public UISpriteButton Rullet_Tab_Today_Button;
    public UISpriteButton Rullet_Tab_Point_Button;
    public UISpriteButton Rullet_Tab_VIP_Button;

    public UISpriteButton Rullet_Start_Button;	//룰렛 시작버튼
    public UISpriteButton Rullet_Start_ADs_Button;	//룰렛 광고보기 시작버튼

    public UISpriteButton Rullet_Today_Start_Button;	//오늘의 룰 시작 버튼
    public UISpriteButton Rullet_Point_Start_Button;	//포인트 룰렛 시작 버튼
    public UISpriteButton Rullet_VIP_Start_Button;	//신규 룰렛 시작 버튼
    public UISpriteButton Rullet_VIP_Start_ADs_Button;	//신규 룰렛 광고 시본기 시작 버튼

    public UISpriteButton Rullet_Cancel_Button;	//룰렛 취소버튼
    public TextMesh Rullet_LastResult_Label;		//지난 룰렛 결과 표시 텍스트레이블
    public TextMesh Rullet_LastPlay_Label;		//지난 룰렛 플레이날짜 표시 텍스트레이블
    public TextMesh Rullet_LeftPoint_Label;
    public TextMesh Rullet_VIPLastResult_Label;		//지난 신규보상 결과 표시 텍스트레이블
    public TextMesh Rullet_VIP_Price_Label;		//신규보상 보기 광고를 못봤을 때 붙는 가격표시 텍스트레이블
    public TextMesh Rullet_VIP_LEVEL_Label;		//신규보상 레벨1가능 표시 텍스트레이블
    
    public GameObject Rullet_Base;		//룰렛 본체 오브젝트
    public SpriteRenderer Rullet_BG;		//룰렛 배경(시나몬곤이 아래/왼쪽에 있는)
    public GameObject Rullet_Spinner;		//룰렛 스피너
    public GameObject Rullet_Timer;		//룰렛 타이머 오브젝트

    public GameObject RulletRebirth_Base;		//환생룰렛 본체 오브젝트
    public GameObject RulletRebirth_Spinner;		//환생룰렛 스피너

    public UISpriteButton RulletRebirth_Start_Button;		//환생룰렛 시작버튼
    public UISpriteButton RulletRebirth_Cancel_Button;	//환생룰렛 취소버튼

    public Sprite Rullet_Img_Money;		//룰렛 아이콘 _ 돈
    public Sprite Rullet_Img_Jam;		//룰렛 아이콘 _ 잼
    public Sprite Rullet_Img_Point;		//룰렛 아이콘 _ 포인트
    public Sprite Rullet_Img_VIP;		//룰렛 아이콘 _ VIP
    
    public Animator Rullet_TotalMoney_Bonus;
	public Animator Rullet_MPS_Bonus;

    string Popup_RebirthRullet_Input_str = string.Empty;
    #endregion


    public int bg_Level = 0;

    public Font eng_font;
    public Sprite Menu_BG;
    public Sprite VIP_BG;
    public Texture[] Menu_Node_BG;
    public Texture Dotted_Line;
	public Texture2D[] Buy_Money_Button_Img;
    public Texture2D[] Exit_Button_Img;
    Texture2D[] Menu1_Icons;
    Texture2D[] Menu2_Icons;
    Texture2D[] Menu2_Extras;
    Texture2D[] Menu3_Icons;
    int Menu1_NowItem_Index = 0;
    
    int Menu2_NowItem_Index = 0;
    public Texture[] Menu2_Characters;
    public Texture Menu2_Char_Gift_Deco;
    /// <summary>
    /// Unlike the other item indices, which start at 0, this one starts at -1, so it is not a valid
    /// array position until it is set.
    /// </summary>
    int Menu2_Char_Index = -1;

    public Texture2D[] Menu3_GetRestoreButton; //보석 복구받기 버튼
    public Texture2D[] Playinfo_Post_Button; //추가 게임 정보입력 버튼
    
    string Menu3_MPS_Pow = string.Empty;
    string Menu3_Moneybomb_Pow = string.Empty;

	public Texture2D[] Skin_Money_Button;
	public Texture2D[] Skin_Coupon_Button;
	public Texture2D[] Skin_Chicken_Button;
	public Texture2D[] Skin_Ice_Button;
	public Texture2D[] Skin_Flower_Button;
	public Texture2D[] Skin_Fruit_Button;
	public Texture2D[] Skin_Fall_Button;
	public Texture2D[] Skin_Winter_Button;

    public Texture Option_Under;
    public Texture2D Option_On;
    public Texture2D Option_Off;

    public Texture2D[] Option_Check_Box;
    public Texture2D Option_Check_Mark;
    string Option_Restore_Message = string.Empty;
    /// <summary>
    /// Created empty rather than left null, so the list can be read or iterated before any gift
    /// data arrives.
    /// </summary>
    SimpleJSON.JSONArray GiftBox_List = new SimpleJSON.JSONArray();
    bool Option_Restore_Before_HighQuality = false;
    
    //---- VIP_Variables ----//
    string VIP_Response_Message = string.Empty;
    public GameObject LowQualityMode_Label;
    public Texture2D Rate_Star_Icon;
    int Rate_Count = 0;

    /// <summary>
    /// Starts at -1, outside the range of a valid index.
    /// </summary>
    int Rullet_RodLevelup_val = -1;
    bool isrullet_on = false;
    /// <summary>
    /// 30 * 60 is evaluated as the integer 1800 and stored as 1800.0f.
    /// </summary>
    float redtimer = 30 * 60;		//룰렛 빨간느낌표 온라인 유지시간
    bool isTodayRullet_Notice = false;
    bool isTodayRullet_Enable = false;
    bool isTodayRullet_Requesting = false;
    string TodayRullet_Popup_Message = string.Empty;
    bool isPointRullet_CharLevelup = false;
    bool isVIPRullet_CharAddClone = false;
    public Texture2D[] BannerButton;
    bool isRulletTodayResultProcess = false;
    
    public float FeverUpRate = 0.2f;		//파이버 충전 속도....
    public Texture2D FeverGauge_BG;
    public Texture2D FeverGauge_Img;
    /// <summary>
    /// The fever gauge starts empty at 0.0; FeverUpRate above is the public rate tunable in the
    /// inspector.
    /// </summary>
    float fevergauge = 0.0f;
    
    
    public OnUseJamItemBuyDelegate OnUseJamCallback;
    string Popup_Message = string.Empty;
    string SetNickname_Label = string.Empty;

    bool refresh_warcount_process = false;
    float BuyCharLevel_timer = 1.0f;

    public Texture2D BlackBG;

    string UseJamPopup_Price = string.Empty;
    string UseJamPopup_Label = string.Empty;
    /// <summary>
    /// The jam-use popup starts out selectable.
    /// </summary>
    bool isUseJamPopup_Selectable = true;

    /// <summary>
    /// Not assigned here, so it stays null until other code creates the provider.
    /// </summary>
    DESCryptoServiceProvider des;
    string SaveDataPath = string.Empty;

	/// <summary>
	/// Registers the component, fills three icon arrays from fixed resource paths and shop tables,
	/// then restores settings and saved data; the steps after the icon loading depend on the
	/// registration and loaded data being in place first.
	/// </summary>
	void Start()	//인게임 기준 최초 1회에만 실행되는 메서드, 아무튼 스타트
    {
        // Runs first so that MainConnection holds a reference to this UI before any of the later
        // setup calls.
        MainConnection.GetSingleton().ingameui = this;
        builder.SetMenu( false );
        // Sized to moneymanager.Menu1_Nodes.Count; a new array of references already holds nulls,
        // so the loop only makes explicit that no Menu1 icon is loaded here.
        Menu1_Icons = new Texture2D[moneymanager.Menu1_Nodes.Count];
        for( int index = 0; index < Menu1_Icons.Length; index++ )
            Menu1_Icons[index] = null;

        // Fixed at 80 slots; the path uses index + 1, so slot 0 loads "Character/Rod/item_2_1_0"
        // and slot 79 loads "item_2_80_0"; a null resource casts to null, but a non-Texture2D
        // result would throw InvalidCastException.
        Menu2_Icons = new Texture2D[80];
        for( int index = 0; index < 80; index++ )
            Menu2_Icons[index] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_" + (index + 1) + "_0", false);

        // Seven extra textures; the first path has no number suffix, and the rest run from EX2 to
        // EX7.
        Menu2_Extras = new Texture2D[7];
        Menu2_Extras[0] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_EX", false);
        Menu2_Extras[1] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_EX2", false);
        Menu2_Extras[2] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_EX3", false);
        Menu2_Extras[3] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_EX4", false);
        Menu2_Extras[4] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_EX5", false);
        Menu2_Extras[5] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_EX6", false);
        Menu2_Extras[6] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("Character/Rod/item_2_EX7", false);

        // Sized to moneymanager.Menu3_Nodes.Count; if the platform matches none of the branches
        // below, every slot stays null.
        Menu3_Icons = new Texture2D[moneymanager.Menu3_Nodes.Count];

        // Each platform branch looks up template id index + 1 as uint, so slot 0 uses template 1,
        // and loads "UI/Menu3_Icon/" plus that template's filename.
        if( moneymanager.PLATFORM == moneymanager.PLATFORM_MIGU ) {
            for( int index = 0; index < Menu3_Icons.Length; index++ ) {
                Shop_MiGuTemplate item_Temp = ShopTable_MiGu.GetSingleton().Get( (uint)(index + 1) ); 
                // A missing template logs a warning and leaves that slot null; the loop carries on
                // with the next id rather than stopping.
                if( item_Temp == null ) {
                    Debug.LogWarning( "Get shop migu template failed, templateId:" + (uint)(index + 1) );
                    continue;
                }
                Menu3_Icons[index] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu3_Icon/" + item_Temp.filename, false);
            }
        }
        else if( moneymanager.PLATFORM == moneymanager.PLATFORM_PUBLIC || moneymanager.PLATFORM == moneymanager.PLATFORM_Tencent || moneymanager.PLATFORM == moneymanager.PLATFORM_LenoVo ) {
            for( int index = 0; index < Menu3_Icons.Length; index++ ) {
                ShopTemplate item_Temp = ShopTable.GetSingleton().Get( (uint)(index + 1) );
                if( item_Temp == null ) {
                    Debug.LogWarning( "Get shop template failed, templateId:" + (uint)(index + 1) );
                    continue;
                }
                Menu3_Icons[index] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu3_Icon/" + item_Temp.filename, false);
            }
        }
        else if( moneymanager.PLATFORM == moneymanager.PLATFORM_IOS ) {
            for( int index = 0; index < Menu3_Icons.Length; index++ ) {
                Shop_IOSTemplate item_Temp = ShopTable_IOS.GetSingleton().Get( (uint)(index + 1) );
                if( item_Temp == null ) {
                    Debug.LogWarning( "Get shop ios template failed, templateId:" + (uint)(index + 1) );
                    continue;
                }
                Menu3_Icons[index] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu3_Icon/" + item_Temp.filename, false);
            }
        }
        else if( moneymanager.PLATFORM == moneymanager.PLATFORM_KuYu ) {
            for( int index = 0; index < Menu3_Icons.Length; index++ ) {
                Shop_KuYuTemplate item_Temp = ShopTable_KuYu.GetSingleton().Get( (uint)(index + 1) );
                if( item_Temp == null ) {
                    Debug.LogWarning( "Get shop kuyu template failed, templateId:" + (uint)(index + 1) );
                    continue;
                }
                Menu3_Icons[index] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu3_Icon/" + item_Temp.filename, false);
            }
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so low-quality mode is off by default
        // and only a stored value of 1 turns it on.
        SetLowQualityMode( PlayerPrefs.GetInt( "LowQuality" ) == 1 );

        // Unity runs the coroutine's body up to its first yield before this call returns, so that
        // part executes before LoadDataFromFile.
        StartCoroutine( WaitForRulletToday() );
        LoadDataFromFile();

        // Called after LoadDataFromFile, so AbilityManager works from whatever state that load
        // produced; OnBuyMenu2 receives the current maximum from moneymanager.GetMaxItem2().
        AbilityManager.OnBuyItem();
        AbilityManager.OnBuyMenu2( moneymanager.GetMaxItem2() );

        // The reward button is shown only when GameSwitch.adver_switch is true and hidden
        // otherwise.
        if( GameSwitch.adver_switch == false ) {
            buttonReward.gameObject.SetActive( false );
        }
        else {
            buttonReward.gameObject.SetActive( true );
        }
    }
}
