/*
 * Declares the shared ability state and every concrete rule. The static Add* floats start at 1.0,
 * and each completed rule adds a fixed amount to one of them in AddAbility, so they are running
 * totals of earned bonuses. Each rule sets its display strings in its constructor and decides
 * completion in one or two hooks. Some poll a value every frame through onUpdate, some derive
 * complete_rate from a global counter when an event fires, and some jump straight to complete when
 * a moneymanager.CompareStr test passes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class AbilityManager : MonoBehaviour
{
	/// <summary>
	/// Handed to every ability that has a template during Awake.
	/// </summary>
	public AchievementUI AchievementObject;

	/// <summary>
	/// Rebuilt in Awake; its order defines the save tokens, icons, template ids and puzzle groups.
	/// </summary>
	public static List<Ability> Abilitys;

	/// <summary>
	/// Example: with Totalmoney_1000, Totalmoney_10000 and Totalmoney_Uk complete, this is 1.0 +
	/// 0.03 + 0.03 + 0.07 = 1.13.
	/// </summary>
	public static float AddFevermoney = 1.0f;
	public static float AddFevergauge = 1.0f;
	public static float AddMPS = 1.0f;
	public static float AddMPG = 1.0f;
	public static float AddInterestTime = 1.0f;
	public static float AddInterestMoney = 1.0f;
	public static float AddGoldmoneyRate = 1.0f;
	public static float AddSupportAlive = 1.0f;
	public static float AddSupportSpeed = 1.0f;

	/// <summary>
	/// Threshold rule: polled every frame while incomplete, it completes once CompareStr accepts
	/// the current money against "1000". It never writes a partial rate, so its progress reads 0
	/// until it completes.
	/// </summary>
	class Totalmoney_1000 : Ability
	{
		public Totalmoney_1000()
		{
			name = "第一个千元";
			explain_get = "目前财产1000元以上";
			explain_ability = "暴击模式时获得金额增加3%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "1000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.03f;
		}
	}
	/// <summary>
	/// Same polling as Totalmoney_1000 with "10000"; each of the two adds 0.03 to AddFevermoney, so
	/// together they raise it to 1.06.
	/// </summary>
	class Totalmoney_10000 : Ability
	{
		public Totalmoney_10000()
		{
			name = "万元户";
			explain_get = "目前财产10000元以上";
			explain_ability = "暴击模式时获得金额增加3%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "10000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.03f;
		}
	}
	class Buymenu1_Bronze : Ability
	{
		public Buymenu1_Bronze()
		{
			name = "补充水分";
			explain_get = "购买魔法饮料";
			explain_ability = "每秒增加2%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// Completes once the Menu1 node at index 4 has level 1 or more; Menu1_Nodes must hold
			// at least five entries.
			if( moneymanager.Menu1_Nodes[4].level >= 1 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.02f;
		}
	}
	class Buymenu2_Bronze : Ability
	{
		public Buymenu2_Bronze()
		{
			name = "首次购买工具";
			explain_get = "购买铅质魔法棒";
			explain_ability = "每次点击获得金额增加3%";
			IconState = "State_stick";
		}
		public override void OnBuyMenu2(int _index)
		{
			if( isComplete() ) return;

			// Any purchase index of 4 or more completes it, so buying a later stick also satisfies
			// this first rule.
			if( _index >= 4 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.03f;
		}
	}
	class MPS_100 : Ability
	{
		public MPS_100()
		{
			name = "越来越有钱";
			explain_get = "每秒增加100元以上";
			explain_ability = "每秒增加2%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Polls per-second income from moneymanager.GetMPS against "100" and adds 0.02 to
			// AddMPS on completion.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "100" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.02f;
		}
	}
	class MPS_1000 : Ability
	{
		public MPS_1000()
		{
			name = "富人的感觉";
			explain_get = "每秒增加1000元以上";
			explain_ability = "每秒增加2%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Same per-second poll as MPS_100 with a "1000" threshold and the same 0.02 bonus.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "1000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.02f;
		}
	}
	class MPG_100 : Ability
	{
		public MPG_100()
		{
			name = "天天万元户";
			explain_get = "每点击一次增加1万元以上";
			explain_ability = "每点击一次获得金额增加3%";
			IconState = "State_stick";
		}
		public override void onUpdate()
		{
			// Reads charactercontrol.Instance.GetTotalMPG every frame, so that instance must exist
			// whenever Update runs while this rule is incomplete.
			if( moneymanager.CompareStr( charactercontrol.Instance.GetTotalMPG(), "10000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.03f;
		}
	}
	class TouchCount_Bronze : Ability
	{
		public TouchCount_Bronze()
		{
			name = "轻轻松松";
			explain_get = "捅云彩1000次以上";
			explain_ability = "每点击一次无敌值上升2%";
			IconState = "State_money";
		}
		public override void OnTouch()
		{
			if( isComplete() ) return;

			// The rate comes straight from the global click count: 250 clicks give 25%, and 1000
			// give 100 and complete. The counter is re-read on each touch, so progress does not
			// depend on this rule's own saved rate.
			complete_rate = (float)PlayInfoManager.ClickCount / (float)1000 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.02f;
		}
	}
	class FeverCount_5 : Ability
	{
		public FeverCount_5()
		{
			name = "真爽模式";
			explain_get = "进入5次以上暴击模式";
			explain_ability = "每点击一次无敌值上升2%";
			IconState = "State_money";
		}
		public override void OnFever()
		{
			if( isComplete() ) return;

			// Three fevers give 3 / 5 × 100 = 60%; the fifth completes it.
			complete_rate = (float)PlayInfoManager.FeverCount / (float)5 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.02f;
		}
	}
	class FeverMoney_Bronze : Ability
	{
		public FeverMoney_Bronze()
		{
			name = "暴击才是王道";
			explain_get = "使用暴击模式获得50万元以上";
			explain_ability = "每点击一次无敌值上升2%";
			IconState = "State_money";
		}
		public override void OnEndFever( Money _val )
		{
			if( isComplete() ) return;

			// Tests the Money value handed to OnEndFever against "500000"; no partial rate is
			// kept.
			if( moneymanager.CompareStr(_val, "500000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.02f;
		}
	}
	class FingerActive_Bronze : Ability
	{
		public FingerActive_Bronze()
		{
			name = "小游戏";
			explain_get = "玩1次小游戏";
			explain_ability = "手指持续时间增加2%";
			IconState = "State_money";
		}
		public override void OnStartMinigame()
		{
			if( isComplete() ) return;

			// Multiplies instead of dividing, so a single minigame play already gives 100 and
			// completes.
			complete_rate = (float)PlayInfoManager.MinigamePlayCount * 100;
			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.02f;
		}
	}
	class FingerMoney_Bronze : Ability
	{
		public FingerMoney_Bronze()
		{
			name = "金手指";
			explain_get = "使用手指道途赚10000元";
			explain_ability = "手指点击速度缩短2%";
			IconState = "State_money";
		}
		public override void OnSurpportobjGetmoney()
		{
			if( isComplete() ) return;

			// Compares the support object's accumulated money with "10000" each time it earns.
			if( moneymanager.CompareStr(SupportObjManager.TotalMoney_bySupport, "10000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.02f;
		}
	}
	class BuyCount_Bronze : Ability
	{
		public BuyCount_Bronze()
		{
			name = "小商贩";
			explain_get = "购买道具100次以上";
			explain_ability = "黄金币出现概率增加2%";
			IconState = "State_money";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// A BuyCount of 40 gives 40%, and the hundredth purchase completes it.
			complete_rate = (float)PlayInfoManager.BuyCount / (float)100 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.02f;
		}
	}
	class JamCount_Bronze : Ability
	{
		public JamCount_Bronze()
		{
			name = "咱也有钱";
			explain_get = "获取10个以上的钻石";
			explain_ability = "手指点击速度缩短2%";
			IconState = "State_money";
		}
		public override void OnJamGet()
		{
			if( isComplete() ) return;

			// Completes when either the current jam amount or the UseJamCount text passes the "10"
			// test; both are re-checked on every jam event.
			if( moneymanager.CompareStr( moneymanager.GetJam(), "10" ) )
			{
				Complete();
			}
			if( moneymanager.CompareStr( PlayInfoManager.UseJamCount, "10" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.02f;
		}
	}
	class JamUse_Bronze : Ability
	{
		public JamUse_Bronze()
		{
			name = "花完再挣";
			explain_get = "使用10个以上的钻石";
			explain_ability = "手指点击速度缩短2%";
			IconState = "State_money";
		}
		public override void OnJamUse( string _val )
		{
			if( isComplete() ) return;

			// UseJamCount is text that Convert.ToSingle parses, so "4" gives 40%; a non-numeric
			// value throws out of this handler.
			complete_rate = Convert.ToSingle(PlayInfoManager.UseJamCount) / 10.0f * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.02f;
		}
	}
	class NoTouch_Bronze : Ability
	{
		public NoTouch_Bronze()
		{
			name = "发呆症";
			explain_get = "不点击 持续30分钟";
			explain_ability = "手指持续时间增加2%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// WaitTime is re-read every frame; a WaitTime of 900 gives 50%, and 1800 completes it.
			complete_rate = (float)PlayInfoManager.WaitTime / (float)1800 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.02f;
		}
	}
	class GoldMoney_Bronze : Ability
	{
		public GoldMoney_Bronze()
		{
			name = "哇塞黄金耶！";
			explain_get = "黄金币出现1次以上";
			explain_ability = "手指持续时间增加2%";
			IconState = "State_money";
		}
		public override void OnGoldMoney()
		{
			if( isComplete() ) return;

			// Dividing by 1 means the first counted gold coin already gives 100 and completes.
			complete_rate = (float)PlayInfoManager.GoldCount / (float)1 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.02f;
		}
	}
	class HundredPotion_Bronze : Ability
	{
		public HundredPotion_Bronze()
		{
			name = "百益无害";
			explain_get = "获取1瓶100级以上的魔法饮料";
			explain_ability = "黄金币出现概率增加3%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int Over100Count = 0;

			// Re-counts every Menu1 node at level 100 or more on each purchase; one such node is
			// enough here.
			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 100 )
				{
					Over100Count++;
				}
			}

			complete_rate = (float)Over100Count / (float)1 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.03f;
		}
	}
	class Totalmoney_Uk : Ability
	{
		public Totalmoney_Uk()
		{
			name = "亿万富翁";
			explain_get = "目前财产1亿元以上";
			explain_ability = "暴击模式时获得金额增加7%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Same money poll with "100000000"; its bonus of 0.07 is larger than the earlier money
			// rules' 0.03.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "100000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.07f;
		}
	}
	class Totalmoney_Jo : Ability
	{
		public Totalmoney_Jo()
		{
			name = "百兆万富翁(真正的土豪)";
			explain_get = "目前资产1兆元以上";
			explain_ability = "暴击模式时获得金额增加7%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Money poll against "1000000000000", adding 0.07 to AddFevermoney.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "1000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.07f;
		}
	}
	class Buymenu1_Silver : Ability
	{
		public Buymenu1_Silver()
		{
			name = "充值能量";
			explain_get = "购买“充值”能量";
			explain_ability = "每秒增加5%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// Completes once the Menu1 node at index 9 has any level, so Menu1_Nodes needs at
			// least ten entries.
			if( moneymanager.Menu1_Nodes[9].level >= 1 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.05f;
		}
	}
	class Buymenu2_Silver : Ability
	{
		public Buymenu2_Silver()
		{
			name = "这就是铝制品";
			explain_get = "购买铝矾土魔法棒";
			explain_ability = "每点击一次获得金额增加7%";
			IconState = "State_stick";
		}
		public override void OnBuyMenu2(int _index)
		{
			if( isComplete() ) return;

			// Any purchase index of 9 or more completes it; buying index 14 also completes
			// Buymenu2_Bronze in the same fan-out.
			if( _index >= 9 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.07f;
		}
	}
	class MPS_10000 : Ability
	{
		public MPS_10000()
		{
			name = "数钱的幸福";
			explain_get = "每秒增加10000元以上";
			explain_ability = "每秒增加5%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against "10000", adding 0.05 to AddMPS.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "10000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.05f;
		}
	}
	class MPS_Uk : Ability
	{
		public MPS_Uk()
		{
			name = "绝对首富";
			explain_get = "每秒增加一亿元以上";
			explain_ability = "每秒增加5%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against "100000000", with the same 0.05 bonus.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "100000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.05f;
		}
	}
	class MPG_10000 : Ability
	{
		public MPG_10000()
		{
			name = "随便一碰就赚了一亿元";
			explain_get = "每点击一次增加一亿元以上";
			explain_ability = "每点击一次获得金额增加7%";
			IconState = "State_stick";
		}
		public override void onUpdate()
		{
			// Per-touch total from charactercontrol is compared with "100000000" every frame while
			// incomplete.
			if( moneymanager.CompareStr( charactercontrol.Instance.GetTotalMPG(), "100000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.07f;
		}
	}
	class TouchCount_Silver : Ability
	{
		public TouchCount_Silver()
		{
			name = "云彩快破了";
			explain_get = "捅云彩5000次以上";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnTouch()
		{
			if( isComplete() ) return;

			// Shares ClickCount with the other touch rules: at 1000 clicks TouchCount_Bronze
			// completes while this one shows 20%, and 2500 clicks give 50%.
			complete_rate = (float)PlayInfoManager.ClickCount / (float)5000 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.05f;
		}
	}
	class FeverCount_12 : Ability
	{
		public FeverCount_12()
		{
			name = "暴击是寂寞";
			explain_get = "进入12次以上暴击模式";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnFever()
		{
			if( isComplete() ) return;

			// Six fevers give 6 / 12 × 100 = 50%.
			complete_rate = (float)PlayInfoManager.FeverCount / (float)12 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.05f;
		}
	}
	class FeverMoney_Silver : Ability
	{
		public FeverMoney_Silver()
		{
			name = "暴击挣钱快";
			explain_get = "使用暴击模式获得500亿元以上";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnEndFever( Money _val )
		{
			if( isComplete() ) return;

			// Fever payout test against "50000000000"; it completes in one step or not at all.
			if( moneymanager.CompareStr(_val, "50000000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.05f;
		}
	}
	class FingerActive_Silver : Ability
	{
		public FingerActive_Silver()
		{
			name = "小游戏上瘾";
			explain_get = "玩10次小游戏";
			explain_ability = "手指持续时间增加5%";
			IconState = "State_money";
		}
		public override void OnStartMinigame()
		{
			if( isComplete() ) return;

			// Four minigame starts give 40%, and the tenth completes it.
			complete_rate = (float)PlayInfoManager.MinigamePlayCount / (float)10 * 100.0f;
			if( isComplete() )
			{
				Complete();
			}	
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.05f;
		}
	}
	class FingerMoney_Silver : Ability
	{
		public FingerMoney_Silver()
		{
			name = "边玩边浪";
			explain_get = "使用手指赚1000万元以上";
			explain_ability = "手指点击速度缩短5%";
			IconState = "State_money";
		}
		public override void OnSurpportobjGetmoney()
		{
			if( isComplete() ) return;

			// Support earnings compared with "10000000"; only the accumulated total matters, not a
			// single payout.
			if( moneymanager.CompareStr(SupportObjManager.TotalMoney_bySupport, "10000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.05f;
		}
	}
	class BuyCount_Silver : Ability
	{
		public BuyCount_Silver()
		{
			name = "道具商家";
			explain_get = "购买道具200次以上";
			explain_ability = "黄金币出现概率增加5%";
			IconState = "State_money";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// 150 purchases give 75%, and the 200th completes it.
			complete_rate = (float)PlayInfoManager.BuyCount / (float)200 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.05f;
		}
	}
	class JamCount_Silver : Ability
	{
		public JamCount_Silver()
		{
			name = "有点钻石";
			explain_get = "现有100个以上的钻石";
			explain_ability = "手指点击速度缩短5%";
			IconState = "State_money";
		}
		public override void OnJamGet()
		{
			if( isComplete() ) return;

			// Same either-or test as JamCount_Bronze with "100" for both the current jam amount
			// and UseJamCount.
			if( moneymanager.CompareStr( moneymanager.GetJam(), "100" ) )
			{
				Complete();
			}
			if( moneymanager.CompareStr( PlayInfoManager.UseJamCount, "100" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.05f;
		}
	}
	class JamUse_Silver : Ability
	{
		public JamUse_Silver()
		{
			name = "钻石消失";
			explain_get = "使用100个以上的钻石";
			explain_ability = "手指点击速度缩短5%";
			IconState = "State_money";
		}
		public override void OnJamUse( string _val )
		{
			if( isComplete() ) return;

			// Dividing by 100 and multiplying by 100 leaves the parsed count itself as the rate:
			// 37 jams used give 37%.
			complete_rate = Convert.ToSingle(PlayInfoManager.UseJamCount) / 100.0f * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.05f;
		}
	}
	class NoTouch_Silver : Ability
	{
		public NoTouch_Silver()
		{
			name = "请收下我的膝盖";
			explain_get = "不点击 持续6个小时";
			explain_ability = "手指持续时间增加5%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// Divisor 21600: a WaitTime of 5400 gives 25%.
			complete_rate = (float)PlayInfoManager.WaitTime / (float)21600 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.05f;
		}
	}
	class GoldMoney_Silver : Ability
	{
		public GoldMoney_Silver()
		{
			name = "19禁 - 9";
			explain_get = "黄金币出现10次以上";
			explain_ability = "手指持续时间增加5%";
			IconState = "State_money";
		}
		public override void OnGoldMoney()
		{
			if( isComplete() ) return;

			// Three gold coins give 30%, and ten complete it.
			complete_rate = (float)PlayInfoManager.GoldCount / (float)10 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.05f;
		}
	}
	class HundredPotion_Silver : Ability
	{
		public HundredPotion_Silver()
		{
			name = "鼓掌！";
			explain_get = "获取2瓶100级以上的魔法饮料";
			explain_ability = "黄金币出现概率增加7%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int Over100Count = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 100 )
				{
					Over100Count++;
				}
			}

			// With two required nodes, one node at level 100 or more gives 50%.
			complete_rate = (float)Over100Count / (float)2 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.07f;
		}
	}
	class Totalmoney_Kyung : Ability
	{
		public Totalmoney_Kyung()
		{
			name = "国家级别的首富";
			explain_get = "目前资产1个京元以上";
			explain_ability = "暴击模式时获得金额增加15%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Money poll against a 17-digit threshold, adding 0.15 to AddFevermoney.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "10000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.15f;
		}
	}
	class Totalmoney_He : Ability
	{
		public Totalmoney_He()
		{
			name = "天文学初学者";
			explain_get = "目前资产1垓元以上";
			explain_ability = "暴击模式时获得金额增加15%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Money poll against a 21-digit threshold, also adding 0.15.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "100000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.15f;
		}
	}
	class Buymenu1_Gold : Ability
	{
		public Buymenu1_Gold()
		{
			name = "买了才知道好用";
			explain_get = "购买力保美达";
			explain_ability = "每秒增加10%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// Completes once the Menu1 node at index 15 has any level.
			if( moneymanager.Menu1_Nodes[15].level >= 1 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.1f;
		}
	}
	class Buymenu2_Gold : Ability
	{
		public Buymenu2_Gold()
		{
			name = "夏洛克福尔摩斯的烟斗";
			explain_get = "购买海泡石魔法棒";
			explain_ability = "每点击一次获得金额增加15%";
			IconState = "State_stick";
		}
		public override void OnBuyMenu2(int _index)
		{
			if( isComplete() ) return;

			// Purchase index 14 or above completes it.
			if( _index >= 14 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.15f;
		}
	}
	class MPS_Jo : Ability
	{
		public MPS_Jo()
		{
			name = "仅仅呼吸就能中彩票";
			explain_get = "每秒增加1兆元以上";
			explain_ability = "每秒增加10%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against a 13-digit threshold, adding 0.1 to AddMPS.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "1000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.1f;
		}
	}
	class MPS_Kyung : Ability
	{
		public MPS_Kyung()
		{
			name = "敬老者的特权";
			explain_get = "每秒增加1京元以上";
			explain_ability = "每秒增加10%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against a 17-digit threshold, adding 0.1.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "10000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.1f;
		}
	}
	class MPG_Jo : Ability
	{
		public MPG_Jo()
		{
			name = "来来来，过来";
			explain_get = "每点击一次增加1兆元以上";
			explain_ability = "每点击一次获得金额增加15%";
			IconState = "State_stick";
		}
		public override void onUpdate()
		{
			// Per-touch total compared with a 13-digit threshold every frame.
			if( moneymanager.CompareStr( charactercontrol.Instance.GetTotalMPG(), "1000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.15f;
		}
	}
	class TouchCount_Gold : Ability
	{
		public TouchCount_Gold()
		{
			name = "饺子饺子饺子♪";
			explain_get = "捅云彩10000次以上";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnTouch()
		{
			if( isComplete() ) return;

			// 10000 clicks are needed; 4000 give 40%, and completion adds 0.1 to AddFevergauge.
			complete_rate = (float)PlayInfoManager.ClickCount / (float)10000 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.1f;
		}
	}
	class FeverCount_25 : Ability
	{
		public FeverCount_25()
		{
			name = "无无无，无，无无无无，无无无敌";
			explain_get = "进入25次以上暴击模式";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnFever()
		{
			if( isComplete() ) return;

			// Ten fevers give 10 / 25 × 100 = 40%.
			complete_rate = (float)PlayInfoManager.FeverCount / (float)25 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.1f;
		}
	}
	class FeverMoney_Gold : Ability
	{
		public FeverMoney_Gold()
		{
			name = "金钱海啸";
			explain_get = "使用暴击模式获得了500京元以上";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnEndFever( Money _val )
		{
			if( isComplete() ) return;

			// Fever payout test against a 19-digit threshold.
			if( moneymanager.CompareStr(_val, "5000000000000000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.1f;
		}
	}
	class FingerActive_Gold : Ability
	{
		public FingerActive_Gold()
		{
			name = "还能继续吧？";
			explain_get = "玩20次小游戏";
			explain_ability = "手指持续时间增加10%";
			IconState = "State_money";
		}
		public override void OnStartMinigame()
		{
			if( isComplete() ) return;

			// Five minigame starts give 25%, and twenty complete it.
			complete_rate = (float)PlayInfoManager.MinigamePlayCount / (float)20 * 100.0f;
			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.1f;
		}
	}
	class FingerMoney_Gold : Ability
	{
		public FingerMoney_Gold()
		{
			name = "死党啊，生活是不是很辛苦啊？";
			explain_get = "使用手指赚2000兆元以上";
			explain_ability = "手指点击速度缩短10%";
			IconState = "State_money";
		}
		public override void OnSurpportobjGetmoney()
		{
			if( isComplete() ) return;

			// Support earnings compared with a 16-digit threshold.
			if( moneymanager.CompareStr(SupportObjManager.TotalMoney_bySupport, "2000000000000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.1f;
		}
	}
	class JamCount_Gold : Ability
	{
		public JamCount_Gold()
		{
			name = "勤劳的家伙 颤抖颤抖… ";
			explain_get = "获取200个以上的钻石";
			explain_ability = "手指点击速度缩短10%";
			IconState = "State_money";
		}
		public override void OnJamGet()
		{
			if( isComplete() ) return;

			// Either-or jam test with "200" for both the current amount and UseJamCount.
			if( moneymanager.CompareStr( moneymanager.GetJam(), "200" ) )
			{
				Complete();
			}
			if( moneymanager.CompareStr( PlayInfoManager.UseJamCount, "200" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.1f;
		}
	}
	class JamUse_Gold : Ability
	{
		public JamUse_Gold()
		{
			name = "购物狂 发抖中...";
			explain_get = "拿着200个以上金钱";
			explain_ability = "手指点击速度缩短10%";
			IconState = "State_money";
		}
		public override void OnJamUse( string _val )
		{
			if( isComplete() ) return;

			// Fifty jams used give 50 / 200 × 100 = 25%.
			complete_rate = Convert.ToSingle(PlayInfoManager.UseJamCount) / 200.0f * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.1f;
		}
	}
	class NoTouch_Gold : Ability
	{
		public NoTouch_Gold()
		{
			name = "不能在这里睡着";
			explain_get = "无需点击等待24个小时";
			explain_ability = "手指持续时间增加10%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// Divisor 86400: a WaitTime of 43200 gives 50%.
			complete_rate = (float)PlayInfoManager.WaitTime / (float)86400 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.1f;
		}
	}
	class GoldMoney_Gold : Ability
	{
		public GoldMoney_Gold()
		{
			name = "现在都感觉不到金子了吧？";
			explain_get = "黄金币出现次数100次以上";
			explain_ability = "手指持续时间增加10%";
			IconState = "State_money";
		}
		public override void OnGoldMoney()
		{
			if( isComplete() ) return;

			// Forty gold coins give 40%, and the hundredth completes it.
			complete_rate = (float)PlayInfoManager.GoldCount / (float)100 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.1f;
		}
	}
	class HundredPotion_Gold : Ability
	{
		public HundredPotion_Gold()
		{
			name = "药剂师";
			explain_get = "获取3瓶100级以上的魔法饮料";
			explain_ability = "黄金币出现概率增加15%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int Over100Count = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 100 )
				{
					Over100Count++;
				}
			}

			// Two qualifying nodes give 66.67%, which GetSaveData stores as "67".
			complete_rate = (float)Over100Count / (float)3 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.15f;
		}
	}
	class Special_Gold : Ability
	{
		public Special_Gold()
		{
			name = "快去买彩票";
			explain_get = "？？？";
			explain_ability = "黄金币出现概率增加15%";
			IconState = "State_money";
		}

		/// <summary>
		/// Streak state kept only in memory: neither field is saved, so a streak restarts whenever
		/// the objects are rebuilt.
		/// </summary>
		int before_count = 0;
		int gold_count = 0;

		public override void OnTouch()
		{
			if( isComplete() ) return;

			// A touch with no new gold since the previous touch resets the streak. Trace from
			// zero: gold makes it 1, a touch records 1, and a second gold makes 2 and completes.
			// Gold, touch, touch instead makes the second touch see no change and reset gold_count
			// to 0.
			if( before_count == gold_count )		gold_count = 0;
			else									before_count = gold_count;
		}
		public override void OnGoldMoney()
		{
			if( isComplete() ) return;

			// Two gold coins without the reset above complete it; two gold events back to back
			// also reach 2.
			gold_count++;
			if( gold_count >= 2 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.15f;
			// Rewrites the acquisition text on completion; because LoadData also calls AddAbility
			// for completed entries, the rewritten text appears again after every load.
			explain_get = "连续2次获得黄金币";
		}
	}
	class Totalmoney_Ja : Ability
	{
		public Totalmoney_Ja()
		{
			name = "这个时候钱都不像钱了吧？";
			explain_get = "目前资产1秭元以上";
			explain_ability = "暴击模式时获得金币增加25%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Money poll against a 25-digit threshold, adding 0.25 to AddFevermoney.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "1000000000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.25f;
		}
	}
	class Totalmoney_Yang : Ability
	{
		public Totalmoney_Yang()
		{
			name = "咩咩咩咩咩咩咩~";
			explain_get = "目前资产1穰元以上";
			explain_ability = "暴击模式时获得金币增加25%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Money poll against a 29-digit threshold with the same 0.25 bonus.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "10000000000000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.25f;
		}
	}
	class Buymenu1_Platinum : Ability
	{
		public Buymenu1_Platinum()
		{
			name = "维他命里包含着人生的意义";
			explain_get = "购买维他命005";
			explain_ability = "每秒增加16%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// Completes once the Menu1 node at index 19 has any level.
			if( moneymanager.Menu1_Nodes[19].level >= 1 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.16f;
		}
	}
	class Buymenu2_Platinum : Ability
	{
		public Buymenu2_Platinum()
		{
			name = "目前为止只是演示";
			explain_get = "购买达摩乃特魔法棒";
			explain_ability = "每点击一次获得金额增加25%";
			IconState = "State_stick";
		}
		public override void OnBuyMenu2(int _index)
		{
			if( isComplete() ) return;

			// Purchase index 19 or above completes it, and in the same fan-out every lower
			// Buymenu2 rule whose minimum is met.
			if( _index >= 19 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.25f;
		}
	}
	class MPS_10Kyung : Ability
	{
		public MPS_10Kyung()
		{
			name = "百景黛 集合 秒杀";
			explain_get = "每秒增加100京元以上";
			explain_ability = "每秒增加16%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against a 19-digit threshold, adding 0.16.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "1000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.16f;
		}
	}
	class MPS_100Kyung : Ability
	{
		public MPS_100Kyung()
		{
			name = "飞吧，钱晶莹";
			explain_get = "每秒增加1000京元以上";
			explain_ability = "每秒增加17%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against a 20-digit threshold; its bonus is 0.17, one step
			// above MPS_10Kyung.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "10000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.17f;
		}
	}
	class MPG_He : Ability
	{
		public MPG_He()
		{
			name = "带着虔诚的感谢的一击";
			explain_get = "每点击一次增加1京元以上";
			explain_ability = "每点击一次获得金额增加25%";
			IconState = "State_stick";
		}
		public override void onUpdate()
		{
			// Per-touch total compared with a 17-digit threshold, adding 0.25 to AddMPG.
			if( moneymanager.CompareStr( charactercontrol.Instance.GetTotalMPG(), "10000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.25f;
		}
	}
	class TouchCount_Platinum : Ability
	{
		public TouchCount_Platinum()
		{
			name = "不要自动转动";
			explain_get = "捅云彩30000次以上";
			explain_ability = "每点击一次无敌值上升16%";
			IconState = "State_money";
		}
		public override void OnTouch()
		{
			if( isComplete() ) return;

			// 30000 clicks are needed; 7500 give 25%.
			complete_rate = (float)PlayInfoManager.ClickCount / (float)30000 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.16f;
		}
	}
	class FeverCount_50 : Ability
	{
		public FeverCount_50()
		{
			name = "无--------敌---------！！！！！！";
			explain_get = "进入50次以上无敌模式";
			explain_ability = "每点击一次无敌值上升16%";
			IconState = "State_money";
		}
		public override void OnFever()
		{
			if( isComplete() ) return;

			// Twenty fevers give 20 / 50 × 100 = 40%.
			complete_rate = (float)PlayInfoManager.FeverCount / (float)50 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.16f;
		}
	}
	class FeverMoney_Platinum : Ability
	{
		public FeverMoney_Platinum()
		{
			name = "这是误会 呵呵呵x10";
			explain_get = "使用暴击模式获得了50垓元以上";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnEndFever( Money _val )
		{
			if( isComplete() ) return;

			// Fever payout test against a 22-digit threshold; the bonus applied is 0.17 to
			// AddFevergauge.
			if( moneymanager.CompareStr(_val, "5000000000000000000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.17f;
		}
	}
	class FingerActive_Platinum : Ability
	{
		public FingerActive_Platinum()
		{
			name = "不厌烦吗？";
			explain_get = "玩50次小游戏";
			explain_ability = "手指持续时间增加17%";
			IconState = "State_money";
		}
		public override void OnStartMinigame()
		{
			if( isComplete() ) return;

			// Ten minigame starts give 20%, and fifty complete it.
			complete_rate = (float)PlayInfoManager.MinigamePlayCount / (float)50 * 100.0f;
			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.17f;
		}
	}
	class FingerMoney_Platinum : Ability
	{
		public FingerMoney_Platinum()
		{
			name = "一辈子的朋友，我们一起走";
			explain_get = "使用手指赚5000垓元以上";
			explain_ability = "手指点击速度缩短17%";
			IconState = "State_money";
		}
		public override void OnSurpportobjGetmoney()
		{
			if( isComplete() ) return;

			// Support earnings compared with a 24-digit threshold.
			if( moneymanager.CompareStr(SupportObjManager.TotalMoney_bySupport, "500000000000000000000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.17f;
		}
	}
	class BuyCount_Platinum : Ability
	{
		public BuyCount_Platinum()
		{
			name = "不买了";
			explain_get = "购买道具1000次以上";
			explain_ability = "黄金币出现概率增加16%";
			IconState = "State_money";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// 250 purchases give 25%, and the thousandth completes it.
			complete_rate = (float)PlayInfoManager.BuyCount / (float)1000 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.16f;
		}
	}
	class JamCount_Platinum : Ability
	{
		public JamCount_Platinum()
		{
			name = "真玲珑啊♂";
			explain_get = "获取500个以上的钻石";
			explain_ability = "手指点击速度缩短16%";
			IconState = "State_money";
		}
		public override void OnJamGet()
		{
			if( isComplete() ) return;

			// Either-or jam test with "500" for both the current amount and UseJamCount.
			if( moneymanager.CompareStr( moneymanager.GetJam(), "500" ) )
			{
				Complete();
			}
			if( moneymanager.CompareStr( PlayInfoManager.UseJamCount, "500" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.16f;
		}
	}
	class JamUse_Platinum : Ability
	{
		public JamUse_Platinum()
		{
			name = "如果把它用在别的地方...";
			explain_get = "使用500个以上的钻石";
			explain_ability = "手指点击速度缩短16%";
			IconState = "State_money";
		}
		public override void OnJamUse( string _val )
		{
			if( isComplete() ) return;

			// 125 jams used give 125 / 500 × 100 = 25%.
			complete_rate = Convert.ToSingle(PlayInfoManager.UseJamCount) / 500.0f * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.16f;
		}
	}
	class NoTouch_Platinum : Ability
	{
		public NoTouch_Platinum()
		{
			name = "我保持这样多久了..？";
			explain_get = "不点击等待48小时";
			explain_ability = "手指持续时间增加16%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// Divisor 172800: a WaitTime of 86400 gives 50%.
			complete_rate = (float)PlayInfoManager.WaitTime / (float)172800 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.16f;
		}
	}
	class GoldMoney_Platinum : Ability
	{
		public GoldMoney_Platinum()
		{
			name = "几获千金？";
			explain_get = "黄金币出现1000次以上";
			explain_ability = "手指持续时间增加16%";
			IconState = "State_money";
		}
		public override void OnGoldMoney()
		{
			if( isComplete() ) return;

			// 100 gold coins give 10%.
			complete_rate = (float)PlayInfoManager.GoldCount / (float)1000 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.16f;
		}
	}
	class HundredPotion_Platinum : Ability
	{
		public HundredPotion_Platinum()
		{
			name = "嗑了多少药？";
			explain_get = "获取4瓶100级以上的魔法饮料";
			explain_ability = "黄金币出现概率增加25%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int Over100Count = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 100 )
				{
					Over100Count++;
				}
			}

			// Three qualifying nodes give 75%, and a fourth completes it.
			complete_rate = (float)Over100Count / (float)4 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.25f;
		}
	}
	class Totalmoney_Je : Ability
	{
		public Totalmoney_Je()
		{
			name = "状元及第";
			explain_get = "目前资产1载元以上";
			explain_ability = "无敌模式时获得金币增加25%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Money poll against a 45-digit threshold, adding 0.25.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "100000000000000000000000000000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.25f;
		}
	}
	class Totalmoney_Guck : Ability
	{
		public Totalmoney_Guck()
		{
			name = "达到钱的极限者";
			explain_get = "目前资产1极元以上";
			explain_ability = "无敌模式时获得金币增加25%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			// Money poll against a 49-digit threshold, adding 0.25.
			if( moneymanager.CompareStr( moneymanager.GetMoney(), "1000000000000000000000000000000000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.25f;
		}
	}
	class Buymenu1_Dia : Ability
	{
		public Buymenu1_Dia()
		{
			name = "泪汪汪的云朵";
			explain_get = "购买云之泪";
			explain_ability = "每秒增加16%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// Index 39 means Menu1_Nodes must hold at least 40 entries before any purchase event
			// reaches this rule.
			if( moneymanager.Menu1_Nodes[39].level >= 1 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.16f;
		}
	}
	class Buymenu2_Dia : Ability
	{
		public Buymenu2_Dia()
		{
			name = "太棒了";
			explain_get = "购买真正的魔法棒";
			explain_ability = "每点击一次获得金额增加25%";
			IconState = "State_stick";
		}
		public override void OnBuyMenu2(int _index)
		{
			if( isComplete() ) return;

			// Only purchase index 39 or above completes it.
			if( _index >= 39 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.25f;
		}
	}
	class MPS_100Jung : Ability
	{
		public MPS_100Jung()
		{
			name = "屠夫";
			explain_get = "每秒增加100正元以上";
			explain_ability = "每秒增加17%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against a 43-digit threshold, adding 0.17.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "1000000000000000000000000000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.17f;
		}
	}
	class MPS_1000Jung : Ability
	{
		public MPS_1000Jung()
		{
			name = "新罗天顶";
			explain_get = "每秒增加1000正元以上";
			explain_ability = "每秒增加17%";
			IconState = "State_potion";
		}
		public override void onUpdate()
		{
			// Per-second income poll against a 44-digit threshold, adding 0.17.
			if( moneymanager.CompareStr( moneymanager.GetMPS(), "10000000000000000000000000000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.17f;
		}
	}
	class MPG_Jung : Ability
	{
		public MPG_Jung()
		{
			name = "超员";
			explain_get = "每点击一次增加1正元以上";
			explain_ability = "每点击一次获得金额增加25%";
			IconState = "State_stick";
		}
		public override void onUpdate()
		{
			// Per-touch total compared with a 41-digit threshold.
			if( moneymanager.CompareStr( charactercontrol.Instance.GetTotalMPG(), "10000000000000000000000000000000000000000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPG += 0.25f;
		}
	}
	class TouchCount_Dia : Ability
	{
		public TouchCount_Dia()
		{
			name = "你的指纹还清晰吗？";
			explain_get = "捅云彩100000次以上";
			explain_ability = "每点击一次无敌值上升16%";
			IconState = "State_money";
		}
		public override void OnTouch()
		{
			if( isComplete() ) return;

			// 100000 clicks are needed; 25000 give 25%.
			complete_rate = (float)PlayInfoManager.ClickCount / (float)100000 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.16f;
		}
	}
	class FeverCount_200 : Ability
	{
		public FeverCount_200()
		{
			name = "无敌专家";
			explain_get = "进入200次以上无敌模式";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnFever()
		{
			if( isComplete() ) return;

			// Fifty fevers give 25%, and the two-hundredth completes it; the bonus is 0.17 to
			// AddFevergauge.
			complete_rate = (float)PlayInfoManager.FeverCount / (float)200 * 100.0f;

			if( complete_rate >= 100.0f )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.17f;
		}
	}
	class FeverMoney_Dia : Ability
	{
		public FeverMoney_Dia()
		{
			name = "无敌钻石";
			explain_get = "使用无敌模式获得50载元以上";
			explain_ability = "每点击一次无敌值上升5%";
			IconState = "State_money";
		}
		public override void OnEndFever( Money _val )
		{
			if( isComplete() ) return;

			// Fever payout test against a 46-digit threshold.
			if( moneymanager.CompareStr(_val, "5000000000000000000000000000000000000000000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevergauge += 0.17f;
		}
	}
	class FingerActive_Dia : Ability
	{
		public FingerActive_Dia()
		{
			name = "不是游戏是工作";
			explain_get = "玩200次的小游戏";
			explain_ability = "手指持续时间增加16%";
			IconState = "State_money";
		}
		public override void OnStartMinigame()
		{
			if( isComplete() ) return;

			// Fifty minigame starts give 25%.
			complete_rate = (float)PlayInfoManager.MinigamePlayCount / (float)200 * 100.0f;
			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.16f;
		}
	}
	class FingerMoney_Dia : Ability
	{
		public FingerMoney_Dia()
		{
			name = "朋友之情";
			explain_get = "使用手指赚1000正元以上";
			explain_ability = "手指点击速度缩短16%";
			IconState = "State_money";
		}
		public override void OnSurpportobjGetmoney()
		{
			if( isComplete() ) return;

			// Support earnings compared with a 44-digit threshold.
			if( moneymanager.CompareStr(SupportObjManager.TotalMoney_bySupport, "10000000000000000000000000000000000000000000") )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.16f;
		}
	}
	class BuyCount_Dia : Ability
	{
		public BuyCount_Dia()
		{
			name = "发生战争了吗？";
			explain_get = "购买道具5000次以上";
			explain_ability = "黄金币出现概率增加16%";
			IconState = "State_money";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			// 1000 purchases give 20%.
			complete_rate = (float)PlayInfoManager.BuyCount / (float)5000 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.16f;
		}
	}
	class JamCount_Dia : Ability
	{
		public JamCount_Dia()
		{
			name = "十万大钞";
			explain_get = "获取2000个以上的钻石";
			explain_ability = "手指点击速度缩短17%";
			IconState = "State_money";
		}
		public override void OnJamGet()
		{
			if( isComplete() ) return;

			// Either-or jam test with "2000" for both the current amount and UseJamCount.
			if( moneymanager.CompareStr( moneymanager.GetJam(), "2000" ) )
			{
				Complete();
			}
			if( moneymanager.CompareStr( PlayInfoManager.UseJamCount, "2000" ) )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.17f;
		}
	}
	class JamUse_Dia : Ability
	{
		public JamUse_Dia()
		{
			name = "谢谢...谢谢...";
			explain_get = "使用2000个以上的钻石";
			explain_ability = "手指点击速度缩短17%";
			IconState = "State_money";
		}
		public override void OnJamUse( string _val )
		{
			if( isComplete() ) return;

			// 500 jams used give 500 / 2000 × 100 = 25%.
			complete_rate = Convert.ToSingle(PlayInfoManager.UseJamCount) / 2000.0f * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportSpeed += 0.17f;
		}
	}
	class NoTouch_Dia : Ability
	{
		public NoTouch_Dia()
		{
			name = "昏睡状态";
			explain_get = "不点击 持续168小时";
			explain_ability = "手指持续时间增加17%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// Divisor 604800: a WaitTime of 302400 gives 50%.
			complete_rate = (float)PlayInfoManager.WaitTime / (float)604800 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.17f;
		}
	}
	class GoldMoney_Dia : Ability
	{
		public GoldMoney_Dia()
		{
			name = "沙拉拉拉拉~";
			explain_get = "黄金币出现5000次以上";
			explain_ability = "手指持续时间增加17%";
			IconState = "State_money";
		}
		public override void OnGoldMoney()
		{
			if( isComplete() ) return;

			// 1000 gold coins give 20%.
			complete_rate = (float)PlayInfoManager.GoldCount / (float)5000 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddSupportAlive += 0.17f;
		}
	}
	class HundredPotion_Dia : Ability
	{
		public HundredPotion_Dia()
		{
			name = "炼金术士";
			explain_get = "获取30瓶100级以上的魔法饮料";
			explain_ability = "黄金币出现概率增加25%";
			IconState = "State_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int Over100Count = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 100 )
				{
					Over100Count++;
				}
			}

			// Ten qualifying nodes give 33.33%, saved as "33".
			complete_rate = (float)Over100Count / (float)30 * 100.0f;

			if( isComplete() )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddGoldmoneyRate += 0.25f;
		}
	}
	/// <summary>
	/// Sits at list index 100, after End_OverUp_6 to 15 and before End_OverUp_1, so its save token
	/// and template follow that position.
	/// </summary>
	class End_MaxPotion_1 : Ability
	{
		public End_MaxPotion_1()
		{
			name = "菜鸟选手";
			explain_get = "MAX 等级的魔法饮料5个以上";
			explain_ability = "每秒增加5%";
			IconState = "state_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int maxCount = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				// A level of 999 or more counts as maxed.
				if( node.level >= 999 )
				{
					maxCount++;
				}
			}

			complete_rate = (float)maxCount / (float)5 * 100.0f;

			// Completion is tested on the node count rather than the rate: 3 maxed nodes store 60%
			// and leave it incomplete.
			if( maxCount >= 5 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.05f;
		}
	}
	class End_MaxPotion_2 : Ability
	{
		public End_MaxPotion_2()
		{
			name = "烂醉如泥";
			explain_get = "MAX 等级的魔法饮料10个以上";
			explain_ability = "每秒增加金额7%";
			IconState = "state_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int maxCount = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 999 )
				{
					maxCount++;
				}
			}

			// Seven maxed nodes give 70%; ten complete it and add 0.07 to AddMPS.
			complete_rate = (float)maxCount / (float)10 * 100.0f;

			if( maxCount >= 10 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.07f;
		}
	}
	class End_MaxPotion_3 : Ability
	{
		public End_MaxPotion_3()
		{
			name = "额~~~真是醉了~~~";
			explain_get = "MAX 等级的魔法饮料30个以上";
			explain_ability = "每秒增加10%";
			IconState = "state_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int maxCount = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 999 )
				{
					maxCount++;
				}
			}

			// Fifteen maxed nodes give 50%.
			complete_rate = (float)maxCount / (float)30 * 100.0f;

			if( maxCount >= 30 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.1f;
		}
	}
	class End_MaxPotion_4 : Ability
	{
		public End_MaxPotion_4()
		{
			name = "SCP-[数据清零]";
			explain_get = "MAX 等级的魔法饮料50个以上";
			explain_ability = "每秒增加金额13%";
			IconState = "state_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int maxCount = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 999 )
				{
					maxCount++;
				}
			}

			// Twenty maxed nodes give 40%; completion adds 0.13 to AddMPS.
			complete_rate = (float)maxCount / (float)50 * 100.0f;

			if( maxCount >= 50 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.13f;
		}
	}
	class End_MaxPotion_5 : Ability
	{
		public End_MaxPotion_5()
		{
			name = "药物中毒";
			explain_get = "MAX 等级的魔法饮料100个以上";
			explain_ability = "每秒增加金额15%";
			IconState = "state_potion";
		}
		public override void OnBuyItem()
		{
			if( isComplete() ) return;

			int maxCount = 0;

			foreach( moneymanager.Price_Node node in moneymanager.Menu1_Nodes )
			{
				if( node.level >= 999 )
				{
					maxCount++;
				}
			}

			complete_rate = (float)maxCount / (float)100 * 100.0f;

			// Needs 100 nodes at level 999 or more, so Menu1_Nodes must hold at least 100 entries
			// for this to complete; 25 maxed nodes give 25%.
			if( maxCount >= 100 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.15f;
		}
	}
	class End_OverUp_1 : Ability
	{
		public End_OverUp_1()
		{
			name = "业报";
			explain_get = "目前资产业元以上";
			explain_ability = "无敌模式时获取金额增加5%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// Tests the length member of the current Money value, not its amount; 76 is the unit
			// the later steps multiply, as in 380 = 5 × 76 and 760 = 10 × 76. No partial rate is
			// written.
			if( moneymanager.GetMoney().length > 76 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.05f;
		}
	}
	class End_OverUp_2 : Ability
	{
		public End_OverUp_2()
		{
			name = "这都是业报啊";
			explain_get = "目前资产业5元以上";
			explain_ability = "无敌模式时获得金额增加7%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 380 is 5 × 76; completion adds 0.07 to AddFevermoney.
			if( moneymanager.GetMoney().length > 380 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.07f;
		}
	}
	class End_OverUp_3 : Ability
	{
		public End_OverUp_3()
		{
			name = "跌跌撞撞";
			explain_get = "目前资产业10元以上";
			explain_ability = "无敌模式时获取金额增加10%";
			IconState = "State_money";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 760 is 10 × 76; completion adds 0.1 to AddFevermoney.
			if( moneymanager.GetMoney().length > 760 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddFevermoney += 0.1f;
		}
	}
	/// <summary>
	/// Sits at list index 90, ahead of End_OverUp_1 at 105, so save positions follow the Awake list
	/// and not the number in the class name.
	/// </summary>
	class End_OverUp_6 : Ability
	{
		public End_OverUp_6()
		{
			name = "完全无解";
			explain_get = "目前资产业150元以上";
			explain_ability = "每秒增加5%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 11400 is 150 × 76; this and the following length steps add to AddMPS instead of
			// AddFevermoney.
			if( moneymanager.GetMoney().length > 11400 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.05f;
		}
	}
	class End_OverUp_7 : Ability
	{
		public End_OverUp_7()
		{
			name = "日常生活的极限";
			explain_get = "目前资产业200元以上";
			explain_ability = "每秒增加金额7%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 15200 is 200 × 76.
			if( moneymanager.GetMoney().length > 15200 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.07f;
		}
	}
	class End_OverUp_8 : Ability
	{
		public End_OverUp_8()
		{
			name = "这简直是不可能";
			explain_get = "目前资产业300元以上";
			explain_ability = "每秒增加10%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 22800 is 300 × 76.
			if( moneymanager.GetMoney().length > 22800 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.1f;
		}
	}
	class End_OverUp_9 : Ability
	{
		public End_OverUp_9()
		{
			name = "四大天王";
			explain_get = "目前资产业400元以上";
			explain_ability = "每秒增加金额13%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 30400 is 400 × 76; completion adds 0.13.
			if( moneymanager.GetMoney().length > 30400 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.13f;
		}
	}
	class End_OverUp_10 : Ability
	{
		public End_OverUp_10()
		{
			name = "半人半魔";
			explain_get = "目前资产业500元以上";
			explain_ability = "每秒增加金额15%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 38000 is 500 × 76.
			if( moneymanager.GetMoney().length > 38000 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.15f;
		}
	}
	class End_OverUp_11 : Ability
	{
		public End_OverUp_11()
		{
			name = "地狱守卫";
			explain_get = "目前资产业600元以上";
			explain_ability = "每秒增加10%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 45600 is 600 × 76; completion adds 0.1, less than the step before it.
			if( moneymanager.GetMoney().length > 45600 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.1f;
		}
	}
	class End_OverUp_12 : Ability
	{
		public End_OverUp_12()
		{
			name = "毗沙门天财神护法";
			explain_get = "目前资产业700元以上";
			explain_ability = "每秒增加金额15%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 53200 is 700 × 76.
			if( moneymanager.GetMoney().length > 53200 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.15f;
		}
	}
	class End_OverUp_13 : Ability
	{
		public End_OverUp_13()
		{
			name = "好难起名字啊";
			explain_get = "目前资产业150元以上";
			explain_ability = "每秒增加20%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 60800 is 800 × 76; completion adds 0.2 to AddMPS.
			if( moneymanager.GetMoney().length > 60800 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.2f;
		}
	}
	class End_OverUp_14 : Ability
	{
		public End_OverUp_14()
		{
			name = "↑↑↑↑上↑↑↑↑";
			explain_get = "目前资产业900元以上";
			explain_ability = "每秒增加25%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 68400 is 900 × 76.
			if( moneymanager.GetMoney().length > 68400 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.25f;
		}
	}
	class End_OverUp_15 : Ability
	{
		public End_OverUp_15()
		{
			name = "超越人类";
			explain_get = "目前资产业1000元以上";
			explain_ability = "每秒增加30%";
			IconState = "state_potion";
		}
		public override void onUpdate()
		{
			if( isComplete() ) return;

			// 76000 is 1000 × 76, the largest length step; completion adds 0.3 to AddMPS.
			if( moneymanager.GetMoney().length > 76000 )
			{
				Complete();
			}
		}
		protected override void AddAbility()
		{
			AbilityManager.AddMPS += 0.3f;
		}
	}
}
