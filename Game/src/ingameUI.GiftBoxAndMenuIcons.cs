/*
 * Runs the gift box, the timed item pickup and the roulette panels of the in-game UI, and builds
 * menu icons on demand. The gift coroutines post JSON to the game API through WWW and parse the
 * reply with SimpleJSON. They update the status text (Option_Restore_Message), GiftBox_List, the
 * ticker and the moneymanager balances. RequestReceiveItem keeps its countdown both in PlayerPrefs
 * and in charactercontrol.ItemReceive_EndTime. Its wish outcomes set Rullet_RodLevelup_val, which
 * GUI_RulletRodSelect spends and then resets to -1. GetMenu1Icon builds high icon indices from
 * lower ones and caches every result in Menu1_Icons.
 */
using UnityEngine;

using SimpleJSON;
using System.Collections;
using System.Text;
using System.Collections.Generic;

using ProtocolEnums;
using Ticker;

public partial class ingameUI : MonoBehaviour {

	/// <summary>
	/// Fetches the gift list. Game time is paused and the menu state set before the request, and
	/// nothing in this method restores timeScale.
	/// </summary>
	private IEnumerator RequestGiftBox()
	{
		Time.timeScale = 0f;
		mState = MenuState.GiftBox;

		// The waiting text stays up until the reply is handled, and both branches below replace
		// it.
		Option_Restore_Message = Option_Restore_Message_Wait;

		JSONClass jsonParam = new JSONClass();
		jsonParam["requestProtocol"] = "protocolGiftListR";
		jsonParam["userID"] = NetworkConstant.GetUserID();
		WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, Encoding.UTF8.GetBytes(jsonParam.ToString()));

		yield return w;

