/*
 * Drives the achievement screen. It pages through panels of 18 slots over the ability list and
 * shows the details and diamond price of a chosen slot. It lets the player buy one achievement or
 * pay for a random treasure-box draw, and pays a per-page puzzle reward once all 18 slots on a
 * page are complete. Every button handler does nothing while the completion popup, a running draw
 * (mSlotStart) or the currency confirm popup is up. Newly completed abilities go through
 * SetAbilityAlarm, which shows one at once or queues it; OnGUI draws the completion popup and the
 * draw animation, and OnAchievementCompletedCloseBtn drains the queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AchievementUI : MonoBehaviour
{
	public ingameUI UI;
	public bool isShow;

	/// <summary>
	/// Shared by two features: the slot selected in the info panel and the ability announced as
	/// newly completed. SetAbilityAlarm only shows an ability at once when this is null, and queues
	/// it otherwise.
	/// </summary>
	private AbilityManager.Ability showing_ability;
	public AudioSource NewAbilitySound;
	public AchievementItem[] AchievementItemArray;
	public GameObject[] AchievementPanelArray;
	public Button BuyButton;
	public Text AchievementName;
	public Text AchievementEffect;
	public Text AchievementCondition;

	public Button AdAwardBtn;
	public Button Award10Btn;
	public Button Award15Btn;
	public Button Award25Btn;
	public Text AchievementProgress;

	public Image ImageDiamond;
	public Text DiamondPrice;

	public AchievementCompleted AchievementCompleteUI;
	public Image AllreadyGet;
	public Text PageNum;

	public RwdTips RwdTipsUI;
	public Image PuzzleImageBtn;

	private int page = 1;
	/// <summary>
	/// page_Max times page_SlotCount gives 6 * 18 = 108, which matches achievementMax.
	/// </summary>
	private int page_Max = 6; // 성취 페이지 수.
	private int page_SlotCount = 18;
	public GameObject AchievementBk;
	private bool mSlotStart = false;

	/// <summary>
	/// Follows page after SetPage. Start and SetMenu reset it to 0, and while it is 0 every slot
	/// index up to 18 gives a negative template id, which OnAchievementSlotClick rejects.
	/// </summary>
	public int currentPage = 0;
	private bool isAppearButtonDown;

	/// <summary>
	/// Abilities completed while another one is already on screen wait here, in order, for the
	/// completion popup.
	/// </summary>
	private Queue new_ability = new Queue();
	/// <summary>
	/// Hit area of the menu toggle. Update recomputes its x each frame from the transform's x
	/// position scaled by screen width.
	/// </summary>
	private Rect ButtonRect = ScreenRateUI.mRect(0f, 492f, 60f, 169f);
	private Vector3 ShowingPosition = new Vector3 (ScreenRateUI.GetX (470f) / Screen.width, 0f, 10f);

	public Texture2D nodeBG;
	public Texture2D[] nodeButton;
	public Texture2D blackBG;
	public bool isnewAbility;
	private bool closenode;

	public Font engfont;
	public Font kr_font;

	#region Treasure Box

	/// <summary>
	/// Advanced by 2 degrees per frame in Update while isnewAbility is set, and wraps back to 0
	/// after passing 360.
	/// </summary>
	float rot_angle;

	public Texture2D[] TreasureBox;
	/// <summary>
	/// Non-null only while a treasure draw animation plays. It gates GUI_Slot, SetMenu and every
	/// draw button.
	/// </summary>
	Texture2D SlotImg;
	float slot_scale = 1;
	float slot_shake_x;
	float slot_shake_y;
	/// <summary>
	/// Inclusive upper bound of the 1-based template id that OnAchievementSlotClick accepts.
	/// </summary>
	private int achievementMax = 108;
	private bool isADcheckProcess;

	#endregion

	void Start()
	{
		currentPage = 0; 

		// Element i of AchievementItemArray is paired with Abilitys[i], so Abilitys must have at
		// least as many entries as the item array.
		for(int i = 0; i < AchievementItemArray.Length; i++)
		{
			AbilityManager.Ability curAbility = AbilityManager.Abilitys[i];
			if (curAbility != null)
			{
				AchievementItemArray[i].GetComponent<Image>().sprite = curAbility.IconSprite;

				if (curAbility.isComplete() == false)
				{
					//cover on;
					AchievementItemArray[i].CoverBk.gameObject.SetActive(true);

				}
				else
				{
					//cover off;
					AchievementItemArray[i].CoverBk.gameObject.SetActive(false);
				}
			}			
		}
	}

	/// <summary>
	/// Pages are 1-based and panel _page-1 is the only one left active. Prev and Next clamp to
	/// 1..page_Max, and only values below 1 are rejected here.
	/// </summary>
	private void SetPage(int _page)
	{
		int arrayIndex = _page - 1;

		if (arrayIndex < 0)
		{
			Debug.LogWarning("Set page index is error. page:" + _page.ToString());
			return;
		}

		page = _page;
		currentPage = _page;

		// page panel on/off
		for(int i = 0; i < AchievementPanelArray.Length; i++)
		{
			if (i == arrayIndex)
			{
				AchievementPanelArray[i].SetActive(true);
			}
			else
			{
				AchievementPanelArray[i].SetActive(false);
			}
		}

		PageNum.text = _page.ToString() + " / " + page_Max.ToString();

		HideAchievementInfo();
		RefreshCompleteProgress();

		// Selects the first slot of the new page so the panel is never left empty. On page 2 this
		// gives template id 18 + 1 = 19, which reads Abilitys[18].
		int defaultSlotIndex = 1;
		OnAchievementSlotClick(defaultSlotIndex);


	}

	private void HideAchievementInfo()
	{
		AchievementName.text = string.Empty;
		AchievementEffect.text = string.Empty;
		AchievementCondition.text = string.Empty;

		AchievementName.gameObject.SetActive(false);
		AchievementEffect.gameObject.SetActive(false);
		AchievementCondition.gameObject.SetActive(false);
		
		SetDiamondPrice(0);
		// Must come after SetDiamondPrice(0), which turns this marker on; without this line a
		// cleared panel would show the owned marker.
		AllreadyGet.gameObject.SetActive(false);

	}

	/// <summary>
	/// A positive price shows the diamond icon, the "x" price text (30 becomes "x30") and the buy
	/// button. Zero or less hides all of them and shows the owned marker instead.
	/// </summary>
	private void SetDiamondPrice(int price)
	{
		if (price > 0)
		{
			ImageDiamond.gameObject.SetActive(true);
			DiamondPrice.text = "x" + price.ToString();
			DiamondPrice.gameObject.SetActive(true);
			BuyButton.gameObject.SetActive(true);
			AllreadyGet.gameObject.SetActive(false);
		}
		else
		{
			ImageDiamond.gameObject.SetActive(false);
			DiamondPrice.text = string.Empty;
			DiamondPrice.gameObject.SetActive(false);
			BuyButton.gameObject.SetActive(false);
			AllreadyGet.gameObject.SetActive(true);
		}
	}

	private void RefreshCompleteProgress()
	{
		int totalComplateAch = 0;
		// The page covers the half-open range [start, end): page 3 counts indices 36 through 53.
		int startIndex = (page - 1) * page_SlotCount;
		int endIndex = page * page_SlotCount;

		for(int i = startIndex; i < endIndex; i++)
		{
			AbilityManager.Ability curAbility = AbilityManager.Abilitys[i];
			if (curAbility.isComplete() == true)
			{
				totalComplateAch++;
			}
		}

		AchievementProgress.text = totalComplateAch.ToString() + "/" + page_SlotCount.ToString();


		// A non-zero value under "Puzzle_<page>" means the page reward has been claimed.
		// PlayerPrefs.GetInt returns 0 for a missing key, so new pages start as unclaimed.
		string keyName = "Puzzle_" + page.ToString();
		int isComplete = PlayerPrefs.GetInt(keyName);

		if (isComplete != 0)
		{
			//puzzle Image Btn.on
			PuzzleImageBtn.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/Achievement/achievement_all_open");
		}
		else
		{
			//puzzle Image Btn.off
			PuzzleImageBtn.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/Achievement/achievement_all");
		}
	}

	/// <summary>
	/// Only ever moves the panel to the owned state when the shown ability has completed; it never
	/// brings the buy button back.
	/// </summary>
	private void RefreshShowAbility()
	{
		if (showing_ability == null)
		{
			return;
		}

		if (showing_ability.isComplete() == true)
		{
			SetDiamondPrice(0);
		}
	}

	void Update()
	{
		if (UI.isOnJamusePopup() == true)
		{
			return;
		}

		ButtonRect.x = Screen.width * transform.position.x;
		if (Input.GetMouseButtonDown(0) && ButtonRect.Contains(Input.mousePosition))
			isAppearButtonDown = true;
		
		
		// A toggle needs both the press and the release inside ButtonRect. A release outside
		// leaves isAppearButtonDown set until a later release inside.
		if (Input.GetMouseButtonUp(0) && isAppearButtonDown && ButtonRect.Contains(Input.mousePosition))
		{
			// Opens only when the panel is hidden and no other menu is open; in every other case
			// this press closes it.
			if (!isShow && !UI.isOnMenu())
				SetMenu(true);
			else
				SetMenu(false);
			
			isAppearButtonDown = false;
		}
		
		if(isnewAbility)
		{
			rot_angle += 2.0f;
			if (rot_angle > 360.0f)
				rot_angle = 0;
		}
	}

	public void OnCloseBtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}

		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}

		SetMenu(false);
	}

	/// <summary>
	/// index is 1-based within the page, and templateId is 1-based across all pages. For example,
	/// page 2 slot 5 gives 18 + 5 = 23, which reads Abilitys[22] and table entry 23.
	/// </summary>
	public void OnAchievementSlotClick(int index)
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}

		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}
		
		int templateId = 0;
		
		if (currentPage > 1)
		{
			templateId = ((currentPage - 1) * page_SlotCount) + index ;
		}
		else
		{
			templateId = ((currentPage - 1) * page_SlotCount) + index;
		}
		
		if (templateId < 0 || templateId > achievementMax)
		{
			Debug.LogWarning("Achievement index is error. index:" + templateId.ToString());
			return;
		}

		AbilityManager.Ability curAbility = AbilityManager.Abilitys[templateId - 1];
		if (curAbility != null)
		{
			showing_ability = curAbility;

			AchievementTemplate curAchTemplate = AchievementTable.GetSingleton().Get((uint)templateId);
			if (curAchTemplate == null)
			{
				Debug.LogWarning("Get achievement template failed templateId:" + templateId.ToString());
				return;
			}

			AchievementName.text = "成就名称：" + curAchTemplate.mName;
			AchievementEffect.text = "提升效果：" + curAchTemplate.mEffectDes;
			AchievementCondition.text = "获取条件：" + curAchTemplate.mUnlockDes;

			AchievementName.gameObject.SetActive(true);
			AchievementEffect.gameObject.SetActive(true);
			AchievementCondition.gameObject.SetActive(true);

			// An incomplete ability shows its table price and the buy button, and a complete one
			// shows the owned marker.
			if (curAbility.isComplete() == false)
			{
				//not complate;
				SetDiamondPrice((int)curAchTemplate.mBuyPriceDiamond);
			}
			else
			{
				//complate
				SetDiamondPrice(0);
			}
						
		}
	}

	public void OnPrevBtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}

		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}		

		// The clamp keeps the page within 1..6. On page 1, Prev re-runs SetPage(1), which resets
		// the info panel to slot 1.
		page = Mathf.Clamp(page - 1, 1, page_Max);
		SetPage(page);
	}

	public void OnNextBtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}

		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}		

		page = Mathf.Clamp(page + 1, 1, page_Max);
		SetPage(page);
	}

	public void OnAdAwardBtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}

		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}

		// A non-null SlotImg means a draw animation is still showing, so a second draw cannot
		// start over it.
		if (SlotImg == null)
		{
			SetSlot(0);
		}
	}

	/// <summary>
	/// The 10, 15 and 25 buttons pick treasure boxes 1, 2 and 3. SetSlot maps each box to both its
	/// price and its 18-ability range.
	/// </summary>
	public void OnDiamond10BtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}
		
		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}		
	
		//Do jam. Treasure 获得.
		if (SlotImg == null)
		{
			SetSlot(1);
		}
	}

	public void OnDiamond15BtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}
		
		if (mSlotStart == true)
		{
			return;
		}
	
		if (UI.isOnJamusePopup() == true)
		{
			return;
		}		
	
		//Do jam. Treasure 获得.
		if (SlotImg == null)
		{
			SetSlot(2);
		}
	}

	public void OnDiamond25BtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}
		
		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}		
	
		//Do jam. Treasure 获得.
		if (SlotImg == null)
		{
			SetSlot(3);
		}
	}
	
	public void OnBuyAchievementBtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}
		
		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}

		if (showing_ability != null)
		{
			if (showing_ability.isComplete() == false)
			{
				// Recovers the 1-based template id from the ability's position in the list, the
				// same mapping OnAchievementSlotClick uses.
				int templateId = AbilityManager.Abilitys.IndexOf(showing_ability) + 1;
				AchievementTemplate curAchTemplate = AchievementTable.GetSingleton().Get((uint)templateId);

				if (curAchTemplate == null)
				{
					Debug.LogWarning("Get achievement template failed templateId:" + templateId.ToString());
					return;
				}

				string priceAmount  = curAchTemplate.mBuyPriceDiamond.ToString();
				int quality = (int)curAchTemplate.mQuality;
				if (moneymanager.CompareStr(moneymanager.GetJam(),priceAmount))
				{
					// The delegate runs only if the player confirms the popup. Subtracting the
					// price, completing the ability and saving all happen inside that
					// confirmation.
					UI.SetJamUsePopup(delegate(){
							
						moneymanager.SubJam(priceAmount);
						showing_ability.LoadData(100f);
						SetAbilityAlarm(showing_ability);
						closenode = true;

						// showing_ability was non-null, so SetAbilityAlarm queued the bought
						// ability instead of showing it. Taking the head of the queue makes it the
						// one the completion popup shows, as long as nothing else was already
						// waiting.
						showing_ability = new_ability.Dequeue() as AbilityManager.Ability;

						moneymanager.instance.SaveDate();
						AbilityManager.Instance.SaveData();
					},priceAmount,"", true);
				}
				else
				{
					TipsShow.GetSingleton().ShowTipsTwo(TipsShow.GetSingleton().shopTips, new TipsShow.OnOkBtnClickHandler(GotoShopOk), null);
				}
			}
		}
	}

	private void GotoShopOk()
	{
		UI.OpenMenu3();

	}

	public void OnPuzzleCompleteBtnClick()
	{
		if (AchievementCompleteUI.gameObject.activeSelf == true)
		{
			return;
		}
		
		if (mSlotStart == true)
		{
			return;
		}

		if (UI.isOnJamusePopup() == true)
		{
			return;
		}		
	
		int totalComplateAch = 0;
		int startIndex = (page - 1) * page_SlotCount;
		int endIndex = page * page_SlotCount;

		for(int i = startIndex; i < endIndex; i++)
		{
			AbilityManager.Ability curAbility = AbilityManager.Abilitys[i];
			if (curAbility.isComplete() == true)
			{
				totalComplateAch++;
			}
		}

		// The reward needs all 18 slots of the current page, counted the same way as in
		// RefreshCompleteProgress.
		if (totalComplateAch==page_SlotCount)
		{
			string keyName = "Puzzle_" + page.ToString();
			int isGetTreasure = PlayerPrefs.GetInt(keyName);

			if (isGetTreasure != 0)
			{
				UI.SetMessage("奖励已领取");
				return;
			}

			// Each page has its own drop entry: page 2 reads drop template 62.
			int dropTempleteID = 60 + page;

			DropsTemplate curDropTemplate = DropsTable.GetSingleton().Get((uint)dropTempleteID);
			if (curDropTemplate == null)
			{
				Debug.LogWarning("Get drops table template failed templateId:" + dropTempleteID.ToString());
				return;
			}
			
			ItemTemplate curItemTemplate = ItemTable.GetSingleton().Get(curDropTemplate.mItemId);
			if (curItemTemplate == null)
			{
				Debug.LogWarning("Get item template failed templateId:" + curDropTemplate.mItemId.ToString());
				return;
			}

			string priceAmount = curDropTemplate.mCount.ToString();

			RwdTipsUI.rwdIcon.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + curItemTemplate.mIcon);
			RwdTipsUI.TextCount.text = "X" + priceAmount;

			moneymanager.AddJam(priceAmount);

			moneymanager.instance.SaveDate();

			// The claim flag is written only after the jam has been added and saved, which marks
			// this page's reward as taken.
			PlayerPrefs.SetInt(keyName, 1);

			PuzzleImageBtn.sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/Achievement/achievement_all_open");

			RwdTipsUI.gameObject.SetActive(true);
		}
		else
		{
			UI.SetMessage("解锁所有拼图后可开启");
		}
	}

	public void SetMenu(bool _val)
	{
		// Opening or closing is refused while a completion announcement or a draw animation is on
		// screen.
		if (isnewAbility || SlotImg != null)
			return;
		
		moneyapear.Instance.ClearPlusMoney();
		
		currentPage = 0;
		
		if (!_val && showing_ability != null)
			showing_ability = null;
		// The GUITexture children move by 6 in z only on a real change of state, so repeated calls
		// with the same value do not add up.
		if (isShow != _val)
		{
			GUITexture[] gts = GetComponentsInChildren<GUITexture>();
			foreach(GUITexture gt in gts)
				gt.transform.localPosition += new Vector3(0, 0, (_val ? 6 : -6));
		}

		isShow = _val;

		// Opening always starts at page 1; SetPage also sets currentPage back from the 0 assigned
		// above.
		if(isShow == true)
		{
			AchievementBk.SetActive(true);
			SetPage(1);
		}
		else
		{
			AchievementBk.SetActive(false);
		}
		
		if(isShow)
		{
			UpdateCompleteRate();
		}
	}

	void SetSlotButtonLabel()
	{

	}

	void UpdateCompleteRate()
	{
	}

	void OnGUI()
	{
		if (showing_ability != null && isnewAbility == true)
			NewAbilityGUI();

		GUI_Slot();
	}

	/// <summary>
	/// Rebuilt on every OnGUI call while the announcement lasts. Activating the popup makes every
	/// button handler return early until OnAchievementCompletedCloseBtn hides it.
	/// </summary>
	public void NewAbilityGUI()
	{
		if (showing_ability != null)
		{
			int templateId = AbilityManager.Abilitys.IndexOf(showing_ability) + 1;
			AchievementTemplate curAchTemplate = AchievementTable.GetSingleton().Get((uint)templateId);
			if (curAchTemplate == null)
			{
				Debug.LogWarning("Get achievement template failed templateId:" + templateId.ToString());
				return;
			}

			AchievementCompleteUI.Name.text = curAchTemplate.mName;
			AchievementCompleteUI.Effect.text = "提升效果：" + curAchTemplate.mEffectDes;
			AchievementCompleteUI.Condition.text = "获取条件：" + curAchTemplate.mUnlockDes;

			AchievementCompleteUI.Icon.sprite = showing_ability.IconSprite;
			AchievementCompleteUI.gameObject.SetActive(true);
		}
	}

	public void OnAchievementCompletedCloseBtn()
	{
		AchievementCompleteUI.gameObject.SetActive(false);
		
		// Each close shows the next queued ability with its sound. Only when the queue is empty
		// does the announcement end and Time.timeScale return to 1.
		if (new_ability.Count != 0)
		{
			showing_ability = new_ability.Dequeue() as AbilityManager.Ability;

			NewAbilitySound.Play();
		}
		else
		{
			isnewAbility = false;
			showing_ability = null;
			//end time
			closenode = true;

			Time.timeScale = 1;
		}
	}

	public void SetAbilityAlarm(AbilityManager.Ability _aby, bool outCome = false) 
	{
		bool first = false;
		// The first completion, with nothing on screen, plays the sound and shows at once; later
		// ones wait in new_ability.
		if (showing_ability == null)
		{
			first = true;
			showing_ability = _aby;
			NewAbilitySound.Play();
		}
		else
			new_ability.Enqueue(_aby);
		
		// Requires the ability's list position to fall inside AchievementItemArray, because the
		// cover at that index is removed.
		AchievementItemArray[AbilityManager.Abilitys.IndexOf (_aby)].CoverBk.gameObject.SetActive(false);

		isnewAbility = true;
		AbilityManager.OnAbilityComplete();
		UpdateCompleteRate();

		// Only in the queued case does the panel's current ability get refreshed to its owned
		// state.
		if (first == false) {
			RefreshShowAbility();
		}

		RefreshCompleteProgress();
	}

	void SetSlot(int _index)
	{
		// Box _index covers abilities [_index*18, _index*18+18): box 2 checks indices 36 through
		// 53.
		int achIndex = _index * page_SlotCount;
		bool allComplete = true;
		for(int i = achIndex; i < (achIndex + page_SlotCount); i++)
		{
			AbilityManager.Ability aby = AbilityManager.Abilitys[i];
			if (aby.isComplete() == false)
			{
				allComplete = false;
				break;
			}
		}
		
		if (allComplete == true)
		{
			UI.SetPopup("在抽奖中获得了所有宝物。");
		}
		else
		{
			bool isUseAd = false;

			if (isUseAd == true)
			{
				if (isADcheckProcess == false)
				{
					StartCoroutine(RequestSlotAD(_index));
				}
			}
			else
			{
				//Do Check.
				string priceAmount = string.Empty;
			

				// Prices by box are 5, 10, 15 and 25, as strings for moneymanager. An index
				// outside 0..3 leaves the price empty.
				switch(_index)
				{
					case 0:
						priceAmount = "5";
						break;
					
					case 1:
						priceAmount = "10";
						break;
					
					case 2:
						priceAmount = "15";
						break;

					case 3:
						priceAmount = "25";
						break;
				}

				// Too little jam shows a shop tip whose OK button opens the shop through
				// GotoShopOk.
				if (moneymanager.CompareStr(moneymanager.GetJam(),priceAmount))
				{
					UI.SetJamUsePopup(delegate(){
							
						moneymanager.SubJam(priceAmount);
						StartCoroutine(SlotStart(_index));

					},priceAmount,string.Empty, true);

				}
				else
					TipsShow.GetSingleton().ShowTipsTwo(TipsShow.GetSingleton().shopTips, new TipsShow.OnOkBtnClickHandler(GotoShopOk), null);					

			}
		}
	}

	void GUI_Slot()
	{
		if (SlotImg == null)
			return;

		// Dims the whole screen with blackBG at half alpha, then restores the colour so that later
		// GUI draws are not tinted.
		GUI.color = new Color(1, 1, 1, 0.5f);
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), blackBG);
		GUI.color = Color.white;

		// Draws a 300*slot_scale square centred on (320, 568) in ScreenRateUI units and offset by
		// the shake values. At scale 1 with no shake, its corner sits at (170, 418).
		GUI.DrawTexture(ScreenRateUI.mRect(320f - (150.0f * slot_scale) + slot_shake_x, 568.0f - (150.0f * slot_scale) - slot_shake_y, 300 * slot_scale, 300 * slot_scale), SlotImg);
	}

	#region AD

	IEnumerator RequestSlotAD(int _index)
	{
		isADcheckProcess = true;

		//Loading PopUp.Start
		UI.SetPopup("正在处理中…");

		DateTime ServerTime = DateTime.MaxValue;

		yield return null;
				
		isADcheckProcess = false;
		
		UI.SetPopup(string.Empty);

		// The callback is registered before ShowAds, so a granted reward starts the draw for the
		// same box.
		mAdsManager.Instance.OnGetRewardCallback = delegate () {
			moneymanager.AbilitySlotAdTime = ServerTime;
			StartCoroutine(SlotStart(_index));
		};

		UI.SetJamUsePopup(delegate(){
			mAdsManager.Instance.ShowAds();

		},string.Empty,"观看广告可以得到宝物！!\n是否要看广告？", true);
	}

	/// <summary>
	/// Runs as a coroutine. mSlotStart blocks every button handler from the start until the very
	/// end.
	/// </summary>
	IEnumerator SlotStart(int _index)
	{
		mSlotStart = true;

		int Treasure_index = 0;
		
		AbilityManager.Ability aby;

		// open list.
		while (true)
		{	
			// rand range changed for new slot.
			switch(_index)
			{
				// Random.Range with int bounds excludes the maximum, so box 1 draws from 18
				// through 35. Completed results are rolled again, and SetSlot only starts a draw
				// after finding an incomplete entry in the range.
				case 0:
					Treasure_index = UnityEngine.Random.Range(page_SlotCount*0, page_SlotCount*1);
					break;
				
				case 1:
					Treasure_index = UnityEngine.Random.Range(page_SlotCount*1, page_SlotCount*2);
					break;
				
				case 2:
					Treasure_index = UnityEngine.Random.Range(page_SlotCount*2, page_SlotCount*3);
					break;

				case 3:
					Treasure_index = UnityEngine.Random.Range(page_SlotCount*3, page_SlotCount*4);
					break;

			}

			aby = AbilityManager.Abilitys[Treasure_index];
			if (aby.isComplete() == true)
			{
				continue;
			}
			else
			{
				//not complate so is on  must on!.
				aby.LoadData(100f);
				break;
			}
		}

		moneymanager.instance.SaveDate();
		AbilityManager.Instance.SaveData();
		
		// hide description.
		while (true)
		{			
			// Clearing showing_ability and re-running SetPage hides the description. It also lets
			// the later SetAbilityAlarm show the drawn ability at once instead of queueing it.
			if (showing_ability != null)
			{
				showing_ability = null;
				SetPage(page);
			}
			break;
		}
		
		// TreasureBox holds four frames per box, at indices _index*4 through _index*4+3; box 3
		// uses 12 through 15.
		SlotImg = TreasureBox[_index * 4];

		float frame_timer = 0.0f;
		int frame_count = 0;
		slot_shake_x = 8;
		
		// First shake: the image flips ±8 every 0.1 s and stops after 8 flips. frame_timer is not
		// reset between phases, so leftover time carries into the next one.
		while (true)
		{
			if (frame_count > 7)
				break;
			
			frame_timer += Time.deltaTime;
			
			if (frame_timer > 0.1f)
			{
				frame_timer = 0;
				slot_shake_x = -slot_shake_x;
				frame_count++;
			}			
			yield return null;
		}
		
		frame_count = 0;
		slot_shake_x = 15;
		
		// Second shake is faster and larger: ±15 every 0.07 s, stopping after 11 flips.
		while (true)
		{
			if (frame_count > 10)
				break;
			
			frame_timer += Time.deltaTime;
			
			if (frame_timer > 0.07f)
			{
				frame_timer = 0;
				slot_shake_x = -slot_shake_x;
				frame_count++;
			}			
			yield return null;
		}
		
		frame_count = 0;
		slot_shake_x = 0;
		
		yield return new WaitForSeconds(0.05f);
		
		// Every 0.2 s this step shows frames 1 to 3 of the box. It ends on the fifth tick, about
		// one second after it starts.
		while (true)
		{
			if (frame_count > 4)
				break;
			
			frame_timer += Time.deltaTime;
			
			if (frame_timer > 0.2f)
			{
				frame_timer = 0;
				frame_count++;
				
				switch (frame_count)
				{
				case 1:
					SlotImg = TreasureBox[(_index * 4) + 1];
					break;
				case 2:
					SlotImg = TreasureBox[(_index * 4) + 2];
					break;
				case 3:
					SlotImg = TreasureBox[(_index * 4) + 3];
					break;
				case 4:
					slot_shake_y = 0;
					break;
				}
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(1.0f);
		
		// off to all.
		SlotImg = null;
		slot_shake_x = 0;
		slot_shake_y = 0;
		slot_scale = 1;
		mSlotStart = false;

		// The announcement comes after SlotImg is cleared, so the popup is not drawn under the box
		// image.
		SetAbilityAlarm(aby, false);
		
		yield return null;
	}

	#endregion


	//For action block.
	public bool isOnUI()
	{
		// Reports the panel as busy while the menu is open or completions are still being
		// announced.
		return isShow || isnewAbility;
	}
}
