/*
 * Rotates a one-line ticker message: every sendInterval seconds Update picks a one-off message,
 * else the next server notice in turn, else a random built-in tip, and stores it in mRreadyMsg,
 * which GetPlayMsg copies into both text meshes. Notices are requested at Start and every
 * getInterval seconds through NetworkHandler, and a good reply replaces the notice list with
 * cleaned-up text. Times are plain seconds built from the day of month, hour, minute and second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using I2.Loc;

using SimpleJSON;

public class TickerManager : MonoBehaviour
{
    public static TickerManager Instance = null;


    public TextMesh Text;
    public TextMesh Shadow;

    /// <summary>
    /// In GetCurrentTime units; Start sets both, so the first change comes one interval after
    /// start.
    /// </summary>
    private int mlastCheckTime = 0;
    /// <summary>
    /// Wraps to zero when it reaches the end, which also covers a list that got shorter after a
    /// refresh.
    /// </summary>
    private int mNoticeIndex = 0;
    private int mlastGetTime = 0;


    private List<string> mActivityNoticeList = new List<string>();
    private string mRreadyMsg = "";
    /// <summary>
    /// Set by SetOnceMessage; it wins the next turn and is then cleared.
    /// </summary>
    private string mFirstMsg = "";

    /// <summary>
    /// Seconds between message changes; getInterval is seconds between notice requests (1800).
    /// </summary>
    public int sendInterval = 60;
    public int getInterval = 30*60;//30分钟获取一次


    void Awake()
    {
        Instance = this;
        Text.text = Shadow.text = "";
		Text.color = Color.black;
    }

	
	void Start ()
	{
        SendGetActivityReq();
        mlastCheckTime = GetCurrentTime();
        mlastGetTime = GetCurrentTime();
	}


    int GetCurrentTime()
    {
        // Example: day 3 at 10:05:07 gives 3*86400 + 10*3600 + 5*60 + 7 = 295507.
        int clock = DateTime.Now.Day*3600*24;
        clock += DateTime.Now.Hour * 3600;
        clock += DateTime.Now.Minute * 60;
        clock += DateTime.Now.Second;
        return clock;
    }


    string[] firstName = {"赵","马","孙","李","周","王","张","杨","平","韩",
            "楚","慕容","平淡","寂寞","红红的","熊","韦德","詹姆斯","胖子"};
    string[] secondName = { "慕青", "元香", "从彤", "念波", "尔曼", "曼柔", "怜寒", "天天",
            "冰萍","琼斯","汤尼","胖子","大力","月波","亚闯","海冬","雅阳"};
    string[] hbName = { "<color=#ff0000ff>5元</color>微信现金红包", "<color=#ff0000ff>2元</color>微信现金红包", "<color=#ff0000ff>1元</color>微信现金红包", };

    void Update()
	{
        int clock = GetCurrentTime();

        // Strict test: a change happens on the first frame more than sendInterval seconds after
        // the last.
        if (mlastCheckTime + sendInterval < clock)
        {
            mlastCheckTime = clock;

            if (mFirstMsg != "")
            {
                mRreadyMsg = mFirstMsg;
                mFirstMsg = "";
            }
            else if(mActivityNoticeList.Count>0)
            {
                if (mNoticeIndex >= mActivityNoticeList.Count)
                    mNoticeIndex = 0;

                mRreadyMsg = mActivityNoticeList[mNoticeIndex];
                mNoticeIndex++;
            }
            else
            {
                // Built-in tips are used only when no one-off message is waiting and no server
                // notices are loaded.
                SetMessage();
            }
        }

        if(mlastGetTime + getInterval < clock)
        {
            mlastGetTime = clock;
            SendGetActivityReq();
        }
    }


    void SendGetActivityReq()
    {
        Dictionary<string, string> paramDic = new Dictionary<string, string>();
        paramDic.Add("noticeCategory", "2");
        paramDic.Add("gameCode", moneymanager.gameCode);
        paramDic.Add("channelCode", moneymanager.channelCode);
        // Handlers are added per request and removed in both callbacks, so each reply is handled
        // once.
        NetworkHandler.self.ResultDelegate += OnRequestGetActivitySuccess;
        NetworkHandler.self.ErrorDelegate += OnRequestGetActivityFailed;
        NetworkHandler.self.ServerRequestDic(ResourceManager.GET_NOTICE_URL, paramDic);
    }


    void OnRequestGetActivitySuccess(string _message)
    {
        NetworkHandler.self.ResultDelegate -= OnRequestGetActivitySuccess;
        NetworkHandler.self.ErrorDelegate -= OnRequestGetActivityFailed;


        JSONNode resultNode = JSONNode.Parse(_message);
        // Any statusCode other than 200 keeps the old notice list.
        if(resultNode["statusCode"].AsInt != 200)
        {
            Debug.LogWarning("Request get activity failed code:" + resultNode["statusCode"].ToString() + ", msg:" + resultNode["msg"].ToString());
            return;
        }

        JSONArray notices = resultNode["notices"].AsArray;

        // An empty notices array also keeps the previous list rather than clearing it.
        if(notices.Count == 0)
        {
            Debug.LogWarning("Request get activity notices is null.");
            return;
        }

        mActivityNoticeList.Clear();
        for(int i=0; i<notices.Count; i++)
        {
            // The text form of content is used, so it is cleaned up below before being stored.
            string notice = notices[i]["content"].ToString();
            if(notice != "")
            {
                // Order matters: the two characters \n become a real newline before remaining
                // backslashes are removed, or a stray n would be left.
                notice = notice.Replace("\"", "");
                notice = notice.Replace("<p>", "");
                notice = notice.Replace("</p>", "");
                notice = notice.Replace("\\n", "\n");
                notice = notice.Replace("\\", "");

                mActivityNoticeList.Add(notice);
                Debug.Log("Add activity notice :"+ notice);
            }
        }
    }

    void OnRequestGetActivityFailed(string _message)
    {
        NetworkHandler.self.ResultDelegate -= OnRequestGetActivitySuccess;
        NetworkHandler.self.ErrorDelegate -= OnRequestGetActivityFailed;

        Debug.LogWarning("Read request get activity failed.");
    }


    void GetPlayMsg()
    {
        // Copies the chosen message into both the text and its shadow copy.
        Text.text = Shadow.text = mRreadyMsg;
    }


    public void SetOnceMessage(string msg)
    {
        mFirstMsg = msg;
    }

    public static void SetMessages(JSONArray _messages)
    {
        
    }




    
    void SetMessage()
    {
        string value = "";

        // Integer Random.Range excludes 16, so values run 0–15 and each has a case.
        int messageRandom = UnityEngine.Random.Range(0, 16);

        switch (messageRandom)
        {
            case 0:
                value = "购买魔法棒和魔法饮料赚更多的钱！";
                break;
            case 1:
                value = "无敌模式时可以休息一下您的手指头！";
			break;

            case 2:
                value = "关春节到，喜洋洋，玩小小富翁就送红包哦";
                break;
            case 3:
                value = "多玩小小富翁多拿红包，红包拿到你手软";
                break;
            case 4:
                value = "击杀年兽有几率获得红包奖励!";
                break;

            case 5:
                value = "开福袋中有签到福袋，每天都可免费开一次哦~";
                break;
            case 6:
                value = "玩累的时候，可以在商城购买金手指～";
                break;
            case 7:
                value = "迎新春，开福袋有好礼，红包随你拿";
                break;

            case 8:
                value ="在无敌模式下想赚更多的钱，你必须升级魔法饮料！";
                break;
            case 9:
                value = "春节快乐～开福袋，话费卡随你拿";
                break;
            case 10:
                value ="新春快乐，小小富翁祝你新年发大财～";
                break;

            case 11:
                value = "收集全部的祝福语后，会红包奖励哦!";
                break;
            case 12:
                value ="祝福语可以通过开福袋掉落哦";
                break;
            case 13:
                value ="不断解锁新角色，有些角色有特殊的技能哦~";
                break;
            case 14:value = "红包也能开出祝福语，请多多开启红包吧";
                break;
            case 15:value = "收集成就，让你的赚钱之路变得更加容易～";
                break;
        }
        mRreadyMsg = value;
    }



    string GetHbMessage()
    {
        // Builds a congratulation from a random first name, second name and reward string; each
        // Range call excludes the array length, so indexes stay in bounds.
        int nameIndex =UnityEngine.Random.Range(0, firstName.Length);
        string value = "恭喜" + firstName[nameIndex];

        nameIndex =UnityEngine.Random.Range(0, secondName.Length);
        value += secondName[nameIndex];
        
        nameIndex = UnityEngine.Random.Range(0, hbName.Length);

        value += "，获得" + hbName[nameIndex] + "!";

        return value;
    }
}