		// On a transport error only the failure text is set; the ticker, war count and rank time
		// are left untouched.
		if (w.error != null)
		{
			Debug.Log("on error: " + w.error);
			Option_Restore_Message = Option_Restore_Message_Fail;
		} else
		{
			Debug.Log ("on request giftbox: " + w.text );

			JSONNode dataRoot = JSONArray.Parse(w.text);
			// The body has already been read into dataRoot, so the request object is not needed
			// past this point.
			w.Dispose();

			if (dataRoot[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
			{
				// An empty list shows the "none" text, and a non-empty list clears the text so the
				// list itself is shown. On a non-success code the server's message is shown
				// instead, and the previous GiftBox_List is kept.
				GiftBox_List = dataRoot["giftList"].AsArray;
				if (GiftBox_List.Count == 0)
				{
					Option_Restore_Message = Option_Restore_Message_None;
				} else
				{
					Option_Restore_Message = string.Empty;
				}
			} else
			{
				Option_Restore_Message = dataRoot[NetworkConstant.KEY_RESULT_MESSAGE];
			}

			// The ticker, war count and server time are read whatever the result code was, as long
			// as the transport succeeded.
			if(dataRoot["tickerList"] != null)
			{
				TickerManager.SetMessages( dataRoot["tickerList"].AsArray );
			}

			// Started as its own coroutine and not awaited, so this method finishes without
			// waiting for it.
			StartCoroutine( RefreshWarCount( dataRoot["moneyWarCount"] ) );

			RankUI.SetRankWarScoreState( dataRoot["currentTimeAtServer"].AsDouble );
		}
	}

	/// <summary>
	/// Claims one gift by its idx. On success it credits the amount according to the gift type and
	/// replaces GiftBox_List with the list the server sends back. Unlike RequestGiftBox it changes
	/// neither timeScale nor mState.
	/// </summary>
	private IEnumerator RequestReceiptGift(double _idx)
	{
		Option_Restore_Message = Option_Restore_Message_Wait;

		JSONClass jsonParam = new JSONClass();
		jsonParam["requestProtocol"] = "protocolGiftListU";
		jsonParam["userID"] = NetworkConstant.GetUserID();
		jsonParam["idx"].AsDouble = _idx;

		WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_URL, Encoding.UTF8.GetBytes(jsonParam.ToString()));
		
		yield return w;
		
		if (w.error != null)
		{
			Debug.Log("on error: " + w.error);
			Option_Restore_Message = Option_Restore_Message_Fail;
		} else
		{
			Debug.Log ("on request receipt gift: " + w.text );
			
			JSONNode dataRoot = JSONArray.Parse(w.text);
			w.Dispose();
			
			if (dataRoot[NetworkConstant.KEY_RESULT_CODE].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS)
			{
				// The amount stays a string because the moneymanager adders shown here take
				// numeric strings.
				string get_amount = dataRoot["数量"];

				if (dataRoot["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_GEM)
				{
					moneymanager.AddJam(get_amount);
				} else if (dataRoot["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MINIGAME)
				{
					PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, get_amount);
				} else if (dataRoot["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MONEY)
				{
					// A money amount may arrive as "digits,zeroCount", which is expanded by
					// appending zeros. For example "12,3" becomes "12000", and "7,0" stays "7". An
					// amount with no comma is used as it is.
					if(get_amount.IndexOf(',') != -1)
					{
						string[] getmoney_data = get_amount.Split(',');
						string getmoney = getmoney_data[0];
						int add_length = System.Convert.ToInt32(getmoney_data[1]);
						for(int i=0; i<add_length; ++i)
						{
							getmoney = getmoney + "0";
						}
						get_amount = getmoney;
					}
					moneymanager.AddMoney(get_amount);
				} else if (dataRoot["礼物种类"].AsInt == NetworkConstant.GIFT_TYPE_MPS)
				{
					// MPS amounts use the same "digits,zeroCount" form as money.
					if(get_amount.IndexOf(',') != -1)
					{
						string[] getmoney_data = get_amount.Split(',');
						string getmoney = getmoney_data[0];
						int add_length = System.Convert.ToInt32(getmoney_data[1]);
						for(int i=0; i<add_length; ++i)
						{
							getmoney = getmoney + "0";
						}
						get_amount = getmoney;
					}
					moneymanager.AddMPS(get_amount);
				}
				
				// A type that matches none of the four constants credits nothing, but the message
				// and list are still updated.
				Option_Restore_Message = dataRoot[NetworkConstant.KEY_RESULT_MESSAGE];

				GiftBox_List = dataRoot["giftList"].AsArray;
			} else
			{
				Option_Restore_Message = dataRoot[NetworkConstant.KEY_RESULT_MESSAGE];
			}
			
			if(dataRoot["tickerList"] != null)
			{
				TickerManager.SetMessages( dataRoot["tickerList"].AsArray );
			}
		}
	}

	/// <summary>
	/// Uses a single stored end time, where 0 means no countdown is running. A call with no
	/// countdown starts one. A call before the end shows the remaining time. A call at or after the
	/// end clears the countdown and grants one random reward.
	/// </summary>
	private IEnumerator RequestReceiveItem()
	{
		SetPopup("请稍后！");

		// Lets one frame pass after the waiting popup is set, before the rest runs.
		yield return null;

		if (charactercontrol.ItemReceive_EndTime == 0)
		{
			// Whole minutes by integer division, so a receive time of 1800 seconds shows 30.
			SetPopup(string.Format("我去去就会哦！! 需要{0}分钟 ，耐心等待哦！", charactercontrol.Instance.GetSubBonusItemReceiveTime()/60));

			// The end time is written both to PlayerPrefs and to the static field, and later
			// checks read the field. The two must be changed together, as both branches here do.
			int itemendtime = moneymanager.get_time_stamp(System.DateTime.Now) + charactercontrol.Instance.GetSubBonusItemReceiveTime();
			PlayerPrefs.SetInt(charactercontrol.Receive_EndTime, itemendtime );
			charactercontrol.ItemReceive_EndTime = itemendtime;
		}
		else 
		{
			int newtime = moneymanager.get_time_stamp(System.DateTime.Now);

			if(charactercontrol.ItemReceive_EndTime <= newtime)
			{
				// Clearing the countdown before the roll means the same timer cannot pay out
				// twice.
				PlayerPrefs.SetInt(charactercontrol.Receive_EndTime, 0 );
				charactercontrol.ItemReceive_EndTime = 0;

				int ran_val = -1;
				// Random.Range with int bounds excludes the maximum, so each draw is 1 to 7.
				// Outcome 3 is redrawn unless a rod level-up is possible. Outcome 4 is redrawn
				// when no eligible character can still level. Outcomes 1, 2, 5, 6 and 7 are
				// accepted at once, so the loop always ends.
				while(true)
				{
					ran_val = UnityEngine.Random.Range(1, 8);
					if(ran_val == 3)
					{
						if(charactercontrol.Instance.isCanRodLevelup()) break;
					}
					else if(ran_val == 4)
					{
						// Stays true unless some sub character outside indices 5 to 7, with an
						// unlocked rod (level not -1), is below level 200. If no character
						// qualifies, it stays true and outcome 4 is redrawn.
						bool isLimited = true;
						for(int i=0; i<charactercontrol.Instance.GetMaxSubCharacter(); ++i)
						{
							if(i == 5 || i == 6 || i == 7) continue;
							if(charactercontrol.Instance.GetSubRodLevel(i) == -1) continue;

							if(charactercontrol.Instance.GetSubCharLevel(i) != 200)
							{
								isLimited = false;
								break;
							}
						}

						if(isLimited == false) break;
					}
					else break;
				}

				string result_message = string.Empty;

				switch(ran_val)
				{
				case 0:
					Money before_money = moneymanager.GetMoney();
					
					int reward_ranval = UnityEngine.Random.Range(0, 3);
					float reward_rate = 1f;
					if(reward_ranval == 0) reward_rate = 0.2f;
					else if(reward_ranval == 1) reward_rate = 0.5f;
					else if(reward_ranval == 2) reward_rate = 1f;
					
					Money get_money = moneymanager.MulNumString(moneymanager.GetMoney(), reward_rate);
					
					moneymanager.AddMoney(get_money);
					
					result_message =
						string.Format("从银行偷来点钱!\n\n" +
						              "{0} + {1} = {2}", moneymanager.NumToWon(before_money), moneymanager.NumToWon(get_money), moneymanager.NumToWon(moneymanager.GetMoney()));
					SetPopup(result_message);
					break;
				case 1:
					Money before_mps = moneymanager.GetMPS();

					// The bonus is 20%, 50% or 100% of the root MPS, not of the current MPS. The
					// shown gain is measured as the after value minus the before value.
					int ranval = UnityEngine.Random.Range(0, 3);
					float rate = 1f;
					if(ranval == 0) rate = 0.2f;
					else if(ranval == 1) rate = 0.5f;
					else if(ranval == 2) rate = 1f;

					moneymanager.AddMPS(moneymanager.MulNumString(moneymanager.GetRootMPS(), rate));
					
					result_message =
						string.Format("捡到了打滚的魔法饮料!\n\n" +
						              "{0} + {1} = {2}", moneymanager.NumToWon(before_mps), moneymanager.NumToWon(moneymanager.SubNumString(moneymanager.GetMPS(), before_mps)), moneymanager.NumToWon(moneymanager.GetMPS()));
					
					SetPopup(result_message);
					break;
				case 2:
					int before_floor = BuildLayer.Floor;
					
					// Build levels of 1, 2 or 5 are shown times 10 as floors. For example, level 5
					// from floor 3 reads "30 + 50 = Floor*10". before_floor is captured before
					// SetLevelUp changes it.
					int ranval2 = UnityEngine.Random.Range(0, 3);
					int level = 1;
					if(ranval2 == 0) level = 1;
					else if(ranval2 == 1) level = 2;
					else if(ranval2 == 2) level = 5;
					
					BuildLayer.Instance.SetLevelUp(level);

					result_message = 
						string.Format("偷来了几张地契!\n" + 
						              "应该能盖 {0}层!\n\n" + 
						              "{1}层 + {0}层 = {2}层", level * 10, before_floor * 10, BuildLayer.Floor * 10 );
					
					SetPopup(result_message);
					break;
				case 3:   // 마법봉 생성 소원
					// A rod wish shows no text, and grants one rod level that the rod selection
					// panel spends on the next upgrade click.
					SetPopup(string.Empty);
					Rullet_RodLevelup_val = 1;
					break;
				case 4:   // 소원
					// A character-level wish shows no text and only raises
					// isPointRullet_CharLevelup for other UI to act on.
					SetPopup(string.Empty);
					isPointRullet_CharLevelup = true;
					break;
				case 5:
					string before_rulletpoint = PlayInfoManager.RulletPoint;
					
					// Adds 30, 50 or 70 roulette points through the numeric-string adder.
					int rullet_ranval = UnityEngine.Random.Range(0, 3);
					string rullet_get_val = "0";
					if(rullet_ranval == 0) rullet_get_val = "30";
					else if(rullet_ranval == 1) rullet_get_val = "50";
					else if(rullet_ranval == 2) rullet_get_val = "70";
					
					PlayInfoManager.RulletPoint = moneymanager.AddNumString(PlayInfoManager.RulletPoint, rullet_get_val);
					
					result_message = 
						string.Format("抓到了飞来飞去的翅膀宝石! 狩猎好有趣哦!\n\n" +
						              "{0}个 + {1}个 = {2}个", before_rulletpoint, rullet_get_val, PlayInfoManager.RulletPoint );
					
					SetPopup(result_message);
					break;
				case 6:  // 잼
					
					string before_jam = moneymanager.GetJam();
					
					// Adds 5, 7 or 10 gems, and reads the gem count again afterwards for the
					// total.
					int jam_ranval = UnityEngine.Random.Range(0, 3);
					string jam_get_val = "0";
					if(jam_ranval == 0) jam_get_val = "5";
					else if(jam_ranval == 1) jam_get_val = "7";
					else if(jam_ranval == 2) jam_get_val = "10";
					
					moneymanager.AddJam(jam_get_val);
					
					result_message = 
						string.Format("快看啊，太棒了!\n捡到了宝石!!\n\n" +
						              "{0}个 + {1}个 = {2}个", before_jam, jam_get_val, moneymanager.GetJam() );
					
					SetPopup(result_message);
					break;
				case 7:
					string before_pass = PlayInfoManager.Minigame_Pass;
					
					// Adds 3, 5 or 10 minigame passes.
					int jelly_ranval = UnityEngine.Random.Range(0, 3);
					string jelly_get_val = "0";
					if(jelly_ranval == 0) jelly_get_val = "3";
					else if(jelly_ranval == 1) jelly_get_val = "5";
					else if(jelly_ranval == 2) jelly_get_val = "10";
					
					PlayInfoManager.Minigame_Pass = moneymanager.AddNumString(PlayInfoManager.Minigame_Pass, jelly_get_val);
					
					result_message = 
						string.Format("捡到了小游戏使用券!!\n\n" +
						              "{0}个 + {1}个 = {2}个", before_pass, jelly_get_val, PlayInfoManager.Minigame_Pass);
					
					SetPopup(result_message);
					break;
				}
			}
			else
			{
				// Splits the seconds left into minutes and seconds; for example, 125 shows as 2
				// minutes 5 seconds.
				int lasttime = charactercontrol.ItemReceive_EndTime - newtime;
				string strminute = string.Empty + lasttime/60;
				string strsecond = string.Empty + lasttime%60;
				SetPopup(string.Format("还需要等待 {0}分 {1}秒!\n不要催我哦!", strminute, strsecond) );
			}
		}
	}

	/// <summary>
	/// Returns a cached icon or builds it on first use, and a negative index gives null. An index
	/// at or past the Menu1_Nodes count maps to the last slot of Menu1_Icons. Indices below 55 are
	/// loaded directly from item_1_{index+1}. Higher ones are painted onto a copy of the empty icon
	/// from lower icons fetched through this same method, so those lower icons get cached as well.
	/// </summary>
	public Texture2D GetMenu1Icon(int _index)
	{
		int getindex = -1;
		if(_index < 0) return null;
		
		if(_index >= moneymanager.Menu1_Nodes.Count)
		{
			getindex = Menu1_Icons.Length - 1;
		} else
		{
			getindex = _index;
		}
		
		if(Menu1_Icons[getindex] == null)
		{
			if(getindex < 55)
			{
				Menu1_Icons[getindex] = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu1_Icon/item_1_" + (getindex + 1), false);
			} else
			{
				Texture2D half_image = null;
				Texture2D edit_image = null;
				
				Texture2D empty_icon = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu1_Icon/item_1_empty", false);
				
				// Paints onto a new texture sized like the empty template, so the loaded resource
				// itself is never changed.
				Menu1_Icons[getindex] = new Texture2D(empty_icon.width, empty_icon.height);
				Menu1_Icons[getindex].SetPixels( empty_icon.GetPixels() );
				
				// For 265 and up, the icon at index-265 is centred on the canvas (for example, 270
				// reuses icon 5). The EX overlay is then drawn along the bottom edge, centred
				// horizontally, only where the tested pixel has nonzero alpha.
				if(getindex >= 265)
				{
					half_image = GetMenu1Icon(getindex - 265);
					edit_image = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu1_Icon/item_1_EX", false);
					
					//base
					int belowx = (empty_icon.width / 2) - (half_image.width / 2);
					int belowy = (empty_icon.height / 2) - (half_image.height / 2);
					for(int belowx_index = 0; belowx_index < half_image.width; ++belowx_index)
					{
						for(int belowy_index = 0; belowy_index < half_image.height; ++belowy_index)
						{
							Menu1_Icons[getindex].SetPixel(belowx + belowx_index, belowy + belowy_index, half_image.GetPixel( belowx_index, belowy_index ));
						}
					}

					//edit
					belowx = (empty_icon.width / 2) - (edit_image.width / 2);
					
					for(int belowy_index = 0; belowy_index < edit_image.height; ++belowy_index)
					{
						for(int belowx_index = 0; belowx_index < edit_image.width; ++belowx_index)
						{
							if(edit_image.GetPixel((edit_image.width - belowx_index), belowy_index).a != 0)
							{
								Menu1_Icons[getindex].SetPixel(belowx + belowx_index, belowy_index, edit_image.GetPixel(belowx_index, belowy_index));
							}
						}
					}
				}
				else if(getindex >= 220)
				{
					half_image = GetMenu1Icon(getindex - 220);
					
					Menu1_Icons[getindex] = new Texture2D(half_image.width, half_image.height);
					
					for(int belowx_index = 0; belowx_index < half_image.width; ++belowx_index)
					{
						for(int belowy_index = 0; belowy_index < half_image.height; ++belowy_index)
						{
							Menu1_Icons[getindex].SetPixel(belowx_index, belowy_index, half_image.GetPixel(belowx_index, half_image.height - belowy_index));
						}
					}
				}
				else if(getindex >= 165)
				{
					if(getindex >= 205)
						half_image = GetMenu1Icon(109);
					else if(getindex >= 195)
						half_image = GetMenu1Icon(94);
					else
						half_image = GetMenu1Icon(83);
					
					edit_image = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu1_Icon/item_1_" + (getindex - 165 + 1), false);
					
					for(int belowx_index = 0; belowx_index < half_image.width; ++belowx_index)
					{
						for(int belowy_index = 0; belowy_index < half_image.height; ++belowy_index)
						{
							if(half_image.GetPixel(half_image.width - belowx_index, half_image.height - belowy_index).a != 0)
							{
								Menu1_Icons[getindex].SetPixel(belowx_index, empty_icon.height - belowy_index, half_image.GetPixel(half_image.width - belowx_index, half_image.height - belowy_index));
							}
							if(half_image.GetPixel(belowx_index, half_image.height - belowy_index).a != 0)
							{
								Menu1_Icons[getindex].SetPixel(belowx_index, empty_icon.height - belowy_index, half_image.GetPixel(belowx_index, half_image.height - belowy_index));
							}
						}
					}
					
					
					int belowx = (empty_icon.width / 2) - (edit_image.width / 2);
					int belowy = (empty_icon.height / 2) - (edit_image.height / 2);
					// The overlay is centred and tinted by a per-channel colour multiply: from 195
					// the blue channel is raised, and below 195 the red channel is.
					for(int edit_y_index = 0; edit_y_index < edit_image.height; ++edit_y_index)
					{
						for(int edit_x_index = 0; edit_x_index < edit_image.width; ++edit_x_index)
						{
							if(edit_image.GetPixel(edit_x_index, edit_y_index).a != 0)
							{
								Menu1_Icons[getindex].SetPixel(belowx + edit_x_index, belowy + edit_y_index, edit_image.GetPixel(edit_x_index, edit_y_index) 
								                               * (getindex >=195 ? new Color(0.9f,0.9f,1.5f) : new Color(1.5f,0.9f,0.9f)));
							}
						}
					}
					
				} else if(getindex >= 110)
				{
					if(getindex >= 150)
						half_image = GetMenu1Icon(109);
					else if(getindex >= 139)
						half_image = GetMenu1Icon(94);
					else
						half_image = GetMenu1Icon(83);
					
					edit_image = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu1_Icon/item_1_" + (getindex - 110 + 1), false);
					
					for(int belowx_index = 0; belowx_index < half_image.width; ++belowx_index)
					{
						for(int belowy_index = 0; belowy_index < half_image.height; ++belowy_index)
						{
							Menu1_Icons[getindex].SetPixel(belowx_index, empty_icon.height - belowy_index, half_image.GetPixel(belowx_index, half_image.height - belowy_index));
						}
					}
					
					int belowx = (empty_icon.width / 2) - (edit_image.width / 2);
					int belowy = (empty_icon.height / 2) - (edit_image.height / 2);
					for(int edit_y_index = 0; edit_y_index < edit_image.height; ++edit_y_index)
					{
						for(int edit_x_index = 0; edit_x_index < edit_image.width; ++edit_x_index)
						{
							if(edit_image.GetPixel(edit_x_index, edit_y_index).a != 0)
							{
								Menu1_Icons[getindex].SetPixel(belowx + edit_x_index, belowy + edit_y_index, edit_image.GetPixel(edit_x_index, edit_y_index));
							}
						}
					}
					
				} else
				{
					half_image = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu1_Icon/item_1_" + (getindex - 55 + 1), false);
					edit_image = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu1_Icon/item_1_" + ((getindex < 84) ? "29" : (getindex < 95 ? "40" : "55")), false);
					
					for(int belowx_index = 0; belowx_index < half_image.width; ++belowx_index)
					{
						for(int belowy_index = 0; belowy_index < half_image.height; ++belowy_index)
						{
							Menu1_Icons[getindex].SetPixel(belowx_index, empty_icon.height - belowy_index, half_image.GetPixel(belowx_index, half_image.height - belowy_index));
						}
					}
					
					for(int edit_y_index = 0; edit_y_index < edit_image.height; ++edit_y_index)
					{
						for(int edit_x_index = 0; edit_x_index < edit_image.width; ++edit_x_index)
						{
							if(edit_image.GetPixel((edit_image.width - edit_x_index), edit_y_index).a != 0)
							{
								Menu1_Icons[getindex].SetPixel(empty_icon.width - edit_x_index, edit_y_index, edit_image.GetPixel((edit_image.width - edit_x_index), edit_y_index));
							}
						}
					}
				}
				
				// SetPixel changes reach the GPU only after Apply, so every composed icon is
				// applied once here. Icons loaded directly skip this step.
				Menu1_Icons[getindex].Apply();
			}
		}
		
		return Menu1_Icons[getindex];
	}
	
	/// <summary>
	/// Icons repeat every 80 indices, with the 80-wide band removed. For example, 345 returns slot
	/// 25. Any index of 560 or more only has 560 subtracted.
	/// </summary>
	public Texture2D GetMenu2Icon(int _index)
	{
		if(_index < 0)
		{
			return null;
		} else if(_index >= 560)
		{
			return Menu2_Icons[_index - 560];
		} else if(_index >= 480)
		{
			return Menu2_Icons[_index - 480];
		} else if(_index >= 400)
		{
			return Menu2_Icons[_index - 400];
		} else if(_index >= 320)
		{
			return Menu2_Icons[_index - 320];
		} else if(_index >= 240)
		{
			return Menu2_Icons[_index - 240];
		} else if(_index >= 160)
		{
			return Menu2_Icons[_index - 160];
		} else if(_index >= 80)
		{
			return Menu2_Icons[_index - 80];
		} else
		{
			return Menu2_Icons[_index];
		}
	}

	/// <summary>
	/// Picks the extra image by 80-wide band. Indices below 160, negatives included, share slot 0,
	/// and every index from 560 up uses slot 6.
	/// </summary>
	public Texture2D GetMenu2Extra(int _index)
	{
		if(_index >= 560)
		{
			return Menu2_Extras[6];
		} else if(_index >= 480)
		{
			return Menu2_Extras[5];
		} else if(_index >= 400)
		{
			return Menu2_Extras[4];
		} else if(_index >= 320)
		{
			return Menu2_Extras[3];
		} else if(_index >= 240)
		{
			return Menu2_Extras[2];
		} else if(_index >= 160)
		{
			return Menu2_Extras[1];
		} else
		{
			return Menu2_Extras[0];
		}
	}

	/// <summary>
	/// A negative index gives null, and any other index goes straight into Menu3_Icons.
	/// </summary>
	public Texture2D GetMenu3Icon(int _index)
	{
		if(_index < 0)
		{
			return null;
		} else
		{
			return Menu3_Icons[_index];
		}
	}

	/// <summary>
	/// Draws one of two daily roulette panels, and the notice panel wins when both flags are set.
	/// Confirming the notice hands over to SetReadyRullet(true). Skin settings changed here stay on
	/// GUI.skin for whatever is drawn after them in the same GUI pass.
	/// </summary>
	private void GUI_Rullet_Today()
	{
		if(isTodayRullet_Notice)
		{
			GUI.DrawTexture(ScreenRateUI.mRect(131,361, 387, 377), Menu_Node_BG[0]);
			
			GUI.skin.font = eng_font;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.Label(ScreenRateUI.mRect(145, 376, 350, 100), "转动签到转盘后收取宝石吧！");
			
			GUI.DrawTexture(ScreenRateUI.mRect(235, 480, 170, 170), GetMenu3Icon(1));
			
			GUI.skin.label.normal.textColor = Color.white;

			GUI.skin.button.normal.textColor = Color.white;
			GUI.skin.button.active.textColor = Color.white;
			GUI.skin.button.hover.textColor = Color.white;
			GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];

			if(GUI.Button( ScreenRateUI.mRect(175,648,291,72), "哦吼！"))
			{
				isTodayRullet_Notice = false;
				
				SetReadyRullet(true);
			}
		} else if(isTodayRullet_Requesting)
		{
			GUI.color = new Color(1f, 1f, 1f, 0.5f);
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), BlackBG);
			GUI.color = Color.white;
			GUI.DrawTexture(ScreenRateUI.mRect(70,268, 500, 600), Menu_Node_BG[0]);
			
			GUI.skin.label.fontSize = ScreenRateText.FontSize(22);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.normal.textColor = new Color(0.54f, 0.53f, 0.43f);
			GUI.Label(ScreenRateUI.mRect(100, 290, 440, 400), TodayRullet_Popup_Message );

			GUI.skin.button.normal.textColor = Color.white;
			GUI.skin.button.active.textColor = Color.white;
			GUI.skin.button.hover.textColor = Color.white;
			GUI.skin.button.fontSize = ScreenRateText.FontSize(30);
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			
			if( GUI.Button( ScreenRateUI.mRect(175, 700, 291, 72), "确认" ) )
			{
				// StopCoroutine with a string stops only a coroutine started by that same name
				// string.
				StopCoroutine("RequestRulletToday");
				isTodayRullet_Requesting = false;

				TodayRullet_Popup_Message = string.Empty;
			}
		}
	}


	/// <summary>
	/// Lists rod rows from 0 to GetMaxSubCharacter(). Row 0 is the main rod, rows from 1 are sub
	/// character index-1, and row 7 shows fixed text with no button. An upgrade click spends
	/// Rullet_RodLevelup_val levels, saves both managers, and sets the value to -1.
	/// </summary>
	private void GUI_RulletRodSelect()
	{
		// With no popup open, buttons are forced clickable; with a popup, GUI.enabled keeps
		// whatever it was set to before.
		if(!isOnPopup())
		{
			GUI.enabled = true;
		}

		GUI.color = new Color(1f, 1f, 1f, 0.5f);

		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), BlackBG);
		GUI.color = Color.white;

		GUI.DrawTexture(ScreenRateUI.mRect(45, 168, 550, 800), Menu_Node_BG[0]);
		GUI.DrawTexture(ScreenRateUI.mRect(45, 168, 550, 70), Menu_Node_BG[1]);

		GUI.BeginGroup(ScreenRateUI.mRect(45, 238, 550, 730));

		float icon_y = 0;
		// Rows are 730/5 = 146 units tall, and scrolling down makes rullet_rod_scroll negative.
		// For example, a scroll of -300 gives -(int)(-2.05) = 2 as the first row. At most 6 rows
		// are drawn from there, capped at the row count.
		int startindex = Mathf.Clamp(-(int)(rullet_rod_scroll / (float)(730/5)), 0, int.MaxValue);
		for (int index = startindex, maxindex = charactercontrol.Instance.GetMaxSubCharacter()+1; index < Mathf.Clamp(startindex + 6, 0, maxindex); ++index) 
		{
			// Row position is shifted by the scroll; for example, row 2 at a scroll of -300 sits
			// at y = -8.
			icon_y = index * (730/5) + rullet_rod_scroll;
			
			GUI.DrawTexture(ScreenRateUI.mRectInGroup(20, icon_y+5, 111, 111), Menu2_Characters[index]);
			
			GUI.skin.label.normal.textColor = new Color(0.53f, 0.52f, 0.54f);
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.skin.label.fontSize = ScreenRateText.FontSize(18);
			
			string labelText = "{0}\n每点击一次增加金额 : {1}";
			
			if(index == 0)
			{
				labelText = string.Format(labelText, moneymanager.Menu2_Nodes[moneymanager.GetMaxItem2()].name, moneymanager.NumToMoneyWon( moneymanager.GetMPG() ));
			} else if(index == 7)
			{
				labelText = "可爱的金鸡";
			} else
			{
				if(charactercontrol.Instance.GetSubRodLevel(index-1) == -1)
				{
					labelText = "人物未开放";
				} else
				{
					// A sub rod level holds the item tier as level/3 and a step as level%3. The
					// step multiplies the node state by 1, 2 or 5; for example, level 7 uses
					// Menu2_Nodes[2] times 2.
					int menuindex = charactercontrol.Instance.GetSubRodLevel(index-1)/3;
					moneymanager.Price_Node item2 = moneymanager.Menu2_Nodes[menuindex];
					labelText = string.Format(labelText, item2.name, moneymanager.NumToMoneyWon(moneymanager.MulNumString(item2.state, (float)((charactercontrol.Instance.GetSubRodLevel(index-1)%3==2)?5:charactercontrol.Instance.GetSubRodLevel(index-1)%3+1))));
				}
			}
			
			GUI.Label(ScreenRateUI.mRectInGroup(150, icon_y, 230, 730/5), labelText);
			
			GUI.skin.button.normal.background = Buy_Money_Button_Img[0];
			GUI.skin.button.hover.background = Buy_Money_Button_Img[0];
			GUI.skin.button.active.background = Buy_Money_Button_Img[1];
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			GUI.skin.button.normal.textColor = Color.white;
			GUI.skin.button.hover.textColor = Color.white;
			GUI.skin.button.active.textColor = Color.white;
			GUI.skin.button.fontSize = ScreenRateText.FontSize(20);
			
			if(index == 0)
			{
				if(moneymanager.isMaxUpgradeItem2())
				{
					if(GUI.Button( ScreenRateUI.mRectInGroup(380, icon_y+43, 150, 60), "魔法棒最大值") )
					{
						
					}
				} else
				{
					if( GUI.Button( ScreenRateUI.mRectInGroup(380, icon_y+43, 150, 60), "魔法棒升级") )
					{
						// The level count is added in one call for the main rod, while sub rods
						// below call BuySubRod once per level. In a rank war scene the same count
						// is also stacked as a bonus.
						moneymanager.Menu2LevelUp(Rullet_RodLevelup_val);
						SetMessage("魔法棒升级！", GetMenu2Icon( moneymanager.GetMaxItem2() ), false);
						if( NetworkConstant.isRankWarScene() )
						{
							RankWarInfoManager.AddBonusStackRod(index, Rullet_RodLevelup_val);
						}
						moneymanager.instance.SaveDate();
						charactercontrol.Instance.SaveData();
						
						Rullet_RodLevelup_val = -1;
					}
				}
			} else if(index == 7)
			{
				
			} else
			{
				if(charactercontrol.Instance.GetSubRodLevel(index-1) != -1)
				{
					if(charactercontrol.Instance.isSubRodMaxLevel(index-1))
					{
						if(GUI.Button( ScreenRateUI.mRectInGroup(380, icon_y+43, 150, 60), "魔法棒最大值") )
						{
							
						}
					} else
					{
						if( GUI.Button( ScreenRateUI.mRectInGroup(380, icon_y+43, 150, 60), "魔法棒升级") )
						{
							for(int i=0; i<Rullet_RodLevelup_val; ++i)
							{
								charactercontrol.Instance.BuySubRod(index-1);
							}
							SetMessage("魔法棒升级！", GetMenu2Icon( charactercontrol.Instance.GetSubRodLevel(index-1)/3 ), false);
							if( NetworkConstant.isRankWarScene() )
							{
								RankWarInfoManager.AddBonusStackRod(index, Rullet_RodLevelup_val);
							}
							moneymanager.instance.SaveDate();
							charactercontrol.Instance.SaveData();
							
							Rullet_RodLevelup_val = -1;
						}
					}
				}
			}
		}
		
		GUI.EndGroup();

	}
}
