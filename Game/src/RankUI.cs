/*
 * Runs the in-game ranking menu, an immediate-mode (OnGUI) screen with tabs for a total ranking, a
 * single-player money war, a team money war and a donation ranking, plus a money list state. Each
 * tab's data comes from encrypted JSON requests sent through NetworkHandler.self. A Request or
 * Refresh method attaches a success handler and an error handler, and whichever one runs detaches
 * both, stores the parsed lists and timestamps, and clears isRankLoading, which blocks a second
 * request while one is in flight. Update advances the scroll offsets that OnGUI reads to draw only
 * the visible rows, and OnGUI sets Time.timeScale to 0 while any tab is open. Donations run as
 * coroutines that check the server's time through WWW before any money moves, and the money war's
 * scoring category is a static value derived from the server hour.
 */
using UnityEngine;
using System;


using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

/// <summary>
/// Every frame goes through the ingameUI reference in UI for menu checks, scrolling, popups and
/// icons, so UI must be assigned before the first Update runs.
/// </summary>
public class RankUI : MonoBehaviour {
	public ingameUI UI;
	/// <summary>
	/// Selects which tab OnGUI draws. None means the menu is closed, which isOnUI reports and which
	/// lets Update open the menu again from the rank button.
	/// </summary>
	public enum State
	{
		None, 
		RankTotal, 
		RankDonate,
		RankMoney,
		RankWar,
		RankWarTeam
	}
	public State mState = State.None;
	/// <summary>
	/// Sub-view of the money-war tab. Base shows the round history and the upload buttons, Before
	/// and Score show the previous and current score lists, and Total shows the results table.
	/// </summary>
	enum RankWarState
	{
		Base, 
		Before,
		Score,
		Total
	}
	RankWarState mWarState;

	/// <summary>
	/// True from the moment a ranking request is sent until its success or error handler runs.
	/// Every Request and Refresh method returns early while it is set, so only one pair of handlers
	/// is attached to NetworkHandler at a time. The donation coroutines do not use it.
	/// </summary>
	public bool isRankLoading { get; private set; }

	// Rank Menu Button
	public UIButton MainButton;

	// Scroll
	float ranktotal_scroll_root;
	/// <summary>
	/// Each list keeps four scroll values that Update hands by ref to UI.MenuScroll. OnGUI reads
	/// only the second value of each group, as a pixel offset added to every row's top.
	/// </summary>
	float ranktotal_scroll;
	float before_ranktotal_scroll;
	float ranktotal_scroll_speed;
	float rankdonate_scroll_root;
	float rankdonate_scroll;
	float before_rankdonate_scroll;
	float rankdonate_scroll_speed;
	float rankmoney_scroll_root;
	float rankmoney_scroll;
	float before_rankmoney_scroll;
	float rankmoney_scroll_speed;
	float rankwar_scroll_root;
	float rankwar_scroll;
	float before_rankwar_scroll;
	float rankwar_scroll_speed;
	float rankwarTeam_scroll_root;
	float rankwarTeam_scroll;
	float before_rankwarTeam_scroll;
	float rankwarTeam_scroll_speed;
	
	// Rank Total Manage
	public UIButton RankTotalButton;
	/// <summary>
	/// Null before the first load and while a request is pending; OnGUI then shows RankTotalMessage
	/// instead of rows.
	/// </summary>
	JSONArray RankTotalList;
	string RankTotalMessage = string.Empty;
	/// <summary>
	/// Time of the last reply. DateTime.MinValue means never loaded, and the 60-second cooldown
	/// checks treat that value as ready.
	/// </summary>
	DateTime RankRefreshTimer = DateTime.MinValue;

	// Rank Donate Manage
	string RankTotalPopupMessage = string.Empty;
	string RankDonateMessage = string.Empty;
	DateTime RankDonateRefreshTimer = DateTime.MinValue;
	JSONArray RankDonateList;
	/// <summary>
	/// isDonatePopup shows the donation popup. isDonating means the server time check allowed a
	/// donation, so the confirm/cancel pair is shown. isDonateFinish means a donation went through,
	/// so closing the popup forces a donate ranking reload.
	/// </summary>
	bool isDonatePopup;
	bool isDonating;
	bool isDonateFinish = false;
	/// <summary>
	/// Holds the popup text. The exact value 请稍候… also serves as a waiting marker that hides the
	/// popup buttons.
	/// </summary>
	string DonatePopupMessage = string.Empty;

	// Rank Money Manage
	JSONArray RankMoneyList;
	string RankMoneyMessage = string.Empty;
	DateTime RankMoneyRefreshTimer = DateTime.MinValue;

	// Rank War Mange
	public static int RankWarScoreState = -1;
	/// <summary>
	/// Current-round and previous-round score lists. Both are replaced by every money-war list
	/// reply and every score upload reply.
	/// </summary>
	JSONArray RankWarScoreList = null, RankWarScoreBeforeList = null;
	JSONArray RankWarResultList = null;
	JSONArray RankWarHistoryList = null;
	/// <summary>
	/// Separate cooldown timestamps for the score lists, the results table and the round history.
	/// Each starts at MinValue, so the first request of each kind is never blocked.
	/// </summary>
	DateTime RankWarRefreshTimer = DateTime.MinValue;
	DateTime RankWarResultRefreshTimer = DateTime.MinValue;
	DateTime RankWarHistoryTimer = DateTime.MinValue;
	/// <summary>
	/// Titles built from the last history entry. While they are empty, the bottom buttons and the
	/// timer label fall back to default text.
	/// </summary>
	string RankWarNowTitle = string.Empty, RankWarBeforeTitle = string.Empty, RankWarNowCount = string.Empty;
	/// <summary>
	/// A value of -1 marks an unknown rank, count or score. The draw code then prints fallback text
	/// or hides that line.
	/// </summary>
	int RankWarMyRank = -1, RankWarTotalScore = -1, RankWarBeforeMyRank = -1, RankWarBeforeScore = -1, RankWarResultMyScore = -1;
	/// <summary>
	/// End of the current scoring window, set by SetRankWarTimer to minute 50 of the server's hour.
	/// While it is MinValue, GetRankWarTimerLabel reports that there is no information.
	/// </summary>
	DateTime RankWarTimer = DateTime.MinValue;
	/// <summary>
	/// Shown in the team tab whenever RankWarInfoList is null. It starts as the rules text, becomes
	/// a loading notice while a team request runs, and is emptied by a successful team reply.
	/// </summary>
	string RankWarMessage =
		"每天分为两队进行金钱大战\n\n" +
		"每天午夜过后点击参加按钮开始新一轮大战\n" +
		"以服务器时间到午夜前上传的分数为基准\n" +
		"发现违规使用者时删除其分数，且不准继续参加游戏.\n\n" +
		"收益, 每秒增加金额增加率,扩建, 魔法棒增加, 小游戏使用券消耗, 宝石消耗, 翅膀宝石消耗 来进行各项目对战\n" +
		"为在各项目中胜利的队伍和失败的队伍都给予宝石 \n" +
		"(仅在, 各项目分数1分以上 时)\n" +
		"Top 1 , Top 10, Top 100 会追加赠送宝石\n" + "\n" +
		"所有的分数上传都要手动上传。";

	// Rank War Team
	public Texture2D WhiteBox;
	/// <summary>
	/// Outside the money-war scene, the upload button only shows a reminder until the policy button
	/// has toggled this on.
	/// </summary>
	bool isCheckRankWarPolicy = false;
	private bool isShowMyScore = false;
	/// <summary>
	/// RankWarTodayInfo and RankWarBeforeInfo hold the last parsed current-round and previous-round
	/// team replies. RankWarTotalInfo points to whichever one is displayed, so a reference
	/// comparison tells which view is active.
	/// </summary>
	JSONNode RankWarBeforeInfo = null, RankWarTodayInfo = null;
	/// <summary>
	/// RankWarInfoList is a separate parse of the displayed reply's rankTotal field. It holds the
	/// two teams' totals for the seven categories.
	/// </summary>
	JSONNode RankWarTotalInfo = null, RankWarInfoList = null;
	/// <summary>
	/// When set, the team tab shows the per-player list for one category instead of the team
	/// summary. Setting it back to null returns to the summary.
	/// </summary>
	JSONArray RankWarSubList = null;
	string RankWarSubListTitle = string.Empty, RankWarSubListExplain = string.Empty, RankWarSubListUnit = string.Empty;
	string RankWarSubMyRank = string.Empty;
	DateTime RankWarTeamRefreshTimer = DateTime.MinValue;
	/// <summary>
	/// Any non-empty text opens the team-tab popup and disables the controls drawn behind it.
	/// </summary>
	string RankWarPopupMessage = string.Empty;

	// UI texture
	public Texture2D[] Menu_BG;
	public Texture2D[] Menu_Node_BG;
	public Texture2D Dotted_Line;
	public Texture2D[] Exit_Button_Img;
	public Texture2D OutrunBlackBG;
	public Texture2D[] EmptyButton;
	public Font eng_font;

	// Invite UI texture
	public Texture2D InvitePopup;
	public Texture2D InviteRewardPopup;

	// VIP name color
	float vip_color_val_r = 0f;
	float vip_color_val_g = 0f;
	float vip_color_val_b = 0f;
	Color VIP_Name_Color = Color.black;

    /// <summary>
    /// Starts with no request in flight, so the first refresh of any tab can be sent.
    /// </summary>
    void Awake()
    {
        isRankLoading = false;
    }

