/*
 * Drives the first-run tutorial as a small state machine held in nowStep. Start picks the first
 * step from moneymanager's pass flags or removes the object. Update advances the message timers
 * and launches the one-time Bank and Fever hints. OnGUI draws the dimmed overlay, touch icon and
 * text for the current step, and moves Click through Buy1, Buy2 and Build as the player acts. The
 * Buy and Build prompts pause the game through Time.timeScale, while TutorialMessage runs the hint
 * popups on real time so that pause cannot stop them; the object destroys itself whenever
 * moneymanager.isTutorialEnd() returns true.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour {

	public  ingameUI UI ;

	//튜토리얼 스텝.
	public enum Step
	{
		None,
		Click,
		Buy1,
		Buy2,
		Build,
		Bank,
		Fever,
		Rullet,
	}
	/// <summary>
	/// Current step. Update and OnGUI both switch on it, and TutorialMessage sets it to Bank or
	/// Fever for the life of a hint.
	/// </summary>
	public Step nowStep;
	/// <summary>
	/// Local copies of the hint flags. They turn true as soon as a hint coroutine starts, so Update
	/// does not start the same hint again on the next frame; moneymanager's own flags are written
	/// only after the hint closes.
	/// </summary>
	bool passBank=false;
	bool passFever=false;
	/// <summary>
	/// Seconds spent on the current step's message. Update adds Time.deltaTime to it, so it stands
	/// still while timeScale is 0, and it is reset to zero on each step change.
	/// </summary>
	float message_timer=0.0f;

	public Texture Black_BG;//backgroud black
	public Texture Circle;//手书的圆形
	public Texture TouchIcon;//触摸屏幕的图标
	public Font font;

	void Start () 
	{
		//튜토리얼을 끝낸 사람.
		if( moneymanager.isTutorialEnd() )//是否完成了教程.
		{
			Destroy( this.gameObject );
			return;
		}
		//랭킹전 씬에 왔을 경우(들어왔다 도망갔을 때)
		if( NetworkConstant.isRankWarScene() )
		{
			// Entering the ranking scene marks every tutorial part as passed, so none of them is
			// shown there.
			moneymanager.PassTutorial = true;
			moneymanager.PassTutorial_Bank = true;
			moneymanager.PassTutorial_Fever = true;
			Destroy( this.gameObject );
			return;
		}

		//각 튜토리얼 1회만 보도록함.
		passBank = moneymanager.PassTutorial_Bank;
		passFever = moneymanager.PassTutorial_Fever;
		
		// A player who has not passed the main tutorial starts it at Click, with the menus and the
		// ability checks off until Build ends or the tutorial is skipped.
		nowStep = Step.None;
		if( moneymanager.PassTutorial == false ) {
			nowStep = Step.Click;
			MenuOnOff(false);
			AbilityManager.Instance.enabled = false;
		}
	}

	void Update () 
	{
		switch( nowStep )
		{
		// The Click step counts time from the start, so OnGUI can require five seconds on screen
		// before a tap moves on.
		case Step.Click:
			message_timer += Time.deltaTime;
			break;
		// In Buy1, Buy2 and Build the timer only runs once the required purchase or floor exists.
		// SetMenuOff closes the menu so the follow-up message can be seen.
		case Step.Buy1:
			if( moneymanager.Menu1_Nodes[0].level != 0 ) {
				UI.SetMenuOff();
				message_timer += Time.deltaTime;
			}				
			break;
		case Step.Buy2:
			if( moneymanager.Menu2_Nodes[0].level > 1 ) {
				UI.SetMenuOff();
				message_timer += Time.deltaTime;
			}
			break;
		case Step.Build:
			if( BuildLayer.Floor > 0 ) {
				UI.SetMenuOff();
				message_timer += Time.deltaTime;
			}
			break;
		// Hints only start outside the main tutorial steps. StartCoroutine runs TutorialMessage up
		// to its first yield at once, so passBank or passFever is already set when this call
		// returns.
		case Step.None:
			if( UI.bank.isShow && passBank == false )
			{
				StartCoroutine("TutorialMessage",Step.Bank);
			}
			else if( (UI.mState == ingameUI.MenuState.Fever)
				  && (moneyapear.Instance.FeverAdBooster != -1f)
				  && passFever == false )
			{
				StartCoroutine("TutorialMessage",Step.Fever);
			}			
			break;
		}

		// Checked every frame, so the object removes itself as soon as isTutorialEnd turns true,
		// even in the middle of a step.
		if( moneymanager.isTutorialEnd() )//판단全部教程是否完成了.
		{
			Destroy( this.gameObject );
		}
	}

	/// <summary>
	/// 메뉴를 on/off 한다. 씬을 교체하지 않아서 튜토리얼0 스크립트는 없어지지 않기때문에 필요함.
	/// </summary>
	/// <param name="_val"></param>
	void MenuOnOff( bool _val )
	{
		// Toggles the menu buttons, bank, ability, builder, roulette button and achievement UI
		// together. It is called with false for the main tutorial and for each hint, and with true
		// when they end.
		UI.Button1.enabled = _val;
		UI.Button2.enabled = _val;
		UI.Button3.enabled = _val;
		UI.Button4.enabled = _val;
		UI.JamButton.enabled = _val;
		UI.SkinButton.enabled = _val;
		UI.CommunityButton.enabled = _val;
		UI.DailyGiftButton.enabled = _val;
		UI.bank.enabled = _val;
		UI.ability.enabled = _val;
		UI.builder.enabled = _val;
		UI.Rullet_Button.enabled = _val;
		UI.achievementUI.enabled=_val;
	}

	void OnGUI()
	{
		// Sets this OnGUI's draw order against other OnGUI scripts; lower depths are drawn on top.
		GUI.depth = 1;


		switch( nowStep )
		{
		case Step.Click:
			//백화면 어둡게.
			GUI.color = new Color(1,1,1,.5f);
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
			GUI.color = Color.white;
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.font = font;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "触摸屏幕\n钱会从天上掉下来！" );//点击屏幕钱从天而降！
			// OnGUI can run several times per frame, but GetMouseButtonDown stays true for the
			// whole frame, so one tap after five seconds moves to Buy1.
			if( message_timer > 5.0f && Input.GetMouseButtonDown(0) ) {
				message_timer = 0.0f;
				nowStep = Step.Buy1;
			}
			break;
		case Step.Buy1:
			//메뉴
			UI.Button1.enabled = false;

			// Once the first Menu1 node has a level, the confirmation text shows and time runs
			// again. The step moves on after five seconds, or after three seconds while the mouse
			// button is held.
			if( moneymanager.Menu1_Nodes[0].level != 0 )
			{
				Time.timeScale = 1.0f;
				GUI.color = new Color(1,1,1,.5f);
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
				GUI.color = Color.white;
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.font = font;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(40);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "购买魔法饮料\n1每1秒钟紫金会像魔法般增加！" );//购买魔法饮料
				if( message_timer > 5.0f || ( message_timer > 3.0f && Input.GetMouseButton(0) ) ) {
					message_timer = 0.0f;
					nowStep = Step.Buy2;
				}
			}
			else if( moneymanager.CompareStr( moneymanager.GetMoney(), moneymanager.Menu1_Nodes[0].price) )
			{
				//游戏暂停.
				Time.timeScale = 0.0f;
				// Reached when CompareStr of the current money against the first node's price is
				// true. The game is frozen, other messages are cleared and Button1 is made
				// pressable so the menu can be opened.
				UI.message.ClearUI();
				UI.Button1.enabled = true;

				// With the menu open, Button1 is turned off again and only the list area is left
				// uncovered.
				if( UI.isOnMenu() )//메뉴가 열려있다면 . 원형만 그려라.
				{
					UI.Button1.enabled = false;
					GUI.color = new Color(1,1,1,.5f);
					GUI.DrawTexture( ScreenRateUI.mRect(-2000,0,4000,240),Black_BG );
					// The lower strip starts 250 units below the scrolled list top and is clamped
					// at 240 so it never covers the header. With scroll 0 it starts at 490; with
					// scroll -300 the sum is 190, which is clamped to 240.
					GUI.DrawTexture( ScreenRateUI.mRect(-2000,Mathf.Clamp(240 + (UI.GetMenu1Scroll()) + 250 ,240,9999) ,4000,4000),Black_BG );
					GUI.color = Color.white;
					GUI.BeginGroup( ScreenRateUI.mRect(0,240,640,762));
					Rect rt = ScreenRateUI.mRectInGroup(308,(UI.GetMenu1Scroll()) + 152,291,71);
					float sx = ScreenRateUI.GetX(200);
					float sy = ScreenRateUI.GetY(200);
					// The icon sits at the right end of the row rect (308, scroll+152, 291x71),
					// centered on it vertically, 200 scaled units square.
					GUI.DrawTexture( new Rect(rt.xMax - sx,rt.center.y - sy/2 ,sx, sy), TouchIcon );
					GUI.EndGroup();
				}
				
				else//메뉴가 닫혀있다면.
				{
					GUI.color = new Color(1,1,1,.5f);
					GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
					GUI.color = Color.white;
					Rect temp = UI.Button1.GetComponent<GUITexture>().GetScreenRect();
					// GUITexture screen rects count y from the bottom while GUI counts from the
					// top, so y is flipped. With Screen.height 1000, y 50 and height 100, the top
					// becomes 850.
					temp.y = Screen.height - (temp.y + temp.height);
					float sx = ScreenRateUI.GetX(200);
					float sy = ScreenRateUI.GetY(200);
					GUI.DrawTexture(new Rect( temp.center.x - sx/2,temp.center.y - sy/2, sx, sy ), TouchIcon);
				}
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.font = font;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
				GUI.Label(new Rect(0, Screen.height * 0.7f, Screen.width, Screen.height *0.3f), "请购买魔法饮料！" );//请购买魔法药水
			}
			else
			{
				// Otherwise only the normal menu blackout is drawn, until the money check above
				// passes.
				UI.GUI_MenuBlackout();
			}
			break;

		case Step.Buy2:
			//메뉴
			UI.Button2.enabled = false;
			// Buy2 needs the first Menu2 node at level 2 or more; the rest follows Buy1's pattern
			// with Button2.
			if( moneymanager.Menu2_Nodes[0].level > 1 ) 
			{
				Time.timeScale = 1.0f;
				GUI.color = new Color(1,1,1,.5f);
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
				GUI.color = Color.white;
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.font = font;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(40);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "升级你的魔法棒\n每捅一次云彩\n你就可以得到更多的钱！" );//升级你的魔杖每次接触云彩你就可以得到更多的钱
				if( message_timer > 5.0f || ( message_timer > 3.0f && Input.GetMouseButton(0) ) ) {
					message_timer = 0.0f;
					nowStep = Step.Build;
				}
			}
			else if( moneymanager.CompareStr( moneymanager.GetMoney(), moneymanager.Menu2_Nodes[0].price) )
			{
				//游戏暂停.
				Time.timeScale = 0.0f;
				UI.message.ClearUI();
				UI.Button2.enabled = true;
				
				if( UI.isOnMenu() )//메뉴가 열려있다면 . 원형만 그려라.
				{
					UI.Button2.enabled = false;
					GUI.color = new Color(1,1,1,.5f);
					GUI.DrawTexture( ScreenRateUI.mRect(-2000,0,4000,240),Black_BG );
					GUI.DrawTexture( ScreenRateUI.mRect(-2000,Mathf.Clamp(240 + (UI.GetMenu2Scroll()) + 250 ,240,9999) ,4000,4000),Black_BG );
					GUI.color = Color.white;
					GUI.BeginGroup( ScreenRateUI.mRect(0,240,640,762));
					// The icon position depends on whether the Menu2 list or its sub-list is
					// shown. In any other state no icon is drawn inside the group.
					if( UI.mState == ingameUI.MenuState.Menu2 ){
						Rect rt = ScreenRateUI.mRectInGroup(308,(UI.GetMenu2Scroll()) + 70,291,71);
						float sx = ScreenRateUI.GetX(200);
						float sy = ScreenRateUI.GetY(200);
						GUI.DrawTexture( new Rect(rt.xMax - sx,rt.center.y - sy/2 ,sx, sy), TouchIcon );
					}else if( UI.mState == ingameUI.MenuState.Menu2_Sub ){
						Rect rt = ScreenRateUI.mRectInGroup(320,(UI.GetMenu2Scroll()) + 110,291,71);
						float sx = ScreenRateUI.GetX(200);
						float sy = ScreenRateUI.GetY(200);
						GUI.DrawTexture( new Rect(rt.xMax - sx,rt.center.y - sy/2 ,sx, sy), TouchIcon );
					}
					GUI.EndGroup();
				}
				
				else//메뉴가 닫혀있다면.
				{
					GUI.color = new Color(1,1,1,.5f);
					GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
					GUI.color = Color.white;
					Rect temp = UI.Button2.GetComponent<GUITexture>().GetScreenRect();
					temp.y = Screen.height - (temp.y + temp.height);
					float sx = ScreenRateUI.GetX(200);
					float sy = ScreenRateUI.GetY(200);
					GUI.DrawTexture(new Rect( temp.center.x - sx/2,temp.center.y - sy/2, sx, sy ), TouchIcon);
				}
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.font = font;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
				GUI.Label(new Rect(0, Screen.height * 0.7f, Screen.width, Screen.height *0.3f), "尝试升级你的魔法棒！" );//尝试升级你的魔杖
			}
			else
			{
				UI.GUI_MenuBlackout();
			}
			break;

		case Step.Build:
			if( BuildLayer.Floor > 0 ) {
				Time.timeScale = 1.0f;
				GUI.color = new Color(1,1,1,.5f);
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
				GUI.color = Color.white;
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.font = font;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(40);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "将你的大楼扩建更高\n通过排名比较财力！" );//将你的大楼扩建更高。通过排名比较财力。
				// Finishing Build ends the main tutorial: the menus and AbilityManager come back
				// and PassTutorial is set, the same as with the exit button below.
				if( message_timer > 5.0f || ( message_timer > 3.0f && Input.GetMouseButton(0) ) ) {
					message_timer = 0.0f;
					nowStep = Step.None;
					MenuOnOff(true);
					AbilityManager.Instance.enabled = true;
					moneymanager.PassTutorial = true;
				}
			}
			else if( moneymanager.CompareStr( moneymanager.GetMoney(), BuildLayer.build_price) ) {
				//游戏暂停.
				Time.timeScale = 0.0f;
				// Here the builder is the control that is enabled. Two fixed dark strips frame it,
				// one ending at 600 and one starting at 930 or 900, depending on whether a menu is
				// open.
				UI.message.ClearUI();
				UI.builder.enabled = true;

				if( UI.isOnMenu() ) {
					GUI.color = new Color(1,1,1,.5f);
					GUI.DrawTexture (ScreenRateUI.mRect(-2000,0,4000,600), Black_BG );
					GUI.DrawTexture (ScreenRateUI.mRect(-2000,930,4000,300), Black_BG );
					GUI.color = Color.white;
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(-40,695,200,200) , TouchIcon);
				}
				else {
					GUI.color = new Color(1,1,1,.5f);
					GUI.DrawTexture (ScreenRateUI.mRect(-2000,0,4000,600), Black_BG );
					GUI.DrawTexture (ScreenRateUI.mRect(-2000,900,4000,300), Black_BG );
					GUI.color = Color.white;
					GUI.DrawTexture(ScreenRateUI.mRectInGroup(-75,624,200,200) , TouchIcon);
				}
				GUI.skin.label.normal.textColor = Color.white;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.font = font;
				GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
				GUI.Label(new Rect(0, Screen.height * 0.7f, Screen.width, Screen.height *0.3f), "尝试扩建大楼！" );//尝试扩大构筑物
			}
			else
			{
				UI.GUI_MenuBlackout();
			}
			break;
		// Bank and Fever are set and cleared by TutorialMessage, which also handles the closing
		// tap; these cases only draw text.
		case Step.Bank:
			//백화면 어둡게.
			GUI.color = new Color(1,1,1,.5f);
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
			GUI.color = Color.white;
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.font = font;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(45);
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "在银行存钱\n即使不进入游戏\n钱也会增多！" );//存钱在银行里面。即使不进入游戏钱在增多。
			break;
		case Step.Fever:
			//백화면 어둡게.
			GUI.color = new Color(1,1,1,.5f);
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
			GUI.color = Color.white;
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.font = font;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "无敌模式\n每秒奖励*300倍！！！" );//无敌模式每秒挣得的钱是300倍
			break;
		case Step.Rullet:
			//백화면 어둡게.
			GUI.color = new Color(1,1,1,.5f);
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black_BG );
			GUI.color = Color.white;
			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.font = font;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(40);
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "通过转盘尝试一本万利！\n但是！也可能毫无收获！" );//通过轮盘游戏努力获取巨额收入吧!!也可能什么都没得到
			break;
		}

		//튜토리얼임이 확실한 다이얼로그는 버튼을 뿌려도 됨.
		//버튼들
		GUI.skin.button.normal.background = ( UI.Buy_Money_Button_Img[0] );
		GUI.skin.button.hover.background = ( UI.Buy_Money_Button_Img[0] );
		GUI.skin.button.active.background = ( UI.Buy_Money_Button_Img[1] );
		GUI.skin.button.alignment = TextAnchor.LowerCenter;
		GUI.skin.button.normal.textColor = Color.white;
		GUI.skin.button.hover.textColor = Color.white;
		GUI.skin.button.active.textColor = Color.white;		
		GUI.skin.button.fontSize = ScreenRateText.FontSize(18);	
		// The exit button shows only during the main tutorial steps. It restores timeScale,
		// because Buy1, Buy2 and Build may have paused the game, then ends the tutorial the same
		// way finishing Build does.
		if( nowStep == Step.Click || nowStep == Step.Buy1 || nowStep == Step.Buy2 || nowStep == Step.Build ){
			if( GUI.Button( ScreenRateUI.mRect(470,70,150,50),"退出教程") ) {//退出新手指引教程按钮
				Time.timeScale = 1.0f;
				nowStep = Step.None;
				MenuOnOff(true);
				AbilityManager.Instance.enabled = true;
				moneymanager.PassTutorial = true;
			}
		}
	}

	/// <summary>
	/// _step에 지정된 메세지박스를 뿌려줌.
	/// </summary>
	/// <param name="_step"></param>
	/// <returns></returns>
	IEnumerator TutorialMessage( Step _step ){
		switch( _step ){
		case Step.Bank:
			passBank = true;
			break;
		case Step.Fever:
			passFever = true;
			break;
		}

		//페버는 좀 늦게 뜨게한다. 왜냐면 의도치않게 한방에 튜토를 까버림.
		if( _step == Step.Fever ) {
			// These delays count scaled time, unlike the real-time loop below.
			yield return new WaitForSeconds(2.0f);
		}
		else {
			yield return new WaitForSeconds(0.3f);
		}

		nowStep = _step;
		MenuOnOff(false);
		//화면 아무대나 누르면 멘트가 없어져요.
		float endtime = Time.realtimeSinceStartup + 5.0f;
		while( Time.realtimeSinceStartup < endtime )
		{
			if( Time.realtimeSinceStartup > endtime - 2 && Input.GetMouseButtonDown(0) ) {
				break;
			}
			yield return null;
		}
		//튜토리얼 보여줬던 것들 playerprefs에 적어줌. 한번만 보여줌.
		MenuOnOff(true);
		nowStep = Step.None;
		// The persistent moneymanager flags are written only here, after the hint has closed.
		switch( _step ){
		case Step.Bank:
			moneymanager.PassTutorial_Bank = true;
			break;
		case Step.Fever:
			moneymanager.PassTutorial_Fever = true;
			break;
		}
	}
}
