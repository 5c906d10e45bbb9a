/*
 * Handles in-game purchases, upgrade price growth, display strings for large numbers, the bank
 * deposit and interest rules, and the reset and saving of player state kept in static fields of
 * moneymanager. Every purchase path ends in onPurchased_success, which looks up a price and item
 * count for a product ID in the active platform's shop table and passes them to
 * OnPurchaseVerifySuccess. Price_Node keeps a base price and level and rebuilds its current price
 * by repeating a growth step. GetSaveData flattens the statics into a '|'-separated string,
 * SaveDate encrypts it to SaveDataPath, and SetZero resets the statics and reprices every node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public partial class moneymanager : MonoBehaviour {

	/// <summary>
	/// Starts payment for the currently selected Purchase_BuyItem; the product ID is the minigame
	/// prefix followed by its tableNum.
	/// </summary>
	public void BuyMinigamePass()
	{
		string price = Purchase_BuyItem.price.number;
		string goodsId = Purchase_BuyItem.tableNum;

		// When the pay switch is on, uipay handles payment on every platform; otherwise the
		// platform chooses the flow.
		if (GameSwitch.pay_switch)
		{
			uipay.SetMenu(true);
			uipay.show(goodsId,"me.draritro.suddenrich.minigame" + goodsId, Purchase_BuyItem.name, price, Purchase_BuyItem.state.number);
		}
		else
		{
			if (PLATFORM == PLATFORM_KuYu)
			{
				// goodsId must be a decimal integer, or Int32.Parse throws; the parsed value keys
				// the platform shop table.
				uint num = (uint)(Int32.Parse(goodsId));
				Shop_KuYuTemplate temp = ShopTable_KuYu.GetSingleton().Get(num);
				string tempText = temp.filename;
				LPayInfo.SetMenu(true, tempText, price,Purchase_BuyItem.name);
				LPayInfo.show(goodsId,"me.draritro.suddenrich.minigame"+goodsId, Purchase_BuyItem.name, price, Purchase_BuyItem.state.number);
			}
			else if (PLATFORM == PLATFORM_Tencent)
			{
                GameObject dObject = GameObject.Find(DYNAIMC_GAMEOBJECT_NAME);
				TencentBillingLogic Instance = dObject.GetComponent<TencentBillingLogic>();
				Instance.sendBilling(goodsId, "me.draritro.suddenrich.minigame"+goodsId, Purchase_BuyItem.name, price);
				
			}
			else // IOS
			{
				uint num = (uint)(Int32.Parse(goodsId));
				Shop_IOSTemplate temp = ShopTable_IOS.GetSingleton().Get(num);
				string tempText = temp.filename;
				LPayInfo.SetMenu(true, tempText, price,Purchase_BuyItem.name);

				LPayInfo.show(goodsId,"me.draritro.suddenrich.minigame"+goodsId, Purchase_BuyItem.name, price, Purchase_BuyItem.state.number);
			}
		}
	}
	/// <summary>
	/// Sets the flag and selected item, then grants straight away through onPurchased_success
	/// without opening any payment UI.
	/// </summary>
	public void BuyVIPPass()
	{
		isVIP_PassPurchasing = true;

		Purchase_BuyItem = PassVIP_Node;
		onPurchased_success("me.draritro.suddenrich.ToVIP");
	}
	public void CharacterPurchase()
	{
		// Costs 6666 Jam: it is deducted only when CompareStr accepts the balance, and otherwise
		// an error message is shown instead.
		if (CompareStr(Jam, "6666"))
		{
			isCharacterPurchasing = true;
			SubJam("6666");
			onPurchased_success("me.draritro.suddenrich.character");
		}
		else
		{
			ingameUI ui = GameObject.Find("UI").GetComponent<ingameUI>();
			ui.SetMessage("宝石不足！请充值！", null, true, -1f, -1f);
		}
	}

	public void DailyGiftItemPurchase()
	{
		isDailyGiftPurchasing = true;
		onPurchased_success("me.draritro.suddenrich.daily_gift");
	}
	
	/// <summary>
	/// Each branch maps itemId back to a shop row and takes that row's price and count. If nothing
	/// matches, itemNum stays -1 and price stays empty, but OnPurchaseVerifySuccess and
	/// OnPurchaseEnd are still called.
	/// </summary>
	public void onPurchased_success(string itemId)
	{
		string	price = string.Empty;
		int		itemNum = -1;
		
		
		if (PLATFORM == PLATFORM_MIGU)
		{
			// Rows with key 0 or a null value are skipped.
			foreach(KeyValuePair<uint, Shop_MiGuTemplate> it in ShopTable_MiGu.GetSingleton().mMap)
			{
				if (it.Key != 0 && it.Value != null)
				{
					string itemName = string.Empty;
					// Goods type 1 builds an item ID and type 2 a minigame ID; any other type
					// leaves the name empty, so that row can only match through the fixed IDs
					// below.
					switch(it.Value.mGoodsType)
					{
						case 1 :
							itemName = "me.draritro.suddenrich.item" + it.Key.ToString();
							break;
						case 2 :
							itemName = "me.draritro.suddenrich.minigame" + it.Key.ToString();
							break;
						default :
							break;
					}

					if (itemName.Equals(itemId))
					{
						price = it.Value.mRmbPrice.ToString();
						itemNum = (int)it.Value.mCount;
						break;
					}

					// The fixed VIP, character and daily-gift IDs are tested inside the loop, so
					// they are recognized only once a usable row has been reached; on an empty
					// table they fall through with itemNum -1.
					if (itemId.Equals("me.draritro.suddenrich.ToVIP"))
					{
						price = "50000";
						itemNum = 112;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.character"))
					{
						price = "9900";
						itemNum = 108;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.daily_gift"))
					{
						price = "49900";
						itemNum = 109;
						break;
					}
				}
			}
		}	
		else if (PLATFORM == PLATFORM_PUBLIC || PLATFORM == PLATFORM_Tencent || PLATFORM == PLATFORM_LenoVo)
		{
			// PUBLIC, Tencent and LenoVo share the generic ShopTable; the matching rules are the
			// same as the MIGU branch.
			foreach(KeyValuePair<uint, ShopTemplate> it in ShopTable.GetSingleton().mMap)
			{
				if (it.Key != 0 && it.Value != null)
				{
					string itemName = string.Empty;
					switch(it.Value.mGoodsType)
					{
						case 1 :
							itemName = "me.draritro.suddenrich.item" + it.Key.ToString();
							break;
						case 2 :
							itemName = "me.draritro.suddenrich.minigame" + it.Key.ToString();
							break;
						default :
							break;
					}

					if (itemName.Equals(itemId))
					{
						price = it.Value.mRmbPrice.ToString();
					 	itemNum = (int)it.Value.mCount;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.ToVIP"))
					{
						price = "50000";
						itemNum = 112;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.character"))
					{
						price = "9900";
						itemNum = 108;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.daily_gift"))
					{
						price = "49900";
						itemNum = 109;
						break;
					}
				}
			}
		}
		else if (PLATFORM == PLATFORM_IOS)
		{
			foreach(KeyValuePair<uint, Shop_IOSTemplate> it in ShopTable_IOS.GetSingleton().mMap)
			{
				if (it.Key != 0 && it.Value != null)
				{
					string itemName = string.Empty;
					switch(it.Value.mGoodsType)
					{
						case 1 :
							itemName = "me.draritro.suddenrich.item" + it.Key.ToString();
							break;
						case 2 :
							itemName = "me.draritro.suddenrich.minigame" + it.Key.ToString();
							break;
						default :
							break;
					}

					if (itemName.Equals(itemId))
					{
						price = it.Value.mRmbPrice.ToString();
					 	itemNum = (int)it.Value.mCount;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.ToVIP"))
					{
						price = "50000";
						itemNum = 112;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.character"))
					{
						price = "9900";
						itemNum = 108;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.daily_gift"))
					{
						price = "49900";
						itemNum = 109;
						break;
					}
				}
			}
		}
		else if (PLATFORM == PLATFORM_KuYu)
		{
			foreach(KeyValuePair<uint, Shop_KuYuTemplate> it in ShopTable_KuYu.GetSingleton().mMap)
			{
				if (it.Key != 0 && it.Value != null)
				{
					string itemName = string.Empty;
					switch(it.Value.mGoodsType)
					{
						case 1 :
							itemName = "me.draritro.suddenrich.item" + it.Key.ToString();
							break;
						case 2 :
							itemName = "me.draritro.suddenrich.minigame" + it.Key.ToString();
							break;
						default :
							break;
					}

					if (itemName.Equals(itemId))
					{
						price = it.Value.mRmbPrice.ToString();
					 	itemNum = (int)it.Value.mCount;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.ToVIP"))
					{
						price = "50000";
						itemNum = 112;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.character"))
					{
						price = "9900";
						itemNum = 108;
						break;
					}

					if (itemId.Equals("me.draritro.suddenrich.daily_gift"))
					{
						price = "49900";
						itemNum = 109;
						break;
					}
				}
			}
		}
		Debug.Log("itemNum ========" + itemNum);
		OnPurchaseVerifySuccess(itemNum, price);
	
		OnPurchaseEnd();
	}
	
	/// <summary>
	/// True while any of the three direct-grant purchases has its flag set.
	/// </summary>
	public static bool isPurchasing()
	{
		return 	isCharacterPurchasing || isDailyGiftPurchasing || isVIP_PassPurchasing;
	}

	//======== Number <-> String ======//
	public class Price_Node
	{
		public string name;
		public Money price, price_root;
		public int level;
		public Money state;
		public string tableNum;
		private int level_root;

		public Price_Node(string _name, string _price, string _state, string _tableNum)
		{
			name = _name;
			price = new Money(_price);
			state = new Money(_state);
			level = 0;

			price_root = new Money(price);
			level_root = level;

			tableNum =_tableNum;
		}

		public Price_Node(string _name, string _price, string _state)
		{
			name = _name;
			price = new Money(_price);
			state = new Money(_state);
			level = 0;
			
			price_root = new Money(price);
			level_root = level;
		}
	
		public Price_Node(string _name, string _price, string _state, int _level)
		{
			name = _name;
			price = new Money(_price);
			state = new Money(_state);
			level = _level;
			
			price_root = new Money(price);
			level_root = level;
		}


		public Price_Node(string _name, Money _price, Money _state)
		{
			name = _name;
			price = new Money(_price);
			state = new Money(_state);
			level = 0;
			
			price_root = new Money(price);
			level_root = level;
		}
		public Price_Node(string _name, Money _price, Money _state, int _level)
		{
			name = _name;
			price = new Money(_price);
			state = new Money(_state);
			level = _level;
			
			price_root = new Money(price);
			level_root = level;
		}

		public Money price_10
		{
			get;
			private set;
		}

		/// <summary>
		/// Applies SetPriceOnce once per level on top of the current price, so the price should be
		/// reset first or growth compounds. Menu1 caps the steps at 70: with base 100 and level 2,
		/// the price goes 100 → 130 → 169. Menu2 doubles per level, so base 100 at level 3 gives
		/// 800.
		/// </summary>
		public void SetPriceByLevel(bool _isMenu1)
		{

			int	temp_level = level;
			if (_isMenu1)
			{
				temp_level = Mathf.Clamp(temp_level, 0, 70);
			}
			for (int i = 0; i < temp_level; ++i)
			{
				SetPriceOnce(_isMenu1);
			}
			if (_isMenu1)
			{
				SetPrice10();
			}
		}

		public void SetPriceOnce(bool _isMenu1)
		{
			if (_isMenu1)
			{
				price.MulMoney(1.3f);
			}
			else 
			{
				price.AddMoney(new Money(price));
			}
		}
		
		/// <summary>
		/// Sums the cost of the next ten levels starting from the current price. Each later price
		/// grows by 1.3 only while level+i is at most 70, so at level 80 with price P the result is
		/// 10P. Summing stops past level 999, so at level 995 only five prices are added.
		/// </summary>
		public void SetPrice10()
		{
			price_10 = new Money(price);
			Money temp = new Money(price);
			for (int i = 1; i < 10; ++i)
			{
				if (level + i > 999)
				{
					break;
				}
				if (level + i <= 70)
				{
					temp.MulMoney(1.3f);
				}
				price_10.AddMoney(temp);
			}
			
		}

		/// <summary>
		/// Restores level_root and rebuilds the price from price_root; price_10 is left as it was.
		/// </summary>
		public void SetZero()
		{
			level = level_root;
			price = new Money(price_root);
		}
	}

	/// <summary>
	/// Inserts a comma every three digits from the right, working leftward from the original
	/// length. "1234567" becomes "1234,567" and then "1,234,567"; the i &gt; 0 test stops a leading
	/// comma on "123456".
	/// </summary>
	public static string NumToMoney(string _val)
	{
		for (int i = _val.Length - 3; i > 0; i -= 3)
		{
			_val = _val.Insert(i, ",");
		}
		return _val;
	}

	/// <summary>
	/// Computes how many trailing digits to hide and the unit text to show. Every full 76 digits
	/// beyond the first block add one to _maxunit_count and prepend one marker character. The
	/// remaining head is then cut to the largest multiple of 4 it exceeds, and the matching unit
	/// character is prepended.
	/// </summary>
	private static void GetCutlenghtAndUnit(string _numstr, ref int _cutlength, ref string _unit, ref int _maxunit_count)
	{
		if (_unit.Length == 0)
		{
			_unit = "元";
		}
		// Runs ceil(length/76) times; the next check backs off one step when the cut would swallow
		// the whole string. For 100 digits, cutlength goes 152 → 76 and the count goes 2 → 1; for
		// 76 digits or fewer, both end at 0.
		for (int i = 0; i < _numstr.Length; i += 76)
		{
			_cutlength += 76;
			++_maxunit_count;
		}
		string _str = _numstr;
		if (_cutlength >= _str.Length)
		{
			_cutlength -= 76;
			--_maxunit_count;
		}
		if (_cutlength != 0)
		{
			_unit = _unit.Insert(0, "业");
			_str = _str.Substring(0, _str.Length - _cutlength);
		}
		
		// Picks the unit by the largest multiple of 4 that the remaining digits exceed; a 6-digit
		// head adds 4 to the cut, and 4 digits or fewer adds nothing.
		if (_str.Length > 72)
		{
			_cutlength += 72;
			_unit = _unit.Insert(0, "怯");
		}
		else if (_str.Length > 68)
		{
			_cutlength += 68;
			_unit = _unit.Insert(0, "无");
		}
		else if (_str.Length > 64)
		{
			_cutlength += 64;
			_unit = _unit.Insert(0, "不");
		}
		else if (_str.Length > 60)
		{
			_cutlength += 60;
			_unit = _unit.Insert(0, "那");
		}
		else if (_str.Length > 56)
		{
			_cutlength += 56;
			_unit = _unit.Insert(0, "阿");
		}
		else if (_str.Length > 52)
		{
			_cutlength += 52;
			_unit = _unit.Insert(0, "恒");
		}
		else if (_str.Length > 48)
		{
			_cutlength += 48;
			_unit = _unit.Insert(0, "极");
		}
		else if (_str.Length > 44)
		{
			_cutlength += 44;
			_unit = _unit.Insert(0, "载");
		}
		else if (_str.Length > 40)
		{
			_cutlength += 40;
			_unit = _unit.Insert(0, "正");
		}
		else if (_str.Length > 36)
		{
			_cutlength += 36;
			_unit = _unit.Insert(0, "涧");
		}
		else if (_str.Length > 32)
		{
			_cutlength += 32;
			_unit = _unit.Insert(0, "沟");
		}
		else if (_str.Length > 28)
		{
			_cutlength += 28;
			_unit = _unit.Insert(0, "穰");
		}
		else if (_str.Length > 24)
		{
			_cutlength += 24;
			_unit = _unit.Insert(0, "秭");
		}
		else if (_str.Length > 20)
		{
			_cutlength += 20;
			_unit = _unit.Insert(0, "垓");
		}
		else if (_str.Length > 16)
		{
			_cutlength += 16;
			_unit = _unit.Insert(0, "京");
		}
		else if (_str.Length > 12)
		{
			_cutlength += 12;
			_unit = _unit.Insert(0, "兆");
		}
		else if (_str.Length > 8)
		{
			_cutlength += 8;
			_unit = _unit.Insert(0, "亿");
		}
		else if (_str.Length > 4)
		{
			_cutlength += 4;
			_unit = _unit.Insert(0, "万");
		}
		// The marker count is written as a number only for two or more 76-digit steps. With 200
		// digits the cut ends at 152 + 44 = 196, and "2" is inserted after the marker.
		if (_cutlength != 0 && _maxunit_count > 1)
		{
			_unit = _unit.Insert(_unit.IndexOf("业") + 1, _maxunit_count.ToString());
		}
	}

	/// <summary>
	/// With no cut, returns the comma-grouped digits plus the unit. Otherwise it keeps the head
	/// digits plus two more as decimals: "123456" becomes "12.34" plus the unit, and "120056" drops
	/// the "00" to give "12" plus the unit.
	/// </summary>
	public static string NumToWon(string _str)
	{
		string _numstr = _str;
		int			cutlength = 0, maxUnitCount = 0;
		string		unit = string.Empty;
		GetCutlenghtAndUnit(_numstr, ref cutlength, ref unit, ref maxUnitCount);

		if (cutlength == 0)
		{
			_numstr = NumToMoney(_numstr) + unit;
		}
		else
		{
			_numstr = _numstr.Substring(0, _numstr.Length - (cutlength - 2));
			if (_numstr[_numstr.Length - 1] == '0' && _numstr[_numstr.Length - 2] == '0')
			{
				_numstr = _numstr.Substring(0, _numstr.Length - 2);
			}
			else
			{
				_numstr = _numstr.Insert(_numstr.Length - 2, ".");
			}
			_numstr += unit;
		}

		return _numstr;
	}
	
	/// <summary>
	/// Like NumToWon but without decimals: the head digits are comma-grouped, so "123456" becomes
	/// "12" plus the unit.
	/// </summary>
	public static string NumToMoneyWon(string _str)
	{
		string _numstr = _str;
		int cutlength = 0, maxUnitCount = 0;
		string unit = string.Empty;
		GetCutlenghtAndUnit(_numstr, ref cutlength, ref unit, ref maxUnitCount);
		
		if (cutlength == 0)
		{
			_numstr = NumToMoney(_numstr) + unit;
		}
		else
		{
			_numstr = NumToMoney(_numstr.Substring(0, _numstr.Length - cutlength)) + unit;
		}
		
		return _numstr;
	}

	public static string NumToWon(Money _money)
	{
		return _money.ToWon();
	}
	
	public static string NumToMoneyWon(Money _money)
	{
		return _money.ToMoneyWon();
	}
	//======== Number <-> String ======//

	//====== Bank -====================//
	public static void DepositMoney(Money _val, float _interest_rate, System.DateTime _server_now)
	{
		bank_money.AddMoney(_val);
		bank_max_money = new Money(bank_money);
		bank_max_money.MulMoney(_interest_rate);
		total_money.SubMoney(_val);
		if (bank_deposit_time == DateTime.MinValue)
		{
			bank_deposit_time = _server_now;
		}
	}

	/// <summary>
	/// Credits the passed amount, which is not necessarily bank_money, and clears every bank field,
	/// so the next deposit restarts the timer.
	/// </summary>
	public static void Withdraw(Money _widthdraw_money)
	{
		total_money.AddMoney(_widthdraw_money);
		bank_money = new Money("0");
		bank_max_money = new Money("0");
		bank_deposit_time = DateTime.MinValue;
	}

	/// <summary>
	/// Returns 1 for an empty bank. The 100× test runs before the 5× test, so a cap that passes
	/// both gives -1, one that passes only the 5× test gives 2, and anything else gives 1.
	/// </summary>
	public static int GetInterestRate()
	{
		int temp = 1;
		
		if (bank_money.number == "0")
		{
			return 1;
		}

		if (CompareStr(bank_max_money, MulNumString(bank_money, 100)))
		{
			temp = -1;
		}
		else if (CompareStr(bank_max_money, MulNumString(bank_money, 5)))
		{
			temp = 2;
		}
			
		return temp;
	}

	/// <summary>
	/// Interest is 1% of the amount times (rate + bonus) times AbilityManager.AddInterestMoney;
	/// 1000 at rate 2 with no bonus and multiplier 1 gives 20.
	/// </summary>
	public static Money GetInterest(Money _money, float _bonus_interest = 0)
	{
		Money temp = new Money (_money);
		temp.MulMoney (0.01f);
		temp.MulMoney ((GetInterestRate()+ _bonus_interest) * AbilityManager.AddInterestMoney);;
		return temp;
	}

	public static System.DateTime GetInterestTime(System.DateTime _time)
	{
		// A larger AddInterestTime shortens the wait before interest is due.
		return _time.AddSeconds(Bank.GetInterestSeconds() / AbilityManager.AddInterestTime);
	}

	public static bool isBankMax()
	{
		// Counts as full when CompareStr holds or when the == operator reports the two as equal.
		return CompareStr(bank_money, bank_max_money) == true || bank_money == bank_max_money;
	}

	//====== Bank ====================//

	//======= SaveLoad ======//
	public static void SetZero()
	{
		total_money = new Money("0");
		money_per_sec = new Money("0");
		money_per_get = new Money("0");
		
		bank_money = new Money("0");
		bank_max_money = new Money("0");
		bank_deposit_time = DateTime.MinValue;

		Jam = "0";
		
		foreach(Price_Node _node in Menu1_Nodes)
		{
			_node.SetZero();
			_node.level = 0;
		}
		foreach(Price_Node _node in Menu2_Nodes)
		{
			_node.SetZero();
			_node.level = 0;
		}
		Menu2_Nodes [0].level = 1;
		foreach(Price_Node _node in Menu1_Nodes)
			_node.SetPriceByLevel(true);
		foreach(Price_Node _node in Menu2_Nodes)
			_node.SetPriceByLevel(false);
		
		SetMPG();
		SetMPS();
		
		PassTutorial_Rate = 
		PassTutorial_Fever = 
		PassTutorial_Bank = 
		PassTutorial = false;

		LastPlay = DateTime.MinValue;

		DonateMoney = new Money("0");
		DonateCount = 0;
		DonateTime = DateTime.MinValue;

		LastNoticeTime = DateTime.MinValue;

		isReciveCrossPromotionGetReward = 0;

		DailyGiftLevel = -1;
		
		PassVIP_Node.level = 0;
	
		RulletAdTime = DateTime.MinValue;
		RulletVIPAdTime = DateTime.MinValue;
		AbilitySlotAdTime = DateTime.MinValue;
	}
	
	/// <summary>
	/// Clears the same values as SetZero but with differences: Jam becomes empty instead of "0",
	/// node levels return to level_root instead of 0, and prices and rates are not recomputed.
	/// </summary>
	public static void SetZeroBack()
	{
		total_money = new Money("0");
		money_per_sec = new Money("0");
		money_per_get = new Money("0");
		
		bank_money = new Money("0");
		bank_max_money = new Money("0");
		bank_deposit_time = DateTime.MinValue;
		
		Jam = string.Empty;
		
		foreach(Price_Node _node in Menu1_Nodes)
			_node.SetZero();
		foreach(Price_Node _node in Menu2_Nodes)
			_node.SetZero();
		Menu2_Nodes [0].level = 1;

		PassTutorial = false;
		PassTutorial_Fever = false;
		PassTutorial_Rate = false;
		PassTutorial_Bank = false;

		DonateMoney = new Money("0");
		DonateCount = 0;

		LastPlay = DateTime.MinValue;

		DonateTime = DateTime.MinValue;
	
		LastNoticeTime = DateTime.MinValue;

		isReciveCrossPromotionGetReward = 0;

		DailyGiftLevel = -1;
		
		PassVIP_Node.level = 0;

		RulletAdTime = DateTime.MinValue;
		RulletVIPAdTime = DateTime.MinValue;
		AbilitySlotAdTime = DateTime.MinValue;
}
	/// <summary>
	/// Deletes the save file if it exists, then resets the state in memory.
	/// </summary>
	public static void DeleteData(string _userID)
	{
		if (File.Exists(SaveDataPath))
		{
			File.Delete (SaveDataPath);
		}
		SetZero();
	}

	void OnApplicationFocus()
	{
		SaveDate();
	}

	void OnApplicationPause()
	{
		SaveDate();
	}

	/// <summary>
	/// Appends "@" and the user ID to the save string. The file is emptied first because
	/// FileMode.OpenOrCreate does not truncate, and a shorter new file would otherwise keep old
	/// trailing bytes. On failure the error is only logged and reported, so the previous save may
	/// already be gone.
	/// </summary>
	public void SaveDate()
	{
		byte[] _saveData = System.Text.Encoding.UTF8.GetBytes(GetSaveData() + "@" + NetworkConstant.GetUserID());

		if (File.Exists(SaveDataPath))
		{
			File.WriteAllText(SaveDataPath, string.Empty);
		}

		try
		{
			FileStream fStream = File.Open(SaveDataPath, FileMode.OpenOrCreate);
			CryptoStream crStream = new CryptoStream(fStream, des.CreateEncryptor(), CryptoStreamMode.Write);
			crStream.Write(_saveData, 0, _saveData.Length);
			crStream.Close();

			fStream.Close();
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
			StartCoroutine(SendSaveFailLog(ex));	
		}
	}

	/// <summary>
	/// Coroutine that posts the current save string and the error message, encrypted by
	/// NetworkConstant.Encrypt, and then logs whether the request succeeded.
	/// </summary>
	private IEnumerator SendSaveFailLog(Exception e)
	{
		JSONClass jsonParam = new JSONClass();
		jsonParam["requestProtocol"] = "protocolClientMessage";
		jsonParam["userID"] = NetworkConstant.GetUserID();
		jsonParam["message"] = GetSaveData()+"   "+e.Message;
		
		string param = NetworkConstant.Encrypt(jsonParam.ToString());
		
		WWW w = new WWW(NetworkConstant.TOUCHTOUCH_API_AES_URL, Encoding.UTF8.GetBytes(param));
		yield return w;
		if (w.error != null)
		{
			Debug.Log("on send log fail : " + w.error);
		}
		else
		{
			Debug.Log("on send log complete : " + w.text);
		}
	}

	/// <summary>
	/// Fields are separated by '|', and Money values are written as "number,length". Menu1 level
	/// 999 is written as "!". Menu2 stores one sum of levels up to the first level 0: levels
	/// 3,2,0,5 store 5. The four tutorial flags are single t/f characters, and the order of fields
	/// is the format, so any reorder breaks existing saves.
	/// </summary>
	public static string GetSaveData()
	{
		string _data = string.Empty;

		_data += total_money.number + "," + total_money.length + "|";
		_data += money_per_sec.number + "," + money_per_sec.length + "|";
		_data += money_per_get.number + "," + money_per_get.length + "|";
		for (int i = 0; i < Menu1_Nodes.Count; ++i)
		{
			if (Menu1_Nodes[i].level == 999)
				_data += "!,";
			else
				_data += Menu1_Nodes[i].level + ",";
		}
		_data += "|";
		int t = 0;
		for (int i = 0; i < Menu2_Nodes.Count; ++i)
		{
			if (Menu2_Nodes[i].level == 0)
				break;
			t += Menu2_Nodes[i].level;
		}
		_data += t + "|";
		_data += bank_money.number + "," + bank_money.length + "|";
		_data += bank_max_money.number + "," + bank_max_money.length + "|";
		_data += bank_deposit_time.ToString() + "|";
		_data += PassTutorial ? "t" : "f";
		_data += PassTutorial_Bank ? "t" : "f";
		_data += PassTutorial_Fever ? "t" : "f";
		_data += PassTutorial_Rate ? "t" : "f";
		_data += "|" + Jam + "|";
		_data += LastPlay.ToString() + "|";
		_data += DonateMoney.number + "," + DonateMoney.length + "|";
		_data += DonateCount.ToString() + "|";
		_data += DonateTime.ToString() + "|";
		_data += LastNoticeTime.ToString("yyMMdd") + "|";
		_data += isReciveCrossPromotionGetReward + "|";
		_data += DailyGiftLevel + "|";
		_data += PassVIP_Node.level + "|";
		_data += RulletAdTime + "|";
		_data += RulletVIPAdTime + "|";
		_data += AbilitySlotAdTime + "|";
		_data += RulletAdCount + "|";
		_data += RulletVIPAdCount + "|";
		_data += AprilFool_Node.level + "|";
		_data += LastMissionTime.ToString() + "|";
		_data += DailyMissionLevel + "|";
		_data += DailyMissionCompleteCount + "|";
		_data += LastChangeNickname.ToString("yyMMdd") + "|";
		
		return _data;
	}

	public static bool isTutorialEnd()
	{
		// PassTutorial_Rate is not needed to count the tutorial as finished.
		return PassTutorial && PassTutorial_Bank && PassTutorial_Fever;
	}

	/// <summary>
	/// Joins each manager's save string with '#'.
	/// </summary>
	public static string GetTotalSaveData()
	{		
		return GetSaveData() + "#"
			+ AbilityManager.GetSaveData() + "#"
				+ BuildLayer.GetSaveData() + "#"
				+ PlayInfoManager.GetSaveData() + "#"
				+ charactercontrol.GetSaveData() + "#"
				+ RankWarInfoManager.GetSaveData();
	}

	public static int get_time_stamp(System.DateTime time)
	{
		// Counting from 1970-01-01 08:00 means a time given in UTC+8 yields a Unix timestamp;
		// Convert.ToInt32 rounds and throws OverflowException past the int range.
		System.DateTime dtStart = new System.DateTime(1970, 1, 1, 8, 0, 0);
		
		return System.Convert.ToInt32((time - dtStart).TotalSeconds);
	}
	
	public static string get_time_string(int time)
	{ //接受一个秒为单位的
		// Minutes are not wrapped into hours, so 3725 seconds gives "62:05".
		string minute = time / 60<10 ? "0" + (time / 60).ToString() : (time / 60).ToString();
		string second = time % 60<10 ? "0" + (time % 60).ToString() : (time % 60).ToString();
		return minute + ":" + second;
	}
	//======= SaveLoad ======//
}