	/// <summary>
	/// Success handler for the total ranking request. It detaches both handlers first, so later
	/// replies on the shared delegates no longer reach it. It then stamps the cooldown, even when
	/// the server reports an error, and stores either the list or an error text.
	/// </summary>
	void onRequestRankSucess(string _message)
	{
		NetworkHandler.self.ResultDelegate -= this.onRequestRankSucess;
		NetworkHandler.self.ErrorDelegate -= this.onRequestRankFail;
		
		RankRefreshTimer = DateTime.Now;
		
		// Replies arrive encrypted and are decrypted with NetworkConstant.Descrypt before parsing.
		_message = NetworkConstant.Descrypt(_message);
		
		JSONNode Result = SimpleJSON.JSONNode.Parse(_message);
		
		if(Result[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
			RankTotalList = Result["scoreRankList"].AsArray;
			RankTotalMessage = string.Empty;
		}
		else
		{
			// On a server-side error the list stays null, as RefreshTotalRank left it, so OnGUI
			// shows this text with the code and message in place of rows.
			RankTotalMessage = "读取信息时发现了问题.\nResult : " + Result[NetworkConstant.KEY_RESULT_CODE] + " / " + Result[NetworkConstant.KEY_RESULT_MESSAGE];
		}

		// Any reply may carry ticker messages. They are forwarded to TickerManager whether or not
		// the result code was a success.
		if (Result["tickerList"] != null)
		{
			TickerManager.SetMessages(Result["tickerList"].AsArray);
		}
		
		// Cleared last, after the list or message is in place, so the refresh button cannot
		// reappear before the data it would replace.
		isRankLoading = false;
	}
	
	/// <summary>
	/// Error handler. It leaves RankRefreshTimer untouched, so a refresh is allowed again at once,
	/// and shows a failure text where the list was.
	/// </summary>
	void onRequestRankFail(string _message)
	{
		NetworkHandler.self.ResultDelegate -= this.onRequestRankSucess;
		NetworkHandler.self.ErrorDelegate -= this.onRequestRankFail;
		
		RankTotalMessage = "读取信息失败";
		isRankLoading = false;
	}

	/// <summary>
	/// Same flow as the total-ranking handler, for the donation list, which it reads from
	/// donateRankList.
	/// </summary>
	void onRequestDonateRankSucess(string _message)
	{
		NetworkHandler.self.ResultDelegate -= onRequestDonateRankSucess;
		NetworkHandler.self.ErrorDelegate -= onRequestDonateRankFail;

		RankDonateRefreshTimer = DateTime.Now;

		_message = NetworkConstant.Descrypt(_message);

		JSONNode result = SimpleJSON.JSONNode.Parse(_message);
		
		if(result[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
			RankDonateList = result["donateRankList"].AsArray;
			RankDonateMessage = string.Empty;			
		}
		else
		{
			RankDonateMessage = "读取信息时发现了问题.\nResult : " + result[NetworkConstant.KEY_RESULT_CODE] + " / " + result[NetworkConstant.KEY_RESULT_MESSAGE];
		}

		if (result["tickerList"] != null)
		{
			TickerManager.SetMessages(result["tickerList"].AsArray);
		}
		
		isRankLoading = false;
	}
	
	/// <summary>
	/// As with the total ranking, a failed request leaves the donate cooldown as it was.
	/// </summary>
	void onRequestDonateRankFail(string _message)
	{
		NetworkHandler.self.ResultDelegate -= onRequestDonateRankSucess;
		NetworkHandler.self.ErrorDelegate -= onRequestDonateRankFail;
		
		RankDonateMessage = "读取信息失败";
		isRankLoading = false;
	}
	
	/// <summary>
	/// Same flow for the money list. It reads scoreRankList, the same key the total ranking uses,
	/// because both requests are sent with protocolScoreRankR.
	/// </summary>
	void onRequestRankMoneySuccess(string _message)
	{
		NetworkHandler.self.ResultDelegate -= onRequestRankMoneySuccess;
		NetworkHandler.self.ErrorDelegate -= onRequestRankMoneyFail;
		
		RankMoneyRefreshTimer = DateTime.Now;
		
		_message = NetworkConstant.Descrypt(_message);
		
		JSONNode result = SimpleJSON.JSONNode.Parse(_message);
		if(result[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
			RankMoneyList = result["scoreRankList"].AsArray;
			RankMoneyMessage = string.Empty;			
		}
		else
		{
			RankMoneyMessage = "读取信息时发现了问题.\nResult : " + result[NetworkConstant.KEY_RESULT_CODE] + " / " + result[NetworkConstant.KEY_RESULT_MESSAGE];
		}
		
		if (result["tickerList"] != null)
		{
			TickerManager.SetMessages(result["tickerList"].AsArray);
		}
		
		isRankLoading = false;
	}
	
	void onRequestRankMoneyFail(string _message)
	{
		NetworkHandler.self.ResultDelegate -= onRequestRankMoneySuccess;
		NetworkHandler.self.ErrorDelegate -= onRequestRankMoneyFail;
		
		RankMoneyMessage = "读取信息失败";
		isRankLoading = false;
	}

	/// <summary>
	/// Opens the menu from the closed state, feeds the active list's scroll state to UI.MenuScroll
	/// each frame, and advances the VIP color.
	/// </summary>
	void Update()
	{
		// The rank button opens the menu only when no other menu is open. It always lands on the
		// money-war base view and asks for the round history, which RequestWarRankHistory caches
		// for 60 seconds.
		if (mState == State.None && !UI.isOnMenu() && RankTotalButton.isDown())
		{
			UI.message.ClearUI();
            mState = State.RankWar;
            mWarState = RankWarState.Base;
            RequestWarRankHistory();
        }
		switch(mState)
		{
		case State.RankTotal:
			// The limit passed is minus the height of the rows beyond the first six. With 20 rows
			// of 118 pixels it is (20 - 6) * 118 * -1 = -1652. A list of six rows or fewer gives
			// zero or a positive value.
			if (RankTotalList != null)
				UI.MenuScroll(ref ranktotal_scroll_root, ref ranktotal_scroll, ref before_ranktotal_scroll, ref ranktotal_scroll_speed, (RankTotalList.Count - 6) * 118 * -1);
			break;
		case State.RankDonate:
			if (RankDonateList != null)
				UI.MenuScroll(ref rankdonate_scroll_root, ref rankdonate_scroll, ref before_rankdonate_scroll, ref rankdonate_scroll_speed, (RankDonateList.Count - 6) * 118 * -1);
			break;
		case State.RankMoney:
			if (RankMoneyList != null)
				UI.MenuScroll(ref rankmoney_scroll_root, ref rankmoney_scroll, ref before_rankmoney_scroll, ref rankmoney_scroll_speed, (RankMoneyList.Count - 6) * 118 * -1);
			break;
		case State.RankWar:
			// The three money-war views share one scroll state. Score rows are 133 pixels high
			// with five counted as visible; result rows are 60 pixels high with eleven visible.
			// The view buttons in OnGUI reset rankwar_scroll to 0 whenever they switch views.
			if (mWarState == RankWarState.Score && RankWarScoreList != null)
				UI.MenuScroll(ref rankwar_scroll_root, ref rankwar_scroll, ref before_rankwar_scroll, ref rankwar_scroll_speed, (RankWarScoreList.Count - 5) * 133 * -1);
			else if (mWarState == RankWarState.Before && RankWarScoreBeforeList != null)
				UI.MenuScroll(ref rankwar_scroll_root, ref rankwar_scroll, ref before_rankwar_scroll, ref rankwar_scroll_speed, (RankWarScoreBeforeList.Count - 5) * 133 * -1);
			else if (mWarState == RankWarState.Total && RankWarResultList != null)
				UI.MenuScroll(ref rankwar_scroll_root, ref rankwar_scroll, ref before_rankwar_scroll, ref rankwar_scroll_speed, (RankWarResultList.Count - 11) * 60 * -1);
			break;
		case State.RankWarTeam:
			// The per-category team list keeps its own scroll state and uses the same 133-pixel
			// rows as the score lists.
			if (RankWarSubList != null)
				UI.MenuScroll(ref rankwarTeam_scroll_root, ref rankwarTeam_scroll, ref before_rankwarTeam_scroll, ref rankwarTeam_scroll_speed, (RankWarSubList.Count - 5) * 133 * -1);
			break;
		}
				
		// VIP Name
		vip_color_val_r = Mathf.Abs( Mathf.Sin(Time.realtimeSinceStartup * 1.5f) ) * 0.8f;
		vip_color_val_g = Mathf.Abs( Mathf.Cos(Time.realtimeSinceStartup * 0.5f) ) * 0.8f;
		vip_color_val_b = Mathf.Abs( Mathf.Tan(Time.realtimeSinceStartup) ) * 0.8f;
		VIP_Name_Color = new Color(vip_color_val_r, vip_color_val_g, vip_color_val_b, 0.25f);
		
	}
	
	/// <summary>
	/// Draws the open tab, handles its buttons and pauses the game. GUI.skin is shared, so each
	/// block sets the label and button styles it needs before drawing, and the end of the method
	/// puts the label style back to fixed values.
	/// </summary>
	void OnGUI()
	{
		// Unpauses whenever no in-game menu is open. The block below pauses again for every frame
		// in which a tab is drawn.
		if (!UI.isOnMenu())
			Time.timeScale = 1.0f;

		if(mState == State.RankTotal ||
			mState == State.RankDonate ||
		    mState == State.RankWar ||
			mState == State.RankMoney ||
			mState == State.RankWarTeam)
		{
			GUI.depth = 2;
			GUI.skin.font = eng_font;
		
			// Freezing Time.timeScale stops game time while the ranking is open. SetMenuOff and
			// the check above restore it to 1.
			Time.timeScale = 0.0f;
		
			GUI.DrawTexture(ScreenRateUI.mRect(0, 0, 640, 1026), Menu_BG[1]);
			// Each unselected tab gets a half-transparent black box. The team tab instead gets a
			// red box, with full red when it is selected and half red otherwise.
			GUI.color = Color.black * 0.5f;
			if (mState != State.RankTotal)
				GUI.DrawTexture(ScreenRateUI.mRect(0, 96, 157.5f, 95), WhiteBox);
			if (mState != State.RankWar)
				GUI.DrawTexture(ScreenRateUI.mRect(157.5f, 96, 162.5f, 95), WhiteBox);
			if (mState != State.RankDonate)
				GUI.DrawTexture(ScreenRateUI.mRect(482.5f, 96, 157.5f, 95), WhiteBox);
			GUI.color = new Color(mState == State.RankWarTeam ? 1.0f : 0.5f, 0, 0, 0.5f);
			GUI.DrawTexture(ScreenRateUI.mRect(320, 96, 162.5f, 95), WhiteBox);
			GUI.color = Color.white;
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			
			// The selected tab's caption is drawn at size 30 and the others at 20. The captions
			// map left to right onto RankTotal, RankWar, RankWarTeam and RankDonate.
			GUI.skin.label.fontSize = ScreenRateText.FontSize(mState == State.RankTotal ? 30 : 20);
			GUI.Label(ScreenRateUI.mRect(0, 96 + 20, 157.5f, 95), "富翁排名");
			GUI.skin.label.fontSize = ScreenRateText.FontSize(mState == State.RankWar ? 30 : 20);
			GUI.Label(ScreenRateUI.mRect(157.5f, 96 + 20, 162.5f, 95), "金钱大战2");
			GUI.skin.label.fontSize = ScreenRateText.FontSize(mState == State.RankWarTeam ? 30 : 20);
			GUI.Label(ScreenRateUI.mRect(320, 96 + 20, 162.5f, 95), "金钱大战");
			GUI.skin.label.fontSize = ScreenRateText.FontSize(mState == State.RankDonate ? 30 : 20);
			GUI.Label(ScreenRateUI.mRect(482.5f, 96 + 20, 157.5f, 95), "捐款排名");

			// The tab buttons have no background, so the captions and tints drawn above stay
			// visible and the buttons only catch clicks.
			GUI.skin.button.normal.background = null;
			GUI.skin.button.hover.background = null;
			GUI.skin.button.active.background = null;
			if (GUI.Button(ScreenRateUI.mRect(0, 96, 157.5f, 95), string.Empty)) mState = State.RankTotal;
			// Choosing the money-war tab resets it to the base view and requests the round
			// history, just as opening the menu from Update does.
			if (GUI.Button(ScreenRateUI.mRect(157.5f, 96, 162.5f, 95), string.Empty))
			{
				mState = State.RankWar;
                mWarState = RankWarState.Base;
				RequestWarRankHistory();
			}

			// Switching to the team or donate tab sends no request. Their data loads only through
			// their refresh buttons.
			if (GUI.Button(ScreenRateUI.mRect(320, 96, 162.5f, 95), string.Empty)) mState = State.RankWarTeam;
			if (GUI.Button(ScreenRateUI.mRect(482.5f, 96, 157.5f, 95), string.Empty)) mState = State.RankDonate;

			// Exit Button
			GUI.skin.button.normal.background = Exit_Button_Img[0];
			GUI.skin.button.hover.background = Exit_Button_Img[0];
			GUI.skin.button.active.background = Exit_Button_Img[1];
			// After SetMenuOff, mState is None, so the switch below draws nothing more in this
			// frame.
			if(GUI.Button(ScreenRateUI.mRect(640 - 70, 20, 61, 65), ""))
			{
				SetMenuOff();
			}
			switch(mState)
			{
			case State.RankTotal:	//富豪排名
			{
				GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640, 708), Menu_Node_BG[0]);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
				
				// Seconds left in the 60-second cooldown. When the list was never loaded,
				// RankRefreshTimer is MinValue, the difference is far negative and the clamp gives
				// 0, so the button is offered at once.
				int refreshSeconds = Mathf.Clamp( (RankRefreshTimer.AddSeconds(60) - DateTime.Now).Seconds, 0, int.MaxValue);
				GUI.Label(ScreenRateUI.mRect(20, 900, 320, 118), "距离更新：" + (refreshSeconds <=0 ? "可以更新" : refreshSeconds.ToString("00")));
				// The refresh button appears only when no request is running and the cooldown is
				// over, and RefreshTotalRank checks both conditions again.
				if(!isRankLoading && refreshSeconds <= 0)
				{
					GUI.skin.button.normal.background = EmptyButton[0];
					GUI.skin.button.hover.background = EmptyButton[0];
					GUI.skin.button.active.background = EmptyButton[1];
					GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
					GUI.skin.button.alignment = TextAnchor.LowerCenter;
					if(GUI.Button(ScreenRateUI.mRect(640-311, 923, 291, 71), "更新"))
					{
						// A nickname is required before any ranking request, because every upload
						// carries it.
						if(NetworkConstant.IsNoneNickname())
						{
							UI.SetPopup("请设置在排名中所使用的昵称.\n昵称每30日可以更换一次");
						}
						else
						{
							RefreshTotalRank();
						}
					}
				}
			
				if(RankTotalList != null)
				{
					GUI.BeginGroup(ScreenRateUI.mRect(0, 192, 640, 708));
					
					float list_scroll = ranktotal_scroll;
					// Only the visible slice is drawn. With ranktotal_scroll at -500, startIndex
					// is 500 / 118 = 4, rows 4 to 10 are drawn, and row 4 sits at 4 * 118 - 500 =
					// -28, partly above the group. The clamp keeps startIndex at 0 for positive
					// offsets, and the loop bound stops at the end of the list.
					int startIndex = Mathf.Clamp((int)(-ranktotal_scroll / 118), 0, int.MaxValue);
					for(int ranking = RankTotalList.Count, i = startIndex; i < Mathf.Clamp(startIndex + 7, 0, ranking); i++)
					{
						list_scroll = i * 118 + ranktotal_scroll;
							// The player's own row is tinted yellow. The userID is compared after
							// removing the quotes that its JSON text form carries.
							if(RankTotalList[i]["userID"].ToString().Replace("\"", string.Empty) == NetworkConstant.GetUserID())
							{
								GUI.color = Color.yellow;
							}
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll, 640, 118), Menu_Node_BG[i % 2]);
							
							// Reset here so that only the row background takes the yellow tint.
							GUI.color = Color.white;
							
							GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
							GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
							GUI.skin.label.alignment = TextAnchor.MiddleLeft;
							GUI.Label(ScreenRateUI.mRectInGroup(50, list_scroll, 640, 118), (i+1).ToString() + "名" + RankTotalList[i]["nickname"].ToString().Replace("\"", string.Empty));
							
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(320, list_scroll + 50 + 6, 50, 50), UI.GetMenu1Icon(RankTotalList[i]["item1"].AsInt));
							
							// The rotated item2 icon is drawn in a different group. The list group
							// is closed, the rotated group opened, and the list group reopened at
							// the same rectangle afterwards. Every row must leave the list group
							// open, both for the next row and for the EndGroup after the loop.
							GUI.EndGroup();
							GUI.BeginGroup(ScreenRateUI.mRect(-34, 226, 640 + 68, 640));
							
							// Rotating 90 degrees about a fixed pivot turns the row's vertical
							// offset into the icon rectangle's x coordinate, which is why
							// list_scroll + 71 appears as the first argument.
							GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(354f), ScreenRateUI.GetY(320f)));
							
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(list_scroll + 71, 50, 30, 201), UI.GetMenu2Icon(RankTotalList[i]["item2"].AsInt));
							// For item2 values of 60 or more, an extra overlay is drawn on the
							// same rectangle.
							if(RankTotalList[i]["item2"].AsInt >= 60) GUI.DrawTexture(ScreenRateUI.mRectInGroup(list_scroll + 71, 50, 30, 201), UI.GetMenu2Extra(RankTotalList[i]["item2"].AsInt));
							
							// Undoes the rotation, so later draws in this frame are not rotated.
							GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(354f), ScreenRateUI.GetY(320f)));
							
							GUI.EndGroup();
							
							GUI.BeginGroup(ScreenRateUI.mRect(0, 192, 640, 708));
							
							// The score is displayed multiplied by ten, so a score of 37 shows as
							// 370层.
							string rankScore = (RankTotalList[i]["score"].AsInt * 10).ToString() + "层";
							// The font shrinks as the text gets longer. 370层 has 4 characters, and
							// 188 / 3 ≈ 62.7 clamps to 40. An 8-character string gives 188 / 6 ≈
							// 31.
							GUI.skin.label.fontSize = ScreenRateText.FontSize((int)Mathf.Clamp(188f / (rankScore.Length * 0.75f), 20f, 40f));
							GUI.skin.label.alignment = TextAnchor.MiddleRight;
							GUI.Label(ScreenRateUI.mRectInGroup(0, list_scroll + 15, 640 - 50, 80), rankScore);
							
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll + 118 - 4, 640, 4), Dotted_Line);
					}
				
					GUI.EndGroup();
				}
				else
				{
					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
					// RankTotalMessage holds the loading notice, an error text, or nothing before
					// the first refresh.
					GUI.Label(ScreenRateUI.mRect(50, 192, 640 - 100, 826), RankTotalMessage);
				}
				
				break;
			}
			case State.RankDonate:	//捐款排名
			{
				GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640, 708), Menu_Node_BG[0]);
			
				GUI.skin.button.normal.background = EmptyButton[0];
				GUI.skin.button.hover.background = EmptyButton[0];
				GUI.skin.button.active.background = EmptyButton[1];
				GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
				GUI.skin.button.alignment = TextAnchor.LowerCenter;
				// The popup flag is tested after the click, so clicks while the popup is open
				// start no new check.
				if(GUI.Button(ScreenRateUI.mRect(20, 923, 291, 71), "捐赠财产") && !isDonatePopup)
				{
					if(NetworkConstant.IsNoneNickname())
					{
						UI.SetPopup("请设置在排名中所使用的昵称.\n昵称每30日可以更换一次");
					}
					else
					{
						// Donation starts with a coroutine that checks the server's time before
						// anything else.
						StartCoroutine(RequestDonateCheck());
					}
				}
				
				// Unlike the total tab, the donate refresh button is always shown and its label
				// carries the countdown. RefreshDonateRank ignores clicks during the cooldown or
				// while a request is loading.
				int refreshSeconds = Mathf.Clamp( (RankDonateRefreshTimer.AddSeconds(60) - DateTime.Now).Seconds, 0, int.MaxValue);
				if(GUI.Button(ScreenRateUI.mRect(640-311, 923, 291, 71), refreshSeconds <=0 ? "更新" : "距离更新：" + refreshSeconds.ToString("00")))
				{
					if(NetworkConstant.IsNoneNickname())
					{
						UI.SetPopup("请设置在排名中所使用的昵称.\n昵称每30日可以更换一次");
					}
					else
					{
						RefreshDonateRank(false);
					}
				}
				
				if(RankDonateList != null)
				{
					GUI.BeginGroup(ScreenRateUI.mRect(0, 192, 640, 708));
					
					float list_scroll = rankdonate_scroll;
					// Same visible-window arithmetic as the total list, with 118-pixel rows and up
					// to seven rows per frame.
					int startIndex = Mathf.Clamp((int)(-rankdonate_scroll / 118), 0, int.MaxValue);
					for(int ranking = RankDonateList.Count, i = startIndex; i < Mathf.Clamp(startIndex + 7, 0, ranking); i++)
					{
						list_scroll = i * 118 + rankdonate_scroll;
							if(RankDonateList[i]["userID"].ToString().Replace("\"", string.Empty) == NetworkConstant.GetUserID())
							{
								GUI.color = Color.yellow;

							}
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll, 640, 118), Menu_Node_BG[i % 2]);

							GUI.color = Color.white;
							GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
							GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
							GUI.skin.label.alignment = TextAnchor.UpperLeft;
							GUI.Label(ScreenRateUI.mRectInGroup(50, list_scroll + 20, 640 - 40, 118), 
							          string.Format("{0}名  {1}", i+1, RankDonateList[i]["nickname"].ToString().Replace("\"", string.Empty),
							              RankDonateList[i]["count"].AsInt,
							              RankDonateList[i]["score"].AsInt
							          )
							);
							GUI.skin.label.alignment = TextAnchor.LowerRight;
							// A second, right-aligned label shows the donation count and score
							// reported by the server.
							GUI.Label(ScreenRateUI.mRectInGroup(0, list_scroll, 640 - 50, 118), string.Format("次数 : {0} / 分数 : {1}", RankDonateList[i]["donateCount"].AsInt, RankDonateList[i]["donateScore"].AsInt));
							
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll + 118 - 4, 640, 4), Dotted_Line);
					}

					GUI.EndGroup();
				}
				else
				{
					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
					GUI.Label(ScreenRateUI.mRect(50, 192, 640 - 100, 826), RankDonateMessage);
				}
				
				// The popup is drawn after the list, so it lies on top. It covers the whole screen
				// with a dimmed background.
				if(isDonatePopup)
				{
					GUI.color = new Color(1, 1, 1, 0.5f);
					GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), OutrunBlackBG);
					
					GUI.color = Color.white;
					GUI.DrawTexture(ScreenRateUI.mRect(44, 231, 552, 673), InvitePopup);
					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.skin.label.fontSize = ScreenRateText.FontSize(isDonating ? 22 : 30);
					GUI.Label(ScreenRateUI.mRect(50, 240, 640f - 100f, 640f - 87), DonatePopupMessage);
					
					// While the text is the waiting marker set by the coroutines, no buttons are
					// offered, so nothing can be confirmed before the server time check returns.
					if(DonatePopupMessage != "请稍候…")
					{
						GUI.skin.button.normal.background = EmptyButton[0];
						GUI.skin.button.hover.background = EmptyButton[0];
						GUI.skin.button.active.background = EmptyButton[1];
						GUI.skin.button.fontSize = ScreenRateText.FontSize(25);

						// isDonating selects the confirm/cancel pair after an allowed check.
						// Otherwise a single close button is shown.
						if(isDonating)
						{
							if(GUI.Button(ScreenRateUI.mRect(65, 813, 245, 60), "确认"))
							{
								// Confirm runs RequestDonateProcess, which checks the server's
								// time again before moving money.
								StartCoroutine(RequestDonateProcess());
							}
							
							if(GUI.Button(ScreenRateUI.mRect(330, 813, 245, 60), "取消"))
							{
								// Cancel clears all three flags and closes the popup without
								// donating.
								isDonating = false;
								isDonatePopup = false;
								isDonateFinish = false;
							}
						}
						else
						{
							if(GUI.Button(ScreenRateUI.mRect(174, 803, 291, 71), "确认"))
							{
								// After a finished donation, closing the popup forces a donate
								// ranking reload that skips the cooldown, so the new count and
								// score are uploaded.
								if(isDonateFinish)
								{
									RefreshDonateRank(true);
								}
								
								isDonatePopup = false;
							}
						}
					} 
				}

				break;
			}
			// Draws the money list with the same cooldown, row window and rotated-icon steps as
			// the total tab, but without a score label.
			case State.RankMoney:	//富豪排名
			{
				GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640, 708), Menu_Node_BG[0]);
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(25);
				
				int refreshSeconds = Mathf.Clamp( (RankMoneyRefreshTimer.AddSeconds(60) - DateTime.Now).Seconds, 0, int.MaxValue);
				GUI.Label(ScreenRateUI.mRect(20, 900, 320, 118), "距离更新：" + (refreshSeconds <=0 ? "可以更新" : refreshSeconds.ToString("00")));
				if(!isRankLoading && refreshSeconds <= 0)
				{
					GUI.skin.button.normal.background = EmptyButton[0];
					GUI.skin.button.hover.background = EmptyButton[0];
					GUI.skin.button.active.background = EmptyButton[1];
					GUI.skin.button.fontSize = ScreenRateText.FontSize(25);
					GUI.skin.button.alignment = TextAnchor.LowerCenter;
					if(GUI.Button(ScreenRateUI.mRect(640-311, 923, 291, 71), "更新"))
					{
						if(NetworkConstant.IsNoneNickname())
						{
							UI.SetPopup("请设置在排名中所使用的昵称.\n昵称每30日可以更换一次");
						}
						else
						{
							// Only the money list is refreshed here; RefreshMoneyRank keeps its
							// own timer separate from the total ranking's.
							RefreshMoneyRank();
						}
					}
				}
				
				if(RankMoneyList != null)
				{
					GUI.BeginGroup(ScreenRateUI.mRect(0, 192, 640, 708));
					
					float list_scroll = rankmoney_scroll;
					int startIndex = Mathf.Clamp((int)(-rankmoney_scroll / 118), 0, int.MaxValue);
					for(int ranking = RankMoneyList.Count, i = startIndex; i < Mathf.Clamp(startIndex + 7, 0, ranking); i++)
					{
						list_scroll = i * 118 + rankmoney_scroll;
							if(RankMoneyList[i]["userID"].ToString().Replace("\"", string.Empty) == NetworkConstant.GetUserID())
							{
								GUI.color = Color.yellow;
							}
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll, 640, 118), Menu_Node_BG[i % 2]);
							
							GUI.color = Color.white;
							
							GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
							GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
							GUI.skin.label.alignment = TextAnchor.MiddleLeft;
							GUI.Label(ScreenRateUI.mRectInGroup(50, list_scroll, 640, 118), (i+1).ToString() + "名" + RankMoneyList[i]["nickname"].ToString().Replace("\"", string.Empty));
							
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(320, list_scroll + 50 + 6, 50, 50), UI.GetMenu1Icon(RankMoneyList[i]["item1"].AsInt));
							
							GUI.EndGroup();
							GUI.BeginGroup(ScreenRateUI.mRect(-34, 226, 640 + 68, 640));
							
							GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(354f), ScreenRateUI.GetY(320f)));
							
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(list_scroll + 71, 50, 30, 201), UI.GetMenu2Icon(RankMoneyList[i]["item2"].AsInt));
							if(RankMoneyList[i]["item2"].AsInt >= 60) GUI.DrawTexture(ScreenRateUI.mRectInGroup(list_scroll + 71, 50, 30, 201), UI.GetMenu2Extra(RankMoneyList[i]["item2"].AsInt));
							
							GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(354f), ScreenRateUI.GetY(320f)));
							
							GUI.EndGroup();
							
							GUI.BeginGroup(ScreenRateUI.mRect(0, 192, 640, 708));
							
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll + 118 - 4, 640, 4), Dotted_Line);
					}
					
					GUI.EndGroup();
				}
				else
				{
					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
					GUI.Label(ScreenRateUI.mRect(50, 192, 640 - 100, 826), RankMoneyMessage);
				}
				
				break;
			}
			// The money-war tab draws one of four sub-views chosen by mWarState, then the title
			// and three view buttons that all sub-views share.
			case State.RankWar:	//대결
			{
				GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640, 767), Menu_Node_BG[0]);
				if (mWarState == RankWarState.Base)
				{
	                // History rows are joined into three newline-separated column strings, each
	                // drawn as one label, so row i of every column falls on the same text line.
	                if (RankWarHistoryList != null)
	                {
	                    GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
	                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
	                    GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
	                    GUI.Label(ScreenRateUI.mRect(20, 210, 640 - 40, 100), "最近轮次胜败情况（确定各轮次胜利后给予宝石）");
	                    string counts = "各轮次\n";
	                    string sums = "各轮次分数合计\n";
	                    string winLose = "最终结果\n";
	                    for (int i = 0; i < RankWarHistoryList.Count; i++)
	                    {
	                        counts += (string)RankWarHistoryList[i]["moneyWarCount"] + "\n";
	                        sums += (string)RankWarHistoryList[i]["sumScore"] + "\n";
	                        winLose += (string)RankWarHistoryList[i]["moneyWarResult"] + "\n";
	                    }
	                    GUI.Label(ScreenRateUI.mRect(35, 260, 160, 500), counts);
	                    GUI.Label(ScreenRateUI.mRect(195, 260, 160, 500), sums);
	                    GUI.Label(ScreenRateUI.mRect(355, 260, 250, 500), winLose);
	                }

					GUI.skin.button.normal.background = EmptyButton[0];
					GUI.skin.button.hover.background = EmptyButton[0];
					GUI.skin.button.active.background = EmptyButton[1];
					GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
					// Inside the money-war scene the player can leave or upload directly. Outside
					// it, an upload first needs the policy checkbox and an availability check.
					if (NetworkConstant.isRankWarScene())
					{
						if (GUI.Button(ScreenRateUI.mRect(170, 745, 300, 70), "离开"))
						{
							// Leaving saves game data and UI data before loading GameScene, and
							// only after the player confirms.
							UI.SetJamUsePopup(() => {
								UI.Game_Manager.SaveAllData();
								UI.SaveData();
								ResourceManager.GetSingleton().LoadSceneFromAb("GameScene");
							}, "", "要离开金钱大战回到游戏中吗？", true);
						}
						// The upload cooldown is 60 seconds from UI.builder.RankWarPostScoreTimer,
						// which a successful upload resets. For example, 45 seconds after an
						// upload timeToStart is 15 and the label counts down; at 60 seconds or
						// later it is 0.
						double timeToStart = (UI.builder.RankWarPostScoreTimer.AddSeconds(60) - DateTime.Now).TotalSeconds;
						if (timeToStart <= 0) timeToStart = 0;
						string buttonString = timeToStart == 0 ? "上传分数" : "距离上传分数" + timeToStart.ToString("00");
						// Here the click is ignored until the cooldown ends, since the label
						// already shows the remaining seconds.
						if (GUI.Button(ScreenRateUI.mRect(170, 840, 300, 70), buttonString) && timeToStart == 0)
						{
							RequestWarRankPostScore();
						}
					}
					else
					{
						double timeToStart = (UI.builder.RankWarPostScoreTimer.AddSeconds(60) - DateTime.Now).TotalSeconds;
						if (timeToStart <= 0) timeToStart = 0;
						string buttonString = timeToStart == 0 ? "上传分数" : "距离上传分数" + timeToStart.ToString("00");
						if (GUI.Button(ScreenRateUI.mRect(120, 745, 300, 70), buttonString))
						{
							// Outside the scene the checks run in order: policy accepted, then
							// cooldown over, then RequestWarRankAvailable, whose reply asks the
							// player to confirm before posting.
							if (!isCheckRankWarPolicy)
							{
								UI.SetPopup("阅读运营方案后请同意。");
							}
							else
							{
								if (timeToStart > 0)
								{
									UI.SetPopup(String.Format("距离下次上传分数剩余 {0}秒", timeToStart.ToString("0")));
								}
								else
								{
									RequestWarRankAvailable();
								}
							}
						}
						if (GUI.Button(ScreenRateUI.mRect(120, 840, 300, 70), "同意运营方案"))
						{
							isCheckRankWarPolicy = !isCheckRankWarPolicy;
						}
						// The checkbox frame is always drawn; the mark is drawn only when the
						// policy has been accepted.
						GUI.DrawTexture(ScreenRateUI.mRect(370, 850, 40, 40), UI.Option_Check_Box[0]);
						if (isCheckRankWarPolicy)
						{
							GUI.DrawTexture(ScreenRateUI.mRect(365, 845, 50, 50), UI.Option_Check_Mark);
						}
						if (GUI.Button(ScreenRateUI.mRect(430, 840, 150, 70), "运营方案"))
						{
							// The policy page opens outside the game only after the player
							// confirms the popup.
							UI.SetJamUsePopup(() => {
								Application.OpenURL("https://game.example/SuddenRich/customer/faq/1028");
							}, "", "移动至金钱大战2运营方案介绍页面", true);
						}
					}
					
				}
				else if (mWarState == RankWarState.Before)
				{
					// The Before and Score views share one drawing method. They differ only in the
					// list passed in and in the rank and count that the method picks by mWarState.
					GUI_DrawWarRankScore(RankWarScoreBeforeList);
				}
				else if (mWarState == RankWarState.Score)
				{
					GUI_DrawWarRankScore(RankWarScoreList);
				}
				else if (mWarState == RankWarState.Total)
				{
					GUI_DrawWarRankResult();
				}
				
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
				// The title combines the next round's title from history with the current scoring
				// category from RankWarScoreState.
				GUI.Label(ScreenRateUI.mRect(20, 40, 640 - 40, 100),
					RankWarNowTitle + "项目：" + GetRankWarScoreName());

				GUI.skin.button.normal.background = EmptyButton[0];
				GUI.skin.button.hover.background = EmptyButton[0];
				GUI.skin.button.active.background = EmptyButton[1];
				GUI.skin.button.fontSize = ScreenRateText.FontSize(15);
				// Each view button resets the shared scroll and asks for data. Inside its
				// 60-second cooldown, RequestWarRankGetScore sends nothing and keeps the lists
				// already loaded.
				if (GUI.Button(ScreenRateUI.mRect(16, 952, 190, 50), RankWarBeforeTitle == String.Empty ? "上一轮结果" : RankWarBeforeTitle))
				{
					rankwar_scroll = 0;
					mWarState = RankWarState.Before;
					RequestWarRankGetScore();
				}
				if (GUI.Button(ScreenRateUI.mRect(225, 952, 190, 50), RankWarNowTitle == String.Empty ? "实时分数" : RankWarNowTitle))
				{
					rankwar_scroll = 0;
					mWarState = RankWarState.Score;
					RequestWarRankGetScore();
				}
				// The results table uses its own cooldown timer, separate from the score lists.
				if (GUI.Button(ScreenRateUI.mRect(434, 952, 190, 50), "荣誉的殿堂"))
				{
					rankwar_scroll = 0;
					mWarState = RankWarState.Total;
					RequestWarRankGetResult();
				}
				break;
			}
			// The team tab shows a per-player category list, the seven-category team summary, or
			// RankWarMessage when no team data is loaded.
			case State.RankWarTeam:
				// While a popup message is set, the controls drawn from here on are disabled. The
				// popup block turns GUI.enabled back on for its own buttons.
				GUI.enabled = (RankWarPopupMessage == String.Empty);
				GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640f, 767f), Menu_Node_BG[0]);
				if (RankWarInfoList != null)
				{
					if (RankWarSubList != null)
					{
						GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
						GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
						GUI.skin.label.alignment = TextAnchor.UpperCenter;
						GUI.Label(ScreenRateUI.mRect(0, 202, 640, 150), RankWarSubListTitle);

						if (RankWarTotalInfo["myRank"] != null)
						{
							GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
							GUI.skin.label.alignment = TextAnchor.UpperLeft;
							GUI.Label(ScreenRateUI.mRect(20, 202, 640, 150), "我的名次：" + RankWarSubMyRank);
						}
						
						GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
						GUI.skin.label.alignment = TextAnchor.LowerCenter;
						GUI.Label(ScreenRateUI.mRect(0, 192, 640, 110), RankWarSubListExplain);

						GUI.DrawTexture(ScreenRateUI.mRect(0, 290, 640, 4), Dotted_Line);
						GUI.BeginGroup(ScreenRateUI.mRect(0, 294, 640, 665));
						float list_scroll = rankwarTeam_scroll;
						// Rows are 133 pixels high. Up to eight are drawn per frame, starting from
						// the first row not yet scrolled fully past.
						int startIndex = Mathf.Clamp((int)(-rankwarTeam_scroll / 133), 0, int.MaxValue);
						for (int ranking = RankWarSubList.Count, i = startIndex; i < Mathf.Clamp(startIndex + 8, 0, ranking); i++)
						{
							list_scroll = i * 133 + rankwarTeam_scroll;
							// Each rank row draws the team1 entry on the left and the team2 entry
							// on the right, then centers the rank number across both.
							GUI_RankWarSubList(i, list_scroll, true);
							GUI_RankWarSubList(i, list_scroll, false);
							GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
							GUI.skin.label.alignment = TextAnchor.MiddleCenter;
							GUI.Label(ScreenRateUI.mRectInGroup(0, list_scroll, 640, 150), (i + 1).ToString() + "名");
						}
						GUI.EndGroup();

						GUI.skin.button.normal.background = EmptyButton[0];
						GUI.skin.button.hover.background = EmptyButton[0];
						GUI.skin.button.active.background = EmptyButton[1];
						GUI.skin.button.fontSize = ScreenRateText.FontSize(15);
						// Back clears the sub list, and the summary returns on the next frame.
						if (GUI.Button(ScreenRateUI.mRect(510, 202, 100, 50), "向后"))
						{
							RankWarSubList = null;
						}
					}
					else
					{
						// The reward schedule banner is shown only while today's data is
						// displayed.
						if (!isRankWarShowBefore())
						{
							GUI.skin.label.normal.textColor = Color.white;
							GUI.skin.label.alignment = TextAnchor.UpperCenter;
							GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
							GUI.Label(ScreenRateUI.mRect(0, 20, 640, 100), "周一~周四 结果宝石 周五 18点 / 周末 结果宝石 周一 18点");
						}

						GUI.BeginGroup(ScreenRateUI.mRect(0, 192, 640, 767));
						float list_scroll = 0;
						double team1value = 0, team2value = 0, sumvalue = 0;
						string team1string = string.Empty, team2string = string.Empty;
						float team1per = 0, team2per = 0;
						int team1rank = 0, team2rank = 0;
						// Seven fixed category rows at 95-pixel spacing sit below a 102-pixel
						// header that holds the team names.
						for (int ranking = 7, rank = 0; rank < ranking; rank++)
						{
							list_scroll = rank * 95 + 102;
							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll, 640, 95), Menu_Node_BG[(rank+1) % 2]);
							
							switch (rank)
							{
								// Each case picks the row color and the two teams' totals for one
								// category from RankWarInfoList. This order must match the label
								// switch and the sub-list switch further down, or a button would
								// open another category's list.
								case 0:
									GUI.color = new Color(0, 0.5f, 1f, 0.75f);
									team1value = RankWarInfoList["team1"]["getMoney"].AsDouble; team2value = RankWarInfoList["team2"]["getMoney"].AsDouble;
									team1string = team1value.ToString("0"); team2string = team2value.ToString("0");
									break;
								case 1:
									GUI.color = new Color(1f, 0.5f, 1f, 0.75f);
									team1value = RankWarInfoList["team1"]["donateMoney"].AsDouble; team2value = RankWarInfoList["team2"]["donateMoney"].AsDouble;
									team1string = team1value.ToString("0"); team2string = team2value.ToString("0");
									break;
								case 2:
									GUI.color = new Color(1f, 0.5f, 0, 0.75f);
									team1value = RankWarInfoList["team1"]["touchCount"].AsDouble; team2value = RankWarInfoList["team2"]["touchCount"].AsDouble;
									team1string = team1value.ToString("0"); team2string = team2value.ToString("0");
									break;
								case 3:
									GUI.color = new Color(0, 0.75f, 0, 0.75f);
									team1value = RankWarInfoList["team1"]["feverCount"].AsDouble; team2value = RankWarInfoList["team2"]["feverCount"].AsDouble;
									team1string = team1value.ToString("0"); team2string = team2value.ToString("0");
									break;
								case 4:
									GUI.color = new Color(0, 1f, 0.5f, 0.75f);
									team1value = RankWarInfoList["team1"]["buildCount"].AsDouble; team2value = RankWarInfoList["team2"]["buildCount"].AsDouble;
									team1string = team1value.ToString("0"); team2string = team2value.ToString("0");
									break;
								case 5:
									GUI.color = new Color(0.75f, 0, 0, 0.75f);
									team1value = RankWarInfoList["team1"]["playTime"].AsDouble; team2value = RankWarInfoList["team2"]["playTime"].AsDouble;
									team1string = team1value.ToString("0"); team2string = team2value.ToString("0");
									break;
								case 6:
									GUI.color = new Color(1f, 1f, 0.5f, 0.75f);
									team1value = RankWarInfoList["team1"]["rulletCount"].AsDouble; team2value = RankWarInfoList["team2"]["rulletCount"].AsDouble;
									team1string = team1value.ToString("0"); team2string = team2value.ToString("0");
									break;
							}

							// The previous-round view draws every bar in yellow instead of the
							// category color.
							if (isRankWarShowBefore())
							{
								GUI.color = Color.yellow;
							}
							
							sumvalue = team1value + team2value;
							// Each bar's fraction is its share of the row total. For team1 300 and
							// team2 100 the fractions are 0.75 and 0.25. The team1 bar is then 205
							// * 0.75 = 153.75 pixels wide and ends at x 250, growing leftward; the
							// team2 bar starts at x 390 and is 51.25 wide.
							team1per = (float)(team1value / sumvalue); team2per = (float)(team2value / sumvalue);
							if (team1value > team2value)
							{
								team1rank++;
							}
							else if (team1value < team2value)
							{
								team2rank++;
							}
							// With scoreOpen 0, the bars and full numbers are shown, and the
							// larger side is drawn bigger and in black. Any other value masks the
							// numbers.
							if (RankWarTotalInfo["scoreOpen"].AsInt == 0)
							{
								// A side with a zero value draws no bar. When both are zero,
								// neither bar is drawn, so the fractions from dividing by a zero
								// sum are never used.
								if (team1value != 0)
								{
									GUI.DrawTexture(ScreenRateUI.mRectInGroup(250 - 205 * team1per, list_scroll + 25, 205 * team1per, 45), WhiteBox);
								}
								if (team2value != 0)
								{
									GUI.DrawTexture(ScreenRateUI.mRectInGroup(390, list_scroll + 25, 205 * team2per, 45), WhiteBox);
								}
								
								GUI.color = Color.white;
								GUI.skin.label.normal.textColor = team1value > team2value ? Color.black : Color.gray;
								GUI.skin.label.fontSize = ScreenRateText.FontSize(team1value > team2value ? 30 : 22);
								GUI.skin.label.alignment = TextAnchor.MiddleLeft;
								GUI.Label(ScreenRateUI.mRectInGroup(30, list_scroll, 610f, 110f), team1string);
								GUI.skin.label.normal.textColor = team1value < team2value ? Color.black : Color.gray;
								GUI.skin.label.fontSize = ScreenRateText.FontSize(team1value < team2value ? 30 : 22);
								GUI.skin.label.alignment = TextAnchor.MiddleRight;
								GUI.Label(ScreenRateUI.mRectInGroup(0, list_scroll, 610f, 110f), team2string);
							}
							else
							{
								GUI.color = Color.white;
								int length = team1string.Length;
								// Masking keeps the first digit and replaces every later character
								// with an asterisk, so 12345 becomes 1****.
								for (int j = 0; j < length; j++)
								{
									if (j == 0) team1string = team1string[0] + "";
									else team1string += "*";
								}
								length = team2string.Length;
								for (int j = 0; j < length; j++)
								{
									if (j == 0) team2string = team2string[0] + "";
									else team2string += "*";
								}
								GUI.skin.label.normal.textColor = Color.black;
								GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
								GUI.skin.label.alignment = TextAnchor.MiddleLeft;
								GUI.Label(ScreenRateUI.mRectInGroup(30, list_scroll, 610f, 110f), team1string);
								GUI.skin.label.normal.textColor = Color.black;
								GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
								GUI.skin.label.alignment = TextAnchor.MiddleRight;
								GUI.Label(ScreenRateUI.mRectInGroup(0, list_scroll, 610f, 110f), team2string);
							}
							
							GUI.skin.button.normal.background = EmptyButton[0];
							GUI.skin.button.hover.background = EmptyButton[0];
							GUI.skin.button.active.background = EmptyButton[1];
							GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
							GUI.skin.button.alignment = TextAnchor.MiddleCenter;
							String menuString = String.Empty;
							switch (rank)
							{
								case 0: menuString = "收益"; break;
								case 1: menuString = "钱/秒增加"; break;
								case 2: menuString = "魔法棒增加"; break;
								case 3: menuString = "翅膀宝石消耗"; break;
								case 4: menuString = "扩建"; break;
								case 5: menuString = "宝石消耗"; break;
								case 6: menuString = "小游戏消耗"; break;
							}
							// The category button opens the per-player list for that row. The keys
							// it reads from RankWarTotalInfo follow the same order as the summary
							// rows.
							if (GUI.Button(ScreenRateUI.mRectInGroup(245, list_scroll + 15, 150, 65), menuString))
							{
								switch (rank)
								{
								case 0: RankWarSubListTitle = "收益"; RankWarSubListUnit = string.Empty; RankWarSubList = RankWarTotalInfo["warRankGetmoneyList"].AsArray;
									break;
								case 1: RankWarSubListTitle = "钱/秒增加"; RankWarSubListUnit = string.Empty; RankWarSubList = RankWarTotalInfo["warRankDonatemoneyList"].AsArray;
									break;
								case 2: RankWarSubListTitle = "魔法棒增加"; RankWarSubListUnit = string.Empty; RankWarSubList = RankWarTotalInfo["warRankTouchcountList"].AsArray;
									break;
								case 3: RankWarSubListTitle = "翅膀宝石消耗"; RankWarSubListUnit = string.Empty; RankWarSubList = RankWarTotalInfo["warRankFevercountList"].AsArray;
									break;
								case 4: RankWarSubListTitle = "扩建"; RankWarSubListUnit = string.Empty; RankWarSubList = RankWarTotalInfo["warRankBuildList"].AsArray;
									break;
								case 5: RankWarSubListTitle = "宝石消耗"; RankWarSubListUnit = string.Empty; RankWarSubList = RankWarTotalInfo["warRankPlaytimeList"].AsArray;
									break;
								case 6: RankWarSubListTitle = "小游戏使用券消耗"; RankWarSubListUnit = string.Empty; RankWarSubList = RankWarTotalInfo["warRankRulletList"].AsArray;
									break;
								}
							}

							GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll + 118 - 4, 640, 4), Dotted_Line);
						}

						GUI.skin.label.normal.textColor = Color.black;
						
						// Team names get a suffix from comparing the reply's teamNo with the team
						// constants. The player's team is also drawn in blue.
						string team1Name = (string)RankWarTotalInfo["team1Name"] + (RankWarTotalInfo["teamNo"].AsInt == NetworkConstant.TEAM_1 ? "（我队！）" : "（敌队！）");
						string team2Name = (string)RankWarTotalInfo["team2Name"] + (RankWarTotalInfo["teamNo"].AsInt == NetworkConstant.TEAM_2 ? "（我队！）" : "（敌队！）");
						
						GUI.skin.label.normal.textColor = RankWarTotalInfo["teamNo"].AsInt == NetworkConstant.TEAM_1 ? Color.blue : Color.gray;
						GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
						GUI.skin.label.alignment = TextAnchor.LowerLeft;
						GUI.Label(ScreenRateUI.mRectInGroup(30, 0, 640 - 40, 112), team1Name);
						GUI.skin.label.normal.textColor = RankWarTotalInfo["teamNo"].AsInt == NetworkConstant.TEAM_2 ? Color.blue : Color.gray;
						GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
						GUI.skin.label.alignment = TextAnchor.LowerRight;
						GUI.Label(ScreenRateUI.mRectInGroup(0, 0, 640 - 30, 112), team2Name);
						
						GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
						GUI.skin.label.alignment = TextAnchor.UpperCenter;
						// The header shows the team criterion and the player's ID for today's
						// data, or a previous-round marker instead.
						GUI.Label(ScreenRateUI.mRectInGroup(0, 5, 640, 30), isRankWarShowBefore() ? "前次" : string.Format("小组标准：{0} (我的 ID : {1})", RankWarTotalInfo["teamDesc"], NetworkConstant.GetUserID()));
						GUI.EndGroup();
					}
				}
				else
				{
					GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640, 767), Menu_Node_BG[0]);
					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.alignment = TextAnchor.MiddleCenter;
					GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
					GUI.Label(ScreenRateUI.mRect(20, 192, 640 - 40, 767), RankWarMessage);
				}

				GUI.skin.button.normal.background = EmptyButton[0];
				GUI.skin.button.hover.background = EmptyButton[0];
				GUI.skin.button.active.background = EmptyButton[1];
				GUI.skin.button.fontSize = ScreenRateText.FontSize(15);

				// The team refresh cooldown is 60 seconds for VIP users and 90 for others. It
				// counts from the last successful team reply within the same round.
				double timeToStart2 = (RankWarTeamRefreshTimer.AddSeconds(GetRankWarRefreshDelay()) - DateTime.Now).TotalSeconds;
				if (timeToStart2 <= 0) timeToStart2 = 0;
				string buttonString2 = timeToStart2 == 0 ? "上传/更新" : "距离更新：" + timeToStart2.ToString("00");
				// This button both uploads today's counters and reloads the team data. Inside the
				// cooldown it only switches the view back to today's stored reply.
				if (GUI.Button(ScreenRateUI.mRect(434, 952, 190, 50), buttonString2))
				{
					if(NetworkConstant.IsNoneNickname())
					{
						UI.SetPopup("请设置在排名中所使用的昵称.\n昵称每30日可以更换一次");
					}
					else
					{
						RefreshWarRankTeam();
					}
				}

				string todayString = "上一轮结果";
				// The left button toggles between today and the previous round. Its label names
				// the view it will switch to, so it shows the current-status text while the
				// previous round is displayed.
				if (RankWarTodayInfo != null && RankWarBeforeInfo != null && RankWarTotalInfo == RankWarBeforeInfo)
					todayString = "目前战况"; 
				
				if (GUI.Button(ScreenRateUI.mRect(16, 952, 190, 50), todayString))
				{
					RequestBeforeWarRankTeam();
				}

				if (GUI.Button(ScreenRateUI.mRect(225, 952, 190, 50), "我的上传分数"))
				{
					// The score popup lists today's local counters as RankWarInfoManager formats
					// them, without contacting the server.
					isShowMyScore = true;
					RankWarPopupMessage = String.Format("我的分数\n\n" +
						"今日财产 : {0}\n" +
						"今日钱数/秒 增加率 : {1}\n" +
						"今日扩建 : {2}\n" +
						"今日 魔法棒增加: {3}\n" +
						"今日小游戏消耗 : {4}\n" +
						"今日翅膀宝石消耗: {5}\n" +
						"今日宝石消耗 : {6}",
						RankWarInfoManager.Today_GetMoney.ToMoneyWon(),
						RankWarInfoManager.GetTodayMPSScore(),
						RankWarInfoManager.Today_BuildCount,
						RankWarInfoManager.GetTodayMPGScore(),
						RankWarInfoManager.Today_UseMinigame,
						RankWarInfoManager.Today_UseRP,
						RankWarInfoManager.Today_UseJam);
				}

				// The popup is drawn last, with controls re-enabled, so only its own buttons
				// respond.
				if (RankWarPopupMessage != string.Empty)
				{
					GUI.enabled = true;
					
					GUI.color = new Color(1, 1, 1, 0.5f);
					GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), OutrunBlackBG);
					
					GUI.color = Color.white;
					GUI.DrawTexture(ScreenRateUI.mRect(44, 231, 552, 673), InvitePopup);
					
					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.alignment = isShowMyScore ? TextAnchor.UpperCenter : TextAnchor.MiddleCenter;
					GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
					GUI.Label(ScreenRateUI.mRect(50, 270, 540f, 553), RankWarPopupMessage);
					
					if(isShowMyScore)
					{
						GUI.skin.button.normal.background = EmptyButton[0];
						GUI.skin.button.hover.background = EmptyButton[0];
						GUI.skin.button.active.background = EmptyButton[1];
						GUI.skin.button.fontSize = ScreenRateText.FontSize(25);

						// The upload button in the score popup shares the team cooldown, and its
						// label shows the remaining seconds.
						if (GUI.Button(ScreenRateUI.mRect(174, 723, 291, 71), timeToStart2 <= 0 ? "我的上传分数" : "距上传：" + timeToStart2.ToString("00")))
						{
							if(NetworkConstant.IsNoneNickname())
							{
								UI.SetPopup("请设置在排名中所使用的昵称.\n昵称每30日可以更换一次");
							}
							else
							{
								RefreshWarRankTeam();
							}
						}
						
						GUI.skin.label.normal.textColor = Color.red;
						GUI.skin.label.alignment = TextAnchor.UpperCenter;
						GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
						GUI.Label(ScreenRateUI.mRect(50, 623, 640 - 100, 300), "每天要手动上传金钱大战的分数\n *午夜的标准为服务器的时间。");
					}

					// The close button stays hidden while the waiting marker text is shown.
					if(RankWarPopupMessage != "请稍候…")
					{
						GUI.skin.button.normal.background = EmptyButton[0];
						GUI.skin.button.hover.background = EmptyButton[0];
						GUI.skin.button.active.background = EmptyButton[1];
						GUI.skin.button.fontSize = ScreenRateText.FontSize(25);

						if (GUI.Button(ScreenRateUI.mRect(174, 803, 291, 71), "关闭"))
						{
							RankWarPopupMessage = string.Empty;
							isShowMyScore = false;
						}
					}
				}
				break;
			}
		}

		// After any tab, the shared label style is reset so that later OnGUI code starts from
		// known settings.
		GUI.skin.label.fontSize = ScreenRateText.FontSize(15);
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.skin.label.normal.textColor = Color.black;
		
		return;
	}

	/// <summary>
	/// Draws a money-war score list for the Before or Score view. The list may be null, which
	/// leaves only the header; empty, which shows a no-scores message; or filled, in which case up
	/// to six 133-pixel rows are drawn at the rankwar_scroll offset that Update limits with the
	/// same row height.
	/// </summary>
	void GUI_DrawWarRankScore(JSONArray _scorelist)
	{
		GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640f, 767f), Menu_Node_BG[0]);
		GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
		GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.Label(ScreenRateUI.mRect(0, 202, 640, 150), mWarState == RankWarState.Before ? "上一轮结果" : "金钱大战2 现状");

		// mWarState picks which rank and participant count to show. A value of -1 prints the
		// outside-ranking text or hides the count.
		int myrank = mWarState == RankWarState.Score ? RankWarMyRank : RankWarBeforeMyRank;
		GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.Label(ScreenRateUI.mRect(20, 202, 640, 150), "我的名次：" + (myrank == -1 ? "排名外" : myrank.ToString()));
		int total = mWarState == RankWarState.Score ? RankWarTotalScore : RankWarBeforeScore;
		if (total != -1)
		{
			GUI.Label(ScreenRateUI.mRect(20, 232, 640, 150), "参加人数：" + total);
		}

		GUI.skin.button.normal.background = EmptyButton[0];
		GUI.skin.button.hover.background = EmptyButton[0];
		GUI.skin.button.active.background = EmptyButton[1];
		GUI.skin.button.fontSize = ScreenRateText.FontSize(15);
		// Counts down the VIP-dependent delay since the last successful list reply, and floors the
		// result at 0.
		double timeToStart = (RankWarRefreshTimer.AddSeconds(GetRankWarRefreshDelay()) - DateTime.Now).TotalSeconds;
		if (timeToStart <= 0) timeToStart = 0;
		if (GUI.Button(ScreenRateUI.mRect(510, 202, 100, 50), timeToStart == 0 ? "更新" : "距离更新：" + timeToStart.ToString("00")))
		{
			RequestWarRankGetScore();
		}

		if (_scorelist != null)
		{
			if (_scorelist.Count == 0)
			{
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
				GUI.Label(ScreenRateUI.mRect(20, 192, 640 - 40, 767), "无上传的分数");
			}
			else
			{
				GUI.BeginGroup(ScreenRateUI.mRect(0, 294, 640, 665));
				float list_scroll = ranktotal_scroll;
				// For example, rankwar_scroll at -400 gives startIndex 3, rows 3 to 8 are drawn,
				// and row 3 sits at 3 * 133 - 400 = -1.
				int startIndex = Mathf.Clamp((int)(-rankwar_scroll / 133), 0, int.MaxValue);
				for (int ranking = _scorelist.Count, i = startIndex; i < Mathf.Clamp(startIndex + 6, 0, ranking); i++)
				{
					list_scroll = i * 133 + rankwar_scroll;
					if (_scorelist[i]["userID"].ToString().Replace("\"", string.Empty) == NetworkConstant.GetUserID())
					{
						GUI.color = Color.yellow;
						
					}
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll, 640, 133), Menu_Node_BG[i % 2]);
					GUI.color = Color.white;

					// Players with a VIP level get a large, faint VIP label behind their row,
					// drawn in the color Update computes.
					if(_scorelist[i]["vipLevel"].AsInt > 0)
					{
						GUI.color = VIP_Name_Color;
						GUI.skin.label.normal.textColor = Color.white;
						GUI.skin.label.fontSize = ScreenRateText.FontSize(150);
						GUI.skin.label.alignment = TextAnchor.UpperLeft;
						GUI.Label(ScreenRateUI.mRectInGroup(15, list_scroll-10, 640, 143), "VIP"+(string)_scorelist[i]["vipLevel"]);						
						GUI.color = Color.white;
					}

					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
					GUI.skin.label.alignment = TextAnchor.MiddleLeft;
					GUI.Label(ScreenRateUI.mRectInGroup(50, list_scroll, 640, 118), (i + 1).ToString() + "名" + _scorelist[i]["nickname"].ToString().Replace("\"", string.Empty));
					
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(320 - 50, list_scroll + 56, 70, 70), UI.GetMenu1Icon(_scorelist[i]["item1"].AsInt));
					
					// As in the total list, the list group is closed for the rotated item2 icon
					// and reopened afterwards, so it is open again for the next row and for the
					// final EndGroup.
					GUI.EndGroup();
					GUI.BeginGroup(ScreenRateUI.mRect(-12.5f, 306.5f, 640 + 25, 640));
					
					GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(354f), ScreenRateUI.GetY(320f)));
					
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(list_scroll + 86, 50, 40, 268), UI.GetMenu2Icon(_scorelist[i]["item2"].AsInt));
					if (_scorelist[i]["item2"].AsInt >= 60) GUI.DrawTexture(ScreenRateUI.mRectInGroup(list_scroll + 86, 50, 40, 268), UI.GetMenu2Extra(_scorelist[i]["item2"].AsInt));
					
					GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(354f), ScreenRateUI.GetY(320f)));
					
					GUI.EndGroup();
					
					GUI.BeginGroup(ScreenRateUI.mRect(0, 294, 640, 665));
					
					// The raw score is shown with a 分 suffix, and its font is sized by length and
					// clamped to 20..35.
					String rankScore = _scorelist[i]["score"].AsInt + "分";
					GUI.skin.label.fontSize = ScreenRateText.FontSize((int)Mathf.Clamp(188f / (rankScore.Length * 0.75f), 20f, 35f));
					GUI.skin.label.alignment = TextAnchor.MiddleRight;
					GUI.Label(ScreenRateUI.mRectInGroup(0, list_scroll + 15, 640 - 50, 80), rankScore);
					
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll + 133 - 4, 640, 4), Dotted_Line);
				}
				GUI.EndGroup();
			}
		}
	}

	/// <summary>
	/// Draws the results table: a column header, then up to twelve 60-pixel rows from
	/// RankWarResultList at the shared rankwar_scroll offset. The rank, score and grade columns
	/// print the strings the server sent.
	/// </summary>
	void GUI_DrawWarRankResult()
	{
		GUI.DrawTexture(ScreenRateUI.mRect(0, 192, 640f, 767f), Menu_Node_BG[0]);
		GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
		GUI.skin.label.fontSize = ScreenRateText.FontSize(35);
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.Label(ScreenRateUI.mRect(0, 202, 640, 150), "荣誉的殿堂");

		GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		// RankWarResultMyScore stays -1 until a results reply arrives, and the line is hidden
		// until then.
		if (RankWarResultMyScore != -1)
		{
			GUI.Label(ScreenRateUI.mRect(20, 202, 640, 150), "我的分数：" + RankWarResultMyScore);
		}
        
		GUI.skin.button.normal.background = EmptyButton[0];
		GUI.skin.button.hover.background = EmptyButton[0];
		GUI.skin.button.active.background = EmptyButton[1];
		GUI.skin.button.fontSize = ScreenRateText.FontSize(15);
		double timeToStart = (RankWarResultRefreshTimer.AddSeconds(GetRankWarRefreshDelay()) - DateTime.Now).TotalSeconds;
		if (timeToStart <= 0) timeToStart = 0;
		if (GUI.Button(ScreenRateUI.mRect(510, 202, 100, 50), timeToStart == 0 ? "更新" : "距离更新：" + timeToStart.ToString("00")))
		{
			RequestWarRankGetResult();
		}

		GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.Label(ScreenRateUI.mRect(0, 264, 85, 30), "名次");
		GUI.Label(ScreenRateUI.mRect(85, 264, 130, 30), "昵称");
		GUI.Label(ScreenRateUI.mRect(215, 264, 85, 30), "分数");
		GUI.Label(ScreenRateUI.mRect(300, 264, 85, 30), "第1名");
		GUI.Label(ScreenRateUI.mRect(385, 264, 85, 30), "第2名");
		GUI.Label(ScreenRateUI.mRect(470, 264, 85, 30), "第3名");
		GUI.Label(ScreenRateUI.mRect(555, 264, 85, 30), "TOP10");

		if (RankWarResultList != null)
		{
			if (RankWarResultList.Count == 0)
			{
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
				GUI.Label(ScreenRateUI.mRect(20, 192, 640 - 40, 767), "站在荣誉的殿堂最高位置人是谁！");
			}
			else
			{
				GUI.BeginGroup(ScreenRateUI.mRect(0, 294, 640, 665));
				float list_scroll = ranktotal_scroll;
				// Same windowing with 60-pixel rows. rankwar_scroll at -130 gives startIndex 2,
				// with row 2 at 2 * 60 - 130 = -10.
				int startIndex = Mathf.Clamp((int)(-rankwar_scroll / 60f), 0, int.MaxValue);
				for (int ranking = RankWarResultList.Count, i = startIndex; i < Mathf.Clamp(startIndex + 12, 0, ranking); i++)
				{
					list_scroll = i * 60 + rankwar_scroll;
					if (RankWarResultList[i]["userID"].ToString().Replace("\"", string.Empty) == NetworkConstant.GetUserID())
					{
						GUI.color = Color.yellow;
					}
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll, 640, 60), Menu_Node_BG[i % 2]);
					GUI.color = Color.white;

					if(RankWarResultList[i]["vipLevel"].AsInt > 0)
					{
						GUI.color = VIP_Name_Color;
						GUI.skin.label.normal.textColor = Color.white;
						GUI.skin.label.fontSize = ScreenRateText.FontSize(80);
						GUI.skin.label.alignment = TextAnchor.UpperLeft;
						GUI.Label(ScreenRateUI.mRectInGroup(15, list_scroll-10, 640, 70), "VIP"+(string)RankWarResultList[i]["vipLevel"]);						
						GUI.color = Color.white;
					}

					GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
					GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
					GUI.skin.label.alignment = TextAnchor.UpperCenter;
					GUI.Label(ScreenRateUI.mRectInGroup(0, list_scroll + 15, 85, 30), "" + (string)RankWarResultList[i]["rank"]);
					GUI.Label(ScreenRateUI.mRectInGroup(85, list_scroll + 15, 130, 30), RankWarResultList[i]["nickname"].ToString().Replace("\"", string.Empty));
					GUI.Label(ScreenRateUI.mRectInGroup(215, list_scroll + 15, 85, 30), "" + (string)RankWarResultList[i]["score"]);
					GUI.Label(ScreenRateUI.mRectInGroup(300, list_scroll + 15, 85, 30), "" + (string)RankWarResultList[i]["grade1"]);
					GUI.Label(ScreenRateUI.mRectInGroup(385, list_scroll + 15, 85, 30), "" + (string)RankWarResultList[i]["grade2"]);
					GUI.Label(ScreenRateUI.mRectInGroup(470, list_scroll + 15, 85, 30), "" + (string)RankWarResultList[i]["grade3"]);
					GUI.Label(ScreenRateUI.mRectInGroup(555, list_scroll + 15, 85, 30), "" + (string)RankWarResultList[i]["grade10"]);
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, list_scroll + 60 - 4, 640, 4), Dotted_Line);
				}

				GUI.EndGroup();
			}
		}
	}

	/// <summary>
	/// Draws one side of a row in the per-category team list. _isteam1 picks the left half and the
	/// team1 entry; otherwise it picks the right half and team2. It must be called while the list
	/// group at (0, 294, 640, 665) is open, because it closes that group for the rotated icon and
	/// reopens the same rectangle before returning. If the row has no entry for that team, it
	/// returns before drawing and leaves the group as it was.
	/// </summary>
	void GUI_RankWarSubList(int _index, float _top, bool _isteam1)
	{
		// Each background half is 320 pixels wide. The text uses a 560-wide label shifted left by
		// 140, which centers it at x 140 for team1 and x 500 for team2.
		float team1x = 0, rightx = 640 - 320;
		float textx = _isteam1 ? team1x : 360;
		String teamName = _isteam1 ? "team1" : "team2";
		
		if (RankWarSubList[_index][teamName] == null)
		{
			return;
		}
		
		if (RankWarSubList[_index][teamName]["userID"].ToString().Replace("\"", string.Empty) == NetworkConstant.GetUserID())
		{
			GUI.color = Color.yellow;
		}
		GUI.DrawTexture(ScreenRateUI.mRectInGroup(_isteam1 ? team1x : rightx, _top, rightx, 133), Menu_Node_BG[_index % 2]);
		GUI.color = Color.white;
		
		String valueString = String.Empty;
		if (RankWarSubListUnit == "秒")
		{
			if (RankWarTotalInfo["scoreOpen"].AsInt == 1)
			{
				String orgstring = TimeSpan.FromSeconds(RankWarSubList[_index][teamName]["score"].AsDouble).ToString();
				for (int i = 0; i < orgstring.Length; i++)
				{
					if (i == 0 || orgstring[i] < '0' || orgstring[i] > '9')
					{
						valueString += orgstring[i];
					}
					else
					{
						valueString += 'X';
					}
				}
			}
			else
			{
				valueString = TimeSpan.FromSeconds(RankWarSubList[_index][teamName]["score"].AsDouble).ToString();
			}
		}
		else
		{
			// For ordinary values with scoreOpen 1, the number is masked to its first digit plus
			// asterisks, so 4821 becomes 4***. The unit text is appended after masking.
			valueString = RankWarSubList[_index][teamName]["score"].AsDouble.ToString();
			if (RankWarTotalInfo["scoreOpen"].AsInt == 1)
			{
				int length = valueString.Length;
				for (int j = 0; j < length; j++)
				{
					if (j == 0) valueString = valueString[0] + "";
					else valueString += "*";
				}
			}
			valueString += RankWarSubListUnit;
		}
		
		GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
		GUI.skin.label.fontSize = ScreenRateText.FontSize(20);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(ScreenRateUI.mRectInGroup(textx - 140, _top + 5, 560, 95), RankWarSubList[_index][teamName]["nickname"].ToString().Replace("\"", string.Empty) + "\n" + valueString);
		GUI.DrawTexture(ScreenRateUI.mRectInGroup(textx + 30, _top + 73, 40, 40), UI.GetMenu1Icon(RankWarSubList[_index][teamName]["item1"].AsInt));
		GUI.EndGroup();
		GUI.BeginGroup(ScreenRateUI.mRect(-12.5f, 306.5f, 640 + 25, 640));
		
		GUIUtility.RotateAroundPivot(90, new Vector2(ScreenRateUI.GetX(332.5f), ScreenRateUI.GetY(320f)));
		// In the rotated space, _top + 83 follows the row, and 390 - textx moves the icon between
		// the halves: 390 for team1 and 30 for team2.
		GUI.DrawTexture(ScreenRateUI.mRectInGroup(_top + 83, 390 - textx, 25, 167), UI.GetMenu2Icon(RankWarSubList[_index][teamName]["item2"].AsInt));
		if (RankWarSubList[_index][teamName]["item2"].AsInt >= 60) GUI.DrawTexture(ScreenRateUI.mRectInGroup(_top + 83, 390 - textx, 25, 167), UI.GetMenu2Extra(RankWarSubList[_index][teamName]["item2"].AsInt));
		GUIUtility.RotateAroundPivot(-90, new Vector2(ScreenRateUI.GetX(332.5f), ScreenRateUI.GetY(320f)));
		
		GUI.EndGroup();
		
		GUI.BeginGroup(ScreenRateUI.mRect(0, 294, 640, 665));
		GUI.DrawTexture(ScreenRateUI.mRectInGroup(0, _top + 133 - 4, 640, 4), Dotted_Line);
	}

	/// <summary>
	/// Uploads the player's ranking entry and asks for the total ranking, at most once per 60
	/// seconds after the last reply. The list is cleared first, so OnGUI shows the loading text
	/// until onRequestRankSucess or onRequestRankFail runs.
	/// </summary>
	void RefreshTotalRank()
	{
		if(isRankLoading) return;
		if(RankRefreshTimer == DateTime.MinValue || DateTime.Compare(DateTime.Now, RankRefreshTimer.AddSeconds(60)) >= 0)
		{
			RankTotalList = null;
			RankTotalMessage = "正在获取信息。\n请稍候。";
			isRankLoading = true;
			
			JSONClass jsonParam = new JSONClass();
			jsonParam["requestProtocol"] = "protocolScoreRankR";
			jsonParam["userID"] = NetworkConstant.GetUserID();
			jsonParam["nickname"] = NetworkConstant.GetUserNickname();
			jsonParam["pictureURL"] = "TEST_URL";
			// The uploaded score is BuildLayer.Floor, and the list shows every score multiplied by
			// ten.
			jsonParam["score"].AsInt = BuildLayer.Floor;
			jsonParam["item1"].AsInt = moneymanager.GetMaxItem1();
			jsonParam["item2"].AsInt = moneymanager.GetMaxItem2();
			// The JSON body is encrypted and sent as UTF-8 bytes to the AES endpoint.
			string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());
			
			// The handlers are attached before the request is sent, so the reply always finds
			// them. Each handler removes both again.
			NetworkHandler.self.ResultDelegate += this.onRequestRankSucess;
			NetworkHandler.self.ErrorDelegate += this.onRequestRankFail;
			NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
		}
	}

	/// <summary>
	/// Same flow for the donation ranking. _isPush skips the 60-second cooldown and is passed after
	/// a finished donation so the new totals are uploaded at once. A request already in flight
	/// still blocks it.
	/// </summary>
	void RefreshDonateRank(bool _isPush)
	{
		if(isRankLoading) return;
		if(_isPush || RankDonateRefreshTimer == DateTime.MinValue || DateTime.Compare(DateTime.Now, RankDonateRefreshTimer.AddSeconds(60)) >= 0)
		{
			RankDonateList = null;
			RankDonateMessage = "正在获取信息。\n请稍候。";
			isRankLoading = true;
			
			JSONClass jsonParam = new JSONClass();
			jsonParam["requestProtocol"] = "protocolDonateRankR";
			jsonParam["userID"] = NetworkConstant.GetUserID();
			jsonParam["nickname"] = NetworkConstant.GetUserNickname();
			jsonParam["pictureURL"] = "TEST_URL";
			jsonParam["count"].AsInt = moneymanager.DonateCount;
			// The donation score sent is the donation count multiplied by DonateMoney.length, the
			// same product the donation popups display.
			jsonParam["score"].AsInt = moneymanager.DonateCount * moneymanager.DonateMoney.length;
			string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());
			
			NetworkHandler.self.ResultDelegate += this.onRequestDonateRankSucess;
			NetworkHandler.self.ErrorDelegate += this.onRequestDonateRankFail;
			NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
		}
	}
	
	/// <summary>
	/// Uses the same protocol as the total ranking but uploads a score of 0, with its own 60-second
	/// timer and its own handlers.
	/// </summary>
	void RefreshMoneyRank()
	{
		if(isRankLoading) return;
		if(RankMoneyRefreshTimer == DateTime.MinValue || DateTime.Compare(DateTime.Now, RankMoneyRefreshTimer.AddSeconds(60)) >= 0)
		{
			RankMoneyList = null;
			RankMoneyMessage = "正在获取信息。\n请稍候。";
			isRankLoading = true;
			
			JSONClass jsonParam = new JSONClass();
			jsonParam["requestProtocol"] = "protocolScoreRankR";
			jsonParam["userID"] = NetworkConstant.GetUserID();
			jsonParam["nickname"] = NetworkConstant.GetUserNickname();
			jsonParam["pictureURL"] = "TEST_URL";
			jsonParam["score"].AsInt = 0;
			jsonParam["item1"].AsInt = moneymanager.GetMaxItem1();
			jsonParam["item2"].AsInt = moneymanager.GetMaxItem2();
			string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());
			
			NetworkHandler.self.ResultDelegate += this.onRequestRankMoneySuccess;
			NetworkHandler.self.ErrorDelegate += this.onRequestRankMoneyFail;
			NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
		}
	}

	/// <summary>
	/// Handles the reply to a money-war score upload.
	/// </summary>
	void onRequestWarRankPostScoreSuccess(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankPostScoreFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankPostScoreSuccess;
		
		_message = NetworkConstant.Descrypt(_message);
		
		JSONNode Result = SimpleJSON.JSONNode.Parse(_message);
		
        // Logs at most the first 10000 characters of the decrypted reply.
        print(_message.Substring(0, Mathf.Min(10000, _message.Length)));

        // The round counter is checked before the result code. When the server's moneyWarCount
        // differs from the stored one, the roulette and minigame daily counts, the best-reward
        // counts and the single-player counters are reset, and the new count is stored.
        string moneyWarCount = Result["moneyWarCount"];
        if (RankWarInfoManager.MoneyWarCount != moneyWarCount)
        {
            PlayInfoManager.RulletPoint_TodayLeftCount = PlayInfoManager.RulletPoint_MaxCount;
            PlayInfoManager.Minigame1_TodayLeftCount = PlayInfoManager.Minigame2_TodayLeftCount =
			PlayInfoManager.Minigame3_TodayLeftCount = PlayInfoManager.Minigame4_TodayLeftCount =
            PlayInfoManager.Minigame5_TodayLeftCount = PlayInfoManager.Minigame6_TodayLeftCount = PlayInfoManager.Minigame_MaxCount;
            PlayInfoManager.Minigame1_BestRewardCount = PlayInfoManager.Minigame2_BestRewardCount =
            PlayInfoManager.Minigame3_BestRewardCount = PlayInfoManager.Minigame4_BestRewardCount = PlayInfoManager.Minigame6_BestRewardCount = PlayInfoManager.Minigame_MaxBestReward;
            RankWarInfoManager.SetZeroSingle();
            RankWarInfoManager.MoneyWarCount = moneyWarCount;
        }
		// On success, both score lists and the ranks and counts are replaced, the upload cooldown
		// restarts from now, and the view moves to the current score list.
		if(Result[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
            RankWarScoreList = Result["moneyWarRankList"].AsArray;
            RankWarScoreBeforeList = Result["moneyWarRankListPre"].AsArray;
            RankWarMyRank = Result["myWarRank"].AsInt;
			RankWarTotalScore = Result["moneyWarRankSumScore"].AsInt;
            RankWarBeforeMyRank = Result["myWarRankPre"].AsInt;
			RankWarBeforeScore = Result["moneyWarRankSumScorePre"].AsInt;
			UI.SetPopup("已上传分数");
            UI.builder.RankWarPostScoreTimer = DateTime.Now;
            mWarState = RankWarState.Score;
			// Both the end time and the scoring category come from the server's time, not the
			// device clock.
			SetRankWarTimer(Result["currentTimeAtServer"].AsDouble);
            SetRankWarScoreState(Result["currentTimeAtServer"].AsDouble);
        }
		else
		{
			// On a server error only the message is shown; the lists and the upload cooldown keep
			// their earlier values.
			UI.SetPopup((string)Result[NetworkConstant.KEY_RESULT_MESSAGE]);
		}
		isRankLoading = false;
	}
	
	void onRequestWarRankPostScoreFail(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankPostScoreFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankPostScoreSuccess;
		UI.SetPopup("上传分数失败");
        isRankLoading = false;
    }

    /// <summary>
    /// Uploads the score of the current category, read through GetRankWarScore, together with
    /// today's gem, wing-gem and minigame use and the stored round counter. Within this class it is
    /// called from the in-scene upload button and from the confirmation popup that
    /// onRequestWarRankAvailableSuccess opens.
    /// </summary>
    public void RequestWarRankPostScore()
    {
        if (isRankLoading) return;
        isRankLoading = true;
        // This waiting popup stays up until a handler replaces it.
        UI.SetPopup("请稍候...");
        JSONClass jsonParam = new JSONClass();
        jsonParam["requestProtocol"] = "protocolMoneyWarRankCU";
        jsonParam["userID"] = NetworkConstant.GetUserID();
        jsonParam["nickname"] = NetworkConstant.GetUserNickname();
        jsonParam["pictureURL"] = "TEST_URL";
        jsonParam["item1"].AsInt = moneymanager.GetMaxItem1();
        jsonParam["item2"].AsInt = moneymanager.GetMaxItem2();
        jsonParam["score"].AsInt = GetRankWarScore();
		jsonParam["useGem"].AsInt = RankWarInfoManager.Today_UseJam;
		jsonParam["useWingGem"].AsInt = RankWarInfoManager.Today_UseRP;
		jsonParam["useMinigame"].AsInt = RankWarInfoManager.Today_UseMinigame;
        jsonParam["moneyWarCount"] = RankWarInfoManager.MoneyWarCount;
        string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());
        NetworkHandler.self.ResultDelegate += this.onRequestWarRankPostScoreSuccess;
        NetworkHandler.self.ErrorDelegate += this.onRequestWarRankPostScoreFail;
        NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
    }

	/// <summary>
	/// Reply to the score list request. It stores the same fields as the upload reply without
	/// touching the upload cooldown, and restarts the list cooldown.
	/// </summary>
	void onRequestWarRankSucess(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankSucess;

		_message = NetworkConstant.Descrypt(_message);
		
		JSONNode Result = SimpleJSON.JSONNode.Parse(_message);

        print(_message.Substring(0, Mathf.Min(10000, _message.Length)));
		
		if(Result[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
            RankWarScoreList = Result["moneyWarRankList"].AsArray;
			RankWarScoreBeforeList = Result["moneyWarRankListPre"].AsArray;
            RankWarMyRank = Result["myWarRank"].AsInt;
			RankWarTotalScore = Result["moneyWarRankSumScore"].AsInt;
            RankWarBeforeMyRank = Result["myWarRankPre"].AsInt;
			RankWarBeforeScore = Result["moneyWarRankSumScorePre"].AsInt;
			// Clears the waiting popup that RequestWarRankGetScore opened.
			UI.SetPopup(string.Empty);
			RankWarRefreshTimer = DateTime.Now;
			SetRankWarTimer(Result["currentTimeAtServer"].AsDouble);
            SetRankWarScoreState(Result["currentTimeAtServer"].AsDouble);
        }
		else
		{
			UI.SetPopup((string)Result[NetworkConstant.KEY_RESULT_MESSAGE]);
		}

		isRankLoading = false;
	}
	
	void onRequestWarRankFail(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankSucess;

		UI.SetPopup("读取信息失败");

		isRankLoading = false;
	}

	/// <summary>
	/// Reply to the availability check. It reads only the server time and updates the end time and
	/// scoring category before GetRankWarScoreName and GetRankWarScore build the confirmation text,
	/// so the text and the later upload use the category of the server's current hour.
	/// isRankLoading is cleared before the popup opens, because the upload started from the popup
	/// returns early while it is set.
	/// </summary>
	void onRequestWarRankAvailableSuccess(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankAvailableFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankAvailableSuccess;
		
		_message = NetworkConstant.Descrypt(_message);
		
        JSONNode Result = SimpleJSON.JSONNode.Parse(_message);

        SetRankWarTimer(Result["currentTimeAtServer"].AsDouble);
        SetRankWarScoreState(Result["currentTimeAtServer"].AsDouble);
        UI.SetPopup(string.Empty);
		isRankLoading = false;

        UI.SetJamUsePopup(() => RequestWarRankPostScore(), "", String.Format("目前项目 : {0}\n目前分数 : {1}\n是否要上传分数?",
			GetRankWarScoreName(),
			GetRankWarScore()
        ), true);
    }
	
	void onRequestWarRankAvailableFail(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankAvailableFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankAvailableSuccess;

		UI.SetPopup("读取信息失败");
		isRankLoading = false;
	}

    /// <summary>
    /// Sends the stored round counter. The reply only leads to the confirmation popup and never
    /// uploads by itself.
    /// </summary>
    public void RequestWarRankAvailable()
    {
        if (isRankLoading) return;
        UI.SetPopup("请稍候...");
        isRankLoading = true;

		JSONClass jsonParam = new JSONClass();
		jsonParam["requestProtocol"] = "protocolIsAvailableMoneyWarRankR";
        jsonParam["moneyWarCount"] = RankWarInfoManager.MoneyWarCount;

        string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());

		NetworkHandler.self.ResultDelegate += this.onRequestWarRankAvailableSuccess;
		NetworkHandler.self.ErrorDelegate += this.onRequestWarRankAvailableFail;
		NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
    }

	/// <summary>
	/// Stores the results table and the player's own score, and restarts the results cooldown.
	/// </summary>
	void onRequestWarRankGetResultSuccess(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankGetResultFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankGetResultSuccess;
		
		_message = NetworkConstant.Descrypt(_message);

		JSONNode Result = SimpleJSON.JSONNode.Parse(_message);

		print(_message.Substring(0, Mathf.Min(10000, _message.Length)));
		
		if(Result[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
			RankWarResultList = Result["moneyWarRankResultList"].AsArray;
            RankWarResultMyScore = Result["myWarRankScore"].AsInt;
            UI.SetPopup(string.Empty);
			RankWarResultRefreshTimer = DateTime.Now;
			SetRankWarTimer(Result["currentTimeAtServer"].AsDouble);
			SetRankWarScoreState(Result["currentTimeAtServer"].AsDouble);
		}
		else
		{
			UI.SetPopup((string)Result[NetworkConstant.KEY_RESULT_MESSAGE]);
		}
		
		isRankLoading = false;
	}

	void onRequestWarRankGetResultFail(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankGetResultFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankGetResultSuccess;
		
		UI.SetPopup("读取信息失败");
		
		isRankLoading = false;
	}
	
	/// <summary>
	/// Requests both money-war score lists, at most once per 60 seconds after the last successful
	/// list reply. Both lists are nulled first, so the views draw no rows until the reply arrives.
	/// </summary>
	void RequestWarRankGetScore()
	{
		if (isRankLoading) return;
		if (RankWarRefreshTimer == System.DateTime.MinValue || System.DateTime.Compare(System.DateTime.Now, RankWarRefreshTimer.AddSeconds(60)) >= 0)
		{
            RankWarScoreList =
            RankWarScoreBeforeList = null;
			UI.SetPopup("请稍候...");
			isRankLoading = true;

            JSONClass jsonParam = new JSONClass();
            jsonParam["requestProtocol"] = "protocolMoneyWarRankR";
            jsonParam["userID"] = NetworkConstant.GetUserID();
            string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());

            NetworkHandler.self.ResultDelegate += this.onRequestWarRankSucess;
            NetworkHandler.self.ErrorDelegate += this.onRequestWarRankFail;
            NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
        }
    }

    /// <summary>
    /// Same pattern for the results table, using its own timer and handlers.
    /// </summary>
    void RequestWarRankGetResult()
    {
        if (isRankLoading) return;
        if (RankWarResultRefreshTimer == System.DateTime.MinValue || System.DateTime.Compare(System.DateTime.Now, RankWarResultRefreshTimer.AddSeconds(60)) >= 0)
        {
            RankWarResultList = null;
            UI.SetPopup("请稍候...");
            isRankLoading = true;

            JSONClass jsonParam = new JSONClass();
            jsonParam["requestProtocol"] = "protocolMoneyWarRankResultR";
            jsonParam["userID"] = NetworkConstant.GetUserID();
            string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());

		NetworkHandler.self.ResultDelegate += this.onRequestWarRankGetResultSuccess;
		NetworkHandler.self.ErrorDelegate += this.onRequestWarRankGetResultFail;
		NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
	    }
    }

	/// <summary>
	/// Stores the round history and builds the round titles from its last entry.
	/// </summary>
	void onRequestWarRankGetHistorySuccess(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankGetHistoryFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankGetHistorySuccess;
		
		_message = NetworkConstant.Descrypt(_message);

		JSONNode Result = SimpleJSON.JSONNode.Parse(_message);

		print(_message.Substring(0, Mathf.Min(10000, _message.Length)));
		
		if(Result[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
			RankWarHistoryList = Result["moneyWarRankHistoryList"].AsArray;
			// An empty history leaves the titles empty, so the buttons keep their default labels.
			if (RankWarHistoryList.Count > 0)
			{
				string last = RankWarHistoryList[RankWarHistoryList.Count - 1]["moneyWarCount"];
				RankWarBeforeTitle = last + " 결과";
				// The text before the round marker must be an integer, or Convert.ToInt32 throws.
				string[] lastSplited = last.Split('회');
				// The next round number wraps after 24. A last entry of 7 followed by the round
				// marker gives 8, while 24 gives 25, which becomes 1.
				int next = Convert.ToInt32(lastSplited[0]) + 1;
				if (next >= 25) next = 1;
				RankWarNowTitle = next + "轮次分数";
				RankWarNowCount = next + "轮次";
			}
			UI.SetPopup(string.Empty);
			// Only a successful reply starts the 60-second history cooldown.
			RankWarHistoryTimer = DateTime.Now;
			SetRankWarTimer(Result["currentTimeAtServer"].AsDouble);
			SetRankWarScoreState(Result["currentTimeAtServer"].AsDouble);
		}
		else
		{
			UI.SetPopup((string)Result[NetworkConstant.KEY_RESULT_MESSAGE]);
		}
		
		isRankLoading = false;
	}
	
	void onRequestWarRankGetHistoryFail(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankGetHistoryFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankGetHistorySuccess;
		
		UI.SetPopup("读取信息失败");
		
		isRankLoading = false;
	}
	
	/// <summary>
	/// Requests the round history at most once per 60 seconds. The titles are cleared first, so the
	/// buttons and the timer label show their defaults until the reply arrives.
	/// </summary>
	void RequestWarRankHistory()
	{
		if (isRankLoading) return;
		if (RankWarHistoryTimer == System.DateTime.MinValue || System.DateTime.Compare(System.DateTime.Now, RankWarHistoryTimer.AddSeconds(60)) >= 0)
		{
			RankWarHistoryList = null;
			RankWarNowTitle =
				RankWarBeforeTitle =
				RankWarNowCount = String.Empty;
			UI.SetPopup("请稍候...");
			isRankLoading = true;

			JSONClass jsonParam = new JSONClass();
			jsonParam["requestProtocol"] = "protocolMoneyWarRankHistoryR";
			jsonParam["userID"] = NetworkConstant.GetUserID();
			string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());

			NetworkHandler.self.ResultDelegate += this.onRequestWarRankGetHistorySuccess;
			NetworkHandler.self.ErrorDelegate += this.onRequestWarRankGetHistoryFail;
			NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
		}
	}

	/// <summary>
	/// VIP users wait 60 seconds between refreshes and others wait 90. Used by the team refresh and
	/// by the countdown labels of the score and results views.
	/// </summary>
	private int GetRankWarRefreshDelay()
	{
		return UI.IsVIPUser ? 60 : 90;
	}

	/// <summary>
	/// Converts the server's Unix time in seconds to a clock time shifted 9 hours ahead of UTC,
	/// then sets RankWarTimer to minute 50 of that hour. A server time that converts to 14:23 gives
	/// 14:50. One that converts to 14:55 also gives 14:50, which is already past, so the label
	/// reports the end.
	/// </summary>
	public void SetRankWarTimer(double _servertime)
	{
        RankWarTimer = new System.DateTime(1970, 1, 1);
		RankWarTimer = RankWarTimer.AddHours(9);
		RankWarTimer = RankWarTimer.AddMilliseconds(_servertime * 1000);
        // Seconds and fractions are dropped together with the minutes, keeping only year, month,
        // day and hour.
        RankWarTimer = new DateTime(RankWarTimer.Year, RankWarTimer.Month, RankWarTimer.Day, RankWarTimer.Hour, 50, 0);
	}
	
	/// <summary>
	/// Builds the countdown text by comparing the device clock against the end time built from
	/// server time.
	/// </summary>
	public string GetRankWarTimerLabel()
	{
		string ret = string.Empty;
		
		if(RankWarTimer != System.DateTime.MinValue)
		{
			if(System.DateTime.Compare(System.DateTime.Now, RankWarTimer) > 0)
			{
				ret = "结束";
			}
			else
			{
				TimeSpan remain = RankWarTimer - System.DateTime.Now;
                if (remain.TotalSeconds < 0) remain = TimeSpan.Zero;
                // Only minutes and seconds are printed, and any hours in the span are not shown.
                // From 14:23:10 to 14:50 the label reads 26:50.
                ret = string.Format("{0}:{1}", remain.Minutes.ToString("00"), (remain.Seconds % 60).ToString("00"));
			}
		}
		else
		{
			ret = "无信息";
		}

        // RankWarNowCount comes from the history reply; until it arrives, a default round text is
        // used.
        ret = "金钱大战" + (RankWarNowCount == String.Empty ? "目前轮次" : RankWarNowCount) + "剩余时间：" + ret;

		return ret;
	}

	/// <summary>
	/// Reply to the team upload. The parsed reply becomes both today's stored data and the
	/// displayed data. An error reply still replaces the data, and its message is shown through the
	/// popup.
	/// </summary>
	void onRequestWarRankTeamSucess(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankTeamFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankTeamSucess;
		
		_message = NetworkConstant.Descrypt(_message);
		print(_message.Substring(0, Mathf.Min(10000, _message.Length)));

		// Both fields reference the same parsed node. RequestBeforeWarRankTeam and
		// isRankWarShowBefore rely on comparing these references.
		RankWarTodayInfo = RankWarTotalInfo = SimpleJSON.JSONNode.Parse(_message);
		if (RankWarTotalInfo[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
			RankWarMessage = string.Empty;
			RankWarPopupMessage = string.Empty;
		}
		else
		{
			RankWarPopupMessage = RankWarTotalInfo[NetworkConstant.KEY_RESULT_MESSAGE];
		}
		RankWarInfoList = SimpleJSON.JSONNode.Parse(RankWarTotalInfo["rankTotal"].ToString());

		// Loading ends before the round check, so the early return for an error reply leaves
		// nothing blocked.
		isRankLoading = false;

		if (RankWarTotalInfo["tickerList"] != null)
		{
			TickerManager.SetMessages(RankWarTotalInfo["tickerList"].AsArray);
		}

		// An error reply keeps the stored round number and today's counters.
		if (RankWarTotalInfo[NetworkConstant.KEY_RESULT_CODE].AsInt != NetworkConstant.VALUE_RESULT_CODE_SUCCESS) return;
		// A changed round number resets the team counters and records the current money-per-second
		// and MPG values as today's roots. The refresh timer is restarted only when the round is
		// unchanged.
		string warCount = RankWarTotalInfo["warCount"];
        if (RankWarInfoManager.WarCount != warCount)
        {
            RankWarInfoManager.SetZeroTeam();
            RankWarInfoManager.Today_RootMPS = new Money(moneymanager.GetRootMPS());
            RankWarInfoManager.Today_RootMPG = new Money(charactercontrol.Instance.GetTotalMPG());
            RankWarPopupMessage = "轮次变更!\n\n为了进行新游戏，已将分数清零并开始搜集新记录。";
        }
        else
        {
            RankWarTeamRefreshTimer = System.DateTime.Now;
        }
        // The round number and counters are saved right away, along with all game data.
        RankWarInfoManager.WarCount = warCount;
		RankWarInfoManager.Instance.SaveData();
		UI.Game_Manager.SaveAllData();
	}

	/// <summary>
	/// Shows the failure popup. The team data was cleared when the request was sent, so
	/// RankWarMessage still shows the loading text behind the popup.
	/// </summary>
	void onRequestWarRankTeamFail(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestWarRankTeamFail;
		NetworkHandler.self.ResultDelegate -= onRequestWarRankTeamSucess;
		
		RankWarPopupMessage = "读取信息失败";
		isRankLoading = false;
	}

	/// <summary>
	/// Inside the cooldown, nothing is sent; the view switches back to today's stored reply. Only a
	/// team reply starts the cooldown, so RankWarTodayInfo is set by then.
	/// </summary>
	void RefreshWarRankTeam()
	{
		if (isRankLoading) return;
		if (RankWarTeamRefreshTimer == DateTime.MinValue || DateTime.Compare(DateTime.Now, RankWarTeamRefreshTimer.AddSeconds(GetRankWarRefreshDelay())) >= 0)
		{
			RefreshWarRankTeamProcess();
		}
		else
		{
			RankWarSubList = null;
			RankWarTotalInfo = RankWarTodayInfo;
			RankWarInfoList = SimpleJSON.JSONNode.Parse(RankWarTotalInfo["rankTotal"].ToString());
		}
	}
	
	/// <summary>
	/// Uploads today's counters and requests team data, skipping the cooldown, although a request
	/// already in flight still blocks it. Everything displayed is cleared first, so the tab shows
	/// the loading text until the reply arrives.
	/// </summary>
	public void RefreshWarRankTeamProcess()
	{
		if (isRankLoading) return;
        RankWarPopupMessage = string.Empty;
		isShowMyScore = false;
		RankWarTotalInfo = RankWarInfoList = null;
		RankWarSubList = null;
		RankWarMessage = "正在获取信息。\n请稍候。";
		isRankLoading = true;
		
		JSONClass jsonParam = new JSONClass();
		jsonParam["requestProtocol"] = "protocolWarRankCU";
		jsonParam["userID"] = NetworkConstant.GetUserID();
		jsonParam["nickname"] = NetworkConstant.GetUserNickname();
		jsonParam["pictureURL"] = "TEST_URL";
		jsonParam["item1"].AsInt = moneymanager.GetMaxItem1();
		jsonParam["item2"].AsInt = moneymanager.GetMaxItem2();
		// The upload keys do not all match the counters by name: playTime carries Today_UseJam,
		// feverCount carries Today_UseRP and rulletCount carries Today_UseMinigame. The summary
		// rows read the same keys back under matching labels.
		jsonParam["getMoney"].AsInt = RankWarInfoManager.Today_GetMoney.length;
		jsonParam["donateMoney"].AsInt = RankWarInfoManager.GetTodayMPSScore();
		jsonParam["touchCount"].AsInt = RankWarInfoManager.GetTodayMPGScore();
		jsonParam["feverCount"].AsInt = RankWarInfoManager.Today_UseRP;
		jsonParam["buildCount"].AsInt = RankWarInfoManager.Today_BuildCount;
		jsonParam["rulletCount"].AsInt = RankWarInfoManager.Today_UseMinigame;
		jsonParam["playTime"].AsInt = RankWarInfoManager.Today_UseJam;
		// The stored round number is sent, and the reply's warCount is compared with it in
		// onRequestWarRankTeamSucess.
		jsonParam["warCount"] = RankWarInfoManager.WarCount;
        string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());

		NetworkHandler.self.ResultDelegate += this.onRequestWarRankTeamSucess;
		NetworkHandler.self.ErrorDelegate += this.onRequestWarRankTeamFail;
		NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
	}

	/// <summary>
	/// Reply to the previous-round request. It is cached in RankWarBeforeInfo, so later presses of
	/// the toggle button switch views without sending another request.
	/// </summary>
	void onRequestBeforeWarRankTeamSucess(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestBeforeWarRankTeamFail;
		NetworkHandler.self.ResultDelegate -= onRequestBeforeWarRankTeamSucess;
		
		_message = NetworkConstant.Descrypt(_message);
		print(_message.Substring(0, Mathf.Min(10000, _message.Length)));

		RankWarBeforeInfo = RankWarTotalInfo = SimpleJSON.JSONNode.Parse(_message);
		if (RankWarTotalInfo[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
		{
			RankWarMessage = string.Empty;
			RankWarPopupMessage = string.Empty;
		}
		else
		{
			RankWarPopupMessage = RankWarTotalInfo[NetworkConstant.KEY_RESULT_MESSAGE];
		}
		RankWarInfoList = SimpleJSON.JSONNode.Parse(RankWarTotalInfo["rankTotal"].ToString());
		
		if (RankWarTotalInfo["tickerList"] != null)
		{
			TickerManager.SetMessages(RankWarTotalInfo["tickerList"].AsArray);
		}
		
		isRankLoading = false;
	}
	
	void onRequestBeforeWarRankTeamFail(string _message)
	{
		NetworkHandler.self.ErrorDelegate -= onRequestBeforeWarRankTeamFail;
		NetworkHandler.self.ResultDelegate -= onRequestBeforeWarRankTeamSucess;
		
		RankWarPopupMessage = "读取信息失败";
		isRankLoading = false;
	}

	/// <summary>
	/// Toggles between today's and the previous round's team data. With the previous round cached,
	/// the previous round is shown when nothing is displayed or no today data exists; today is
	/// shown when the previous round is displayed; and the previous round is shown when today is
	/// displayed. Without a cache, it requests the previous round once.
	/// </summary>
	private void RequestBeforeWarRankTeam()
	{
		if (isRankLoading) return;
		
		if (RankWarBeforeInfo != null)
		{
			RankWarSubList = null;
			if (RankWarTotalInfo == null)
			{
				RankWarTotalInfo = RankWarBeforeInfo;
			}
			else
			{
				if (RankWarTodayInfo != null)
				{
					if (RankWarTotalInfo == RankWarBeforeInfo)
					{
						RankWarTotalInfo = RankWarTodayInfo;
					}
					else if (RankWarTotalInfo == RankWarTodayInfo)
					{
						RankWarTotalInfo = RankWarBeforeInfo;
					}
				}
				else
				{
					RankWarTotalInfo = RankWarBeforeInfo;
				}
			}
			// RankWarInfoList is rebuilt from the chosen reply, and the sub list was cleared
			// above, so the summary for that round is drawn.
			RankWarInfoList = SimpleJSON.JSONNode.Parse(RankWarTotalInfo["rankTotal"].ToString());
		}
		else
		{
			RankWarTotalInfo = RankWarInfoList = null;
			RankWarSubList = null;
			RankWarMessage = "正在获取信息。\n请稍候。";
			isRankLoading = true;
			
			JSONClass jsonParam = new JSONClass();
			jsonParam["requestProtocol"] = "protocolPreWarRankR";
			jsonParam["userID"] = NetworkConstant.GetUserID();
			string encrypt_req = NetworkConstant.Encrypt(jsonParam.ToString());

			NetworkHandler.self.ResultDelegate += this.onRequestBeforeWarRankTeamSucess;
			NetworkHandler.self.ErrorDelegate += this.onRequestBeforeWarRankTeamFail;
			NetworkHandler.self.ServerRequest(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(encrypt_req));
		}
	}
	
	/// <summary>
	/// This is a reference comparison, true only while the previous-round reply object itself is
	/// displayed.
	/// </summary>
	bool isRankWarShowBefore()
	{
		return RankWarTotalInfo != null && RankWarTotalInfo == RankWarBeforeInfo;
	}

	/// <summary>
	/// Coroutine that opens the donation popup and asks the server for its current time through
	/// WWW, sending an unencrypted body. A donation is allowed if the player has never donated, or
	/// if the server time is more than ten minutes after moneymanager.DonateTime. It sets only
	/// popup text and flags; no money moves here.
	/// </summary>
	IEnumerator RequestDonateCheck()
	{
		isDonating = false;
		isDonateFinish = false;
		
		// The waiting marker hides the popup buttons until the reply has been handled.
		isDonatePopup = true;
		DonatePopupMessage = "请稍候…";
		
		JSONClass jsonParam = new JSONClass();
		jsonParam["requestProtocol"] = "protocolDateCheck";
		
		WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, Encoding.UTF8.GetBytes(jsonParam.ToString()));
		
		// Suspends the coroutine until the WWW request finishes.
		yield return w;
		
		DateTime ServerNow = DateTime.MaxValue;
		
		// On a network error, the popup shows a network notice along with the player's local
		// donation totals.
		if(w.error != null)
		{
			Debug.Log("on donate date check Error: " + w.error);
			DonatePopupMessage = string.Format("请确认网络状态。\n我的捐款总额：{0}\n我的捐赠次数：{1}\n我的捐赠分数：{2}",
			                              moneymanager.NumToWon(moneymanager.DonateMoney),
			                              moneymanager.DonateCount,
			                              moneymanager.DonateCount * moneymanager.DonateMoney.length);
		}
		else
		{
			JSONNode N = SimpleJSON.JSONNode.Parse(w.text);
			
			// The literal text null is excluded before the result code is read.
			if(w.text != "null" && N[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
			{
				Debug.Log("on donate date check Result: " + w.text);
				// The server sends its time as the result message, parsed with DateTime.Parse,
				// which throws if the text cannot be parsed.
				ServerNow = DateTime.Parse( (string)N[NetworkConstant.KEY_RESULT_MESSAGE] );
			
				// For example, after a last donation at 12:00, the next one is allowed once server
				// time is later than 12:10.
				if(moneymanager.DonateTime == DateTime.MinValue || DateTime.Compare(ServerNow, moneymanager.DonateTime.AddMinutes(10)) > 0)
				{
					isDonating = true;
					DonatePopupMessage = string.Format("确定要捐出现有金额和存款金额的一半获得捐款分数吗？\n" +
					                                   "下次捐款在十分钟以后。\n\n" +
					                                   "现有金额：{0}\n" +
				                                       "银行存款：{1}\n" +
					                                   "是"
					                                   , moneymanager.NumToWon(moneymanager.GetMoney())
					                                   , moneymanager.NumToWon(moneymanager.bank_money)
					                                   , moneymanager.NumToWon(moneymanager.AddNumString(
					                                        moneymanager.MulNumString(moneymanager.GetMoney(), 0.5f),
					                                        moneymanager.MulNumString(moneymanager.bank_money, 0.5f)))
					                                   , moneymanager.DonateCount
					                                   , moneymanager.NumToWon(moneymanager.DonateMoney)
					                                   , moneymanager.DonateCount * moneymanager.DonateMoney.length);
				}
				else
				{
					// The remaining minutes come from the TimeSpan's minute component. A last
					// donation at 12:00 and server time 12:03:30 give 6.
					if(ServerNow != DateTime.MaxValue)
						DonatePopupMessage = string.Format("距离下次捐款剩余{0}分钟。\n\n上次捐款:.{1}\n我的捐款总额：{2}\n我的捐款次数：{3}\n我的捐款分数：{4}",
						                                   (moneymanager.DonateTime.AddMinutes(10) - ServerNow).Minutes,
						                                   moneymanager.DonateTime,
						                                   moneymanager.NumToWon(moneymanager.DonateMoney),
						                                   moneymanager.DonateCount,
						                                   moneymanager.DonateCount * moneymanager.DonateMoney.length);
				}
			}
			else
			{
				DonatePopupMessage = string.Format("服务器无响应.. \n：{0}\n我的捐款总额：{1}\n我的捐款次数：{2}\n我的捐款分数：{3}",
				                                   N[NetworkConstant.KEY_RESULT_MESSAGE], 
				                                   moneymanager.NumToWon(moneymanager.DonateMoney),
				                                   moneymanager.DonateCount,
				                                   moneymanager.DonateCount * moneymanager.DonateMoney.length);
			}
			
			if (N["tickerList"] != null)
			{
				TickerManager.SetMessages(N["tickerList"].AsArray);
			}
			
			w.Dispose();
		}
	}
	
	/// <summary>
	/// Coroutine run on confirm. It repeats the server time request, then donates half the cash and
	/// half the bank balance, adds both to the donated total, stores the server time as the last
	/// donation and saves. It depends on RequestDonateCheck having allowed the donation, because
	/// the confirm button exists only after that check.
	/// </summary>
	IEnumerator RequestDonateProcess()
	{
		isDonating = false;
		isDonateFinish = false;
		
		isDonatePopup = true;
		DonatePopupMessage = "请稍候…";
		
		JSONClass jsonParam = new JSONClass();
		jsonParam["requestProtocol"] = "protocolDateCheck";
		
		WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, Encoding.UTF8.GetBytes(jsonParam.ToString()));
		
		yield return w;

		DateTime ServerNow = DateTime.MaxValue;
		
		if(w.error != null)
		{
			Debug.Log("on donate date check Error: " + w.error);
			DonatePopupMessage = string.Format("请确认网络状态。\n我的捐款总额：{0}\n我的捐赠次数：{1}\n我的捐赠分数：{2}",
			                                   moneymanager.NumToWon(moneymanager.DonateMoney),
			                                   moneymanager.DonateCount,
			                                   moneymanager.DonateCount * moneymanager.DonateMoney.length);
		}
		else
		{
			JSONNode N = SimpleJSON.JSONNode.Parse(w.text);
			
			if(w.text != "null" && N[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
			{
				Debug.Log("on donate process date check Result: " + w.text);
				ServerNow = DateTime.Parse( (string)N[NetworkConstant.KEY_RESULT_MESSAGE] );
				
				if(ServerNow != DateTime.MaxValue)
				{
					// Set before the money changes, so closing the popup afterwards triggers the
					// forced donate ranking upload.
					isDonateFinish = true;
					
					moneymanager.DonateTime = ServerNow;
					moneymanager.DonateCount += 1;
					AbilityManager.OnDonate();

					// The interest tier is read before the bank balance is halved, and it decides
					// the new bank limit.
					int before_bank_state = moneymanager.GetInterestRate();

					// For cash 1000 and bank 400, the halves are 500 and 200. The 700 total is
					// added to the donated amount, and the bank keeps 200.
					Money donate_money = moneymanager.MulNumString(moneymanager.GetMoney(), 0.5f);
					Money bank_donate_money = moneymanager.MulNumString(moneymanager.bank_money, 0.5f);
					
					moneymanager.SubMoney(donate_money);
					moneymanager.bank_money = moneymanager.SubNumString(moneymanager.bank_money, bank_donate_money);

					// Tier 1 sets the limit to twice the remaining balance, tier 2 to six times,
					// and tier -1 to a hundred times; other tiers keep the old limit. With 200
					// left at tier 2, the limit becomes 1200.
					switch(before_bank_state)
					{
					case 1:
						moneymanager.bank_max_money = moneymanager.MulNumString(moneymanager.bank_money, 2);
						break;
					case 2:
						moneymanager.bank_max_money = moneymanager.MulNumString(moneymanager.bank_money, 6);
						break;
					case -1:
						moneymanager.bank_max_money = moneymanager.MulNumString(moneymanager.bank_money, 100);
						break;
					}
					Money total_donate_money = moneymanager.AddNumString(donate_money, bank_donate_money);

                    moneymanager.DonateMoney = moneymanager.AddNumString(moneymanager.DonateMoney, total_donate_money);
					
					DonatePopupMessage = string.Format("（大约）捐赠了{0}！下次捐款在10分钟后开始\n\n捐款总额:.{1}\n捐赠次数：{2}\n捐赠分数：{3}",
					                                   moneymanager.NumToWon(total_donate_money),
                                                       moneymanager.NumToWon(moneymanager.DonateMoney),
					                                   moneymanager.DonateCount,
					                                   moneymanager.DonateCount * moneymanager.DonateMoney.length);

					// Saves the money state right after the change, before the ranking upload that
					// closing the popup triggers.
					moneymanager.instance.SaveDate();
				}
				else
				{
					DonatePopupMessage = "出现了未知的问题：" + w.text;
				}
			}
			else
			{
				DonatePopupMessage = string.Format("服务器无响应.. \n：{0}\n我的捐款总额：{1}\n我的捐款次数：{2}\n我的捐款分数：{3}",
				                                   N[NetworkConstant.KEY_RESULT_MESSAGE], 
				                                   moneymanager.NumToWon(moneymanager.DonateMoney),
				                                   moneymanager.DonateCount,
				                                   moneymanager.DonateCount * moneymanager.DonateMoney.length);
			}
			
			if (N["tickerList"] != null)
			{
				TickerManager.SetMessages(N["tickerList"].AsArray);
			}

			w.Dispose();
		}
	}

    /// <summary>
    /// Maps the static category to the matching counter for today. Category 0 is BuildCount2 * 10,
    /// categories 3 and 5 are their counters times 10, and categories 1, 2 and 4 use the stored
    /// value's length. Any other state, including -1 before the first server time, scores 0.
    /// </summary>
    public static int GetRankWarScore()
    {
        switch (RankWarScoreState)
        {
            case 0:
                return RankWarInfoManager.Today_BuildCount2 * 10;
            case 1:
                return RankWarInfoManager.Today_Minigame1.length;
            case 2:
                return RankWarInfoManager.Today_Minigame2.length;
            case 3:
                return RankWarInfoManager.Today_Minigame3 * 10;
            case 4:
                return RankWarInfoManager.Today_Minigame4.length;
            case 5:
                return RankWarInfoManager.Today_Minigame6 * 10;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Category names follow the same 0..5 order as GetRankWarScore, so the confirmation text names
    /// the category being uploaded.
    /// </summary>
    public static string GetRankWarScoreName()
    {
        switch (RankWarScoreState)
        {
            case 0:
                return "扩建";
            case 1:
                return "UP DOWN";
            case 2:
                return "停止掉钱";
            case 3:
                return "盖大楼游戏";
            case 4:
                return "吹蜡烛";
            case 5:
                return "数字棒球";
            default:
                return "无项目";
        }
    }

    /// <summary>
    /// Shifts the server's Unix time 9 hours, as SetRankWarTimer does, and picks the category from
    /// the hour. The category equals the hour modulo 6, so 14:xx gives 2 and 23:xx gives 5. Every
    /// hour from 0 to 23 has a case, so each call sets a state from 0 to 5.
    /// </summary>
    public static void SetRankWarScoreState(double _servertime)
    {
        System.DateTime now = new System.DateTime(1970, 1, 1);
        now = now.AddHours(9);
        now = now.AddMilliseconds(_servertime * 1000);
        switch (now.Hour)
        {
            case 0:
                RankWarScoreState = 0;
                break;
            case 6:
                RankWarScoreState = 0;
                break;
            case 12:
                RankWarScoreState = 0;
                break;
            case 18:
                RankWarScoreState = 0;
                break;
            case 1:
                RankWarScoreState = 1;
                break;
            case 7:
                RankWarScoreState = 1;
                break;
            case 13:
                RankWarScoreState = 1;
                break;
            case 19:
                RankWarScoreState = 1;
                break;
            case 2:
                RankWarScoreState = 2;
                break;
            case 8:
                RankWarScoreState = 2;
                break;
            case 14:
                RankWarScoreState = 2;
                break;
            case 20:
                RankWarScoreState = 2;
                break;
            case 3:
                RankWarScoreState = 3;
                break;
            case 9:
                RankWarScoreState = 3;
                break;
            case 15:
                RankWarScoreState = 3;
                break;
            case 21:
                RankWarScoreState = 3;
                break;
            case 4:
                RankWarScoreState = 4;
                break;
            case 10:
                RankWarScoreState = 4;
                break;
            case 16:
                RankWarScoreState = 4;
                break;
            case 22:
                RankWarScoreState = 4;
                break;
            case 5:
                RankWarScoreState = 5;
                break;
            case 11:
                RankWarScoreState = 5;
                break;
            case 17:
                RankWarScoreState = 5;
                break;
            case 23:
                RankWarScoreState = 5;
                break;
        }
    }

    /// <summary>
    /// True whenever a tab is open; false only in State.None.
    /// </summary>
    public bool isOnUI()
	{
		return mState != State.None;
	}

    /// <summary>
    /// Closes the menu and unpauses the game. Once mState is None, OnGUI stops pausing.
    /// </summary>
    public void SetMenuOff()
    {
        mState = State.None;
        Time.timeScale = 1.0f;
    }
}
