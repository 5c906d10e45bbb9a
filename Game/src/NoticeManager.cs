/*
 * Runs one notice window that shows one of three panels: the notice itself, an exit confirmation,
 * or a link to a community page. The Open methods choose a panel only while the window is hidden,
 * and Update polls the visible panel's buttons every frame. A PlayerPrefs flag under ViewNoticeKey
 * records the "don't show today" choice, and a check mark mirrors it. Opening the exit panel stops
 * game time, and CloseNotice restores it.
 */
using UnityEngine;

public class NoticeManager : MonoBehaviour {
	public const string ViewNoticeKey = "ViewNotice";
	ingameUI UI;
	public GameObject NoticeView;
	public GameObject Option_Notice;
	public GameObject Option_Exit;
	public GameObject Option_ToCommunity;
	public UIButton Button_CloseNotice;
	public UIButton Button_DonotShowToday;
	public GameObject DonotShowToday_Check;
	public UIButton Button_Exitgame;
	public UIButton Button_Exitgame_Cancle;
	public UIButton Button_ToCommu;
	public UIButton Button_ToCommu_Cancel;

	public GameObject ExitPopup;
	public GUIText ExitPopupLabel;
	public GUIText ExitPopupErrorLabel;
	public UIButton ExitSaveButton;
	public UIButton ExitOKButton;
	public UIButton ExitCancelButton;
	
	void Awake()
	{
		UI = transform.root.GetComponent<ingameUI>();
	}
	void Update () {
		if (NoticeView.gameObject.activeSelf) {
			if (Option_Notice.activeSelf) {
				// 하루 동안 공지사항을 보지 않습니다.
				if (Button_DonotShowToday.isDown ()) {
						// Toggles the flag between 0 and 1; a key that was never set reads as 0,
						// so the first press stores 1.
						PlayerPrefs.SetInt (ViewNoticeKey, PlayerPrefs.GetInt (ViewNoticeKey) == 0 ? 1 : 0);
						SetCheck ();
				}
				
				// 공지사항 닫기.
				if (Button_CloseNotice.isDown()) {
			       	UI.SetMenuOff();
					// While the flag is still 0, closing the notice also shows a guidance popup.
					if (PlayerPrefs.GetInt(ViewNoticeKey) == 0) {
						UI.SetPopup("在阅读完公告后,\n点击'已读公告.'之后点击关闭即可 ");
					}
				}
			}
			
			// 종료하시겠습니까?
			if (Option_Exit.activeSelf) {
				if (Button_Exitgame.isDown()) {
					Application.Quit();
				}
				
				if (Button_Exitgame_Cancle.isDown()) {
					UI.CloseNotice();
				}
			}

			// 커뮤니티 바로가기.
			if (Option_ToCommunity.activeSelf) {
				if (Button_ToCommu.isDown()) {
					Application.OpenURL("https://community.example/game");
				}
				
				if (Button_ToCommu_Cancel.isDown()) {
					UI.CloseNotice();
				}
			}
		}
	}

	// 하루 동안 공지사항을 보지 않습니다 체크.
	void SetCheck() {
		DonotShowToday_Check.SetActive(PlayerPrefs.GetInt(ViewNoticeKey) == 1);
	}

	// 공지사항.
	public void OpenNotice() {
		if (!NoticeView.gameObject.activeSelf) {
			NoticeView.gameObject.SetActive(true);
			Option_Notice.SetActive(true);
			Option_Exit.SetActive(false);
			Option_ToCommunity.SetActive(false);
			SetCheck();
		}
	}
	
	// 종료하시겠습니까?
	public void OpenNoticeExit() {
		if (!NoticeView.gameObject.activeSelf) {
			// A scale of 0 freezes time-based game updates while the exit question is open, and
			// CloseNotice sets it back to 1.
			Time.timeScale = 0;
			NoticeView.gameObject.SetActive(true);
			Option_Notice.SetActive(false);
			Option_Exit.SetActive(true);
			Option_ToCommunity.SetActive(false);
		}
	}
	
	// 커뮤니티로 바로가기.
	public void OpenNoticeToCommunity() {
		if (!NoticeView.gameObject.activeSelf) {
			NoticeView.gameObject.SetActive(true);
			Option_Notice.SetActive(false);
			Option_Exit.SetActive(false);
			Option_ToCommunity.SetActive(true);
			SetCheck();
		}
	}

	public void CloseNotice() {
		if (NoticeView.gameObject.activeSelf) {
			Time.timeScale = 1;
			NoticeView.gameObject.SetActive(false);
			ExitPopup.SetActive(false);
			// Also hides the exit popup and clears its error text, so the next opening starts
			// without a leftover message.
			ExitPopupErrorLabel.text = string.Empty;
		}
	}
}
