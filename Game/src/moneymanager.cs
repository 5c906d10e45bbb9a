/*
 * Holds the game's shared state in static fields: identifier and key strings, currency totals as
 * Money values, bank figures, purchase-in-progress flags, tutorial flags, timestamps and counters
 * for daily and ad features. Because nearly every field is static, all code reading them shares
 * one copy no matter how many components exist. Only des, uipay and LPayInfo belong to an
 * individual component.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using MaxyGames;

public partial class moneymanager : MonoBehaviour
{
    public static string DYNAIMC_GAMEOBJECT_NAME = "TORROVAN";

    public static string gameCode = "Game005";
    public static string channelCode = "channel029";
    public static string GameLogin = "GAMELOGIN";
    public static string GameIcon = "GAMEICON";
    public static string GameOpenid = "GAMEOPENID";
    public static string GameUnionid = "GAMEUNIONID";
    public static string GameUserName = "GAMEUSERNAME";
    public static string GameUserIcon = "GAMEUERICON";
    public static string PLATFORM_MIGU = "PLATFORM_MIGU";
    public static string PLATFORM_PUBLIC = "PLATFORM_PUBLIC";
    public static string PLATFORM_IOS = "PLATFORM_IOS";
    public static string PLATFORM_KuYu = "PLATFORM_KuYu";
    public static string PLATFORM_LenoVo = "PLATFORM_LenoVo";
    public static string PLATFORM_Tencent = "PLATFORM_Tencent";

    public static string UserID = string.Empty;
    /// <summary>
    /// Static initializers run in text order, so PLATFORM_PUBLIC is already set here; moving this
    /// line above it would leave PLATFORM null.
    /// </summary>
    public static string PLATFORM = PLATFORM_PUBLIC;

    public const int RulletAdMaxCount = 3;

    public static string RankBuildVI = "2";
    public static string RankTopVI = "3";

    public static string MonthCardStartTime = "MonthCardStartTime";
    public static string MonthCardEndTime = "MonthCardEndTime";
    public static string MonthCardLastTime = "MonthCardLastTime";


    //!< 데일리 아이템 구입 했는지 확인 
    public static bool isPurchaseDailyItem = false;
    public static string ISPurchaseDailyItem = "ISPurchaseDailyItem";

    public static string LastBossTime = "LastBossTime";
    /// <summary>
    /// Evaluates to 1800.
    /// </summary>
    public static int BossButtonTime = 30 * 60;

    public static Money total_money = new Money("0");
    public static Money money_per_sec = new Money("0");
    public static Money money_per_get = new Money("0");
    public static string Jam = string.Empty;

    public static Money bank_money = new Money("0");
    public static Money bank_max_money = new Money("0");
    /// <summary>
    /// DateTime.MinValue is earlier than any real time, so elapsed time measured from it is larger
    /// than for any real deposit.
    /// </summary>
    public static DateTime bank_deposit_time = DateTime.MinValue;
    /// <summary>
    /// Unlike most fields here this is per-instance, so each component has its own provider; it
    /// stays null until assigned.
    /// </summary>
    private DESCryptoServiceProvider des;

    public static string SaveDataPath;

    /// <summary>
    /// These lists start null, so any code reading them before they are filled must handle null.
    /// </summary>
    public static List<Price_Node> Menu1_Nodes = null;
    public static List<Price_Node> Menu2_Nodes = null;
    public static List<Price_Node> Menu3_Nodes = null;
    public static List<Price_Node> RulletPoint_Items = null;
    public static Price_Node PassVIP_Node;
    public static Price_Node AprilFool_Node;

    static Price_Node Purchase_BuyItem = null;

    static bool isCharacterPurchasing = false;

    static bool isDailyGiftPurchasing = false;

    static bool isVIP_PassPurchasing = false;

    public static bool PassTutorial = true;
    public static bool PassTutorial_Fever = false;
    public static bool PassTutorial_Rate = false;
    public static bool PassTutorial_Bank = false;
    public static DateTime LastPlay = DateTime.MinValue;

    public static Money DonateMoney = new Money("0");
    public static int DonateCount = 0;
    public static DateTime DonateTime = DateTime.MinValue;
    public static DateTime LastNoticeTime = DateTime.MinValue;

    /// <summary>
    /// Starting at -1 keeps the initial value distinct from any non-negative level.
    /// </summary>
    public static int DailyGiftLevel = -1;

    public static DateTime LastMissionTime = DateTime.MinValue;
    public static int DailyMissionLevel = -1;
    public static int DailyMissionCompleteCount = 0;


    /// <summary>
    /// Starts at DateTime.MaxValue, the opposite end from the other timestamps here, which start at
    /// MinValue.
    /// </summary>
    public static DateTime LastChangeNickname = DateTime.MaxValue;


    public static int isReciveCrossPromotionGetReward = 0;
    //!< 룰렛 광고 시간
    public static DateTime RulletAdTime = DateTime.MinValue;
    //!< 룰렛 VIP 광고 시간
    public static DateTime RulletVIPAdTime = DateTime.MinValue;
    //!< 버프슬롯 광고 시간
    public static DateTime AbilitySlotAdTime = DateTime.MinValue;

    public static int RulletAdCount = 0;

    public static int RulletVIPAdCount = 0;

    #region singleton
    /// <summary>
    /// One static reference shared by all code, null until something assigns it.
    /// </summary>
    public static moneymanager instance = null;

    #endregion

    #region raw_add
    static Money addmps_by_click = new Money("0");
    static Money addmps_by_fever = new Money("0");
    #endregion

    #region click_timer
    /// <summary>
    /// Starts negative at -1.0f, while buymenu3_timer below starts at 1.0f.
    /// </summary>
    static float addmps_by_click_timer = -1.0f;
    static int addmps_by_click_counter = 0;
    #endregion

    #region buymenu3_gold
    static float buymenu3_timer = 1.0f;
    #endregion

    /// <summary>
    /// Unity serializes public fields of a MonoBehaviour, so these two references can be set in the
    /// Inspector.
    /// </summary>
    public UIPay uipay;
    public LayerPayinfo LPayInfo;
}
