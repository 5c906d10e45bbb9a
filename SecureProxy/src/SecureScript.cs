/*
 * Holds static entry points that each take an object array and return an empty string. Initialize
 * starts the logo coroutine on a FirstScene, and SecureMethod01 parses a '|'-separated save string
 * into moneymanager's static state. SecureMethod01 fills fields in a fixed order because later
 * steps read values set earlier, for example SetMPG reads the node levels restored just before it.
 * SecureMethod02 through SecureMethod09 have empty bodies.
 */
using UnityEngine;
using System;
using System.Globalization;
public class SecureScript : MonoBehaviour {
	/// Don't edit
	private static string _signature = "HK............................................................................................................................................................................................................................................................HK";
	/// <summary>
	/// parameters[0] must be a FirstScene. The coroutine is started by its name, so it only runs if
	/// FirstScene has a coroutine method named exactly ShowLogo.
	/// </summary>
	public static object Initialize(object[] parameters)
	{
		Debug.Log("<inItialize> ");
		FirstScene firstScene = (FirstScene)parameters[0];
		firstScene.StartCoroutine("ShowLogo");
		return "";
	}
    /// <summary>
    /// parameters[1] is the save string. Fields are split on '|', and each money field is split
    /// into a number string and an int on ','. Only indices 0 to 20 are read unconditionally.
    /// </summary>
    public static object SecureMethod01(object[] parameters)
    {
		moneymanager script = (moneymanager)parameters[0];
		string str_Load = (string)parameters[1];
		string[] datas = str_Load.Split('|');
		string[] money	= datas[0].Split(',');
		moneymanager.total_money = new Money(money[0], int.Parse(money[1]));
		string[] m_s	= datas[1].Split(',');
		moneymanager.money_per_sec = new Money(m_s[0], int.Parse(m_s[1]));
		string[] m_p_g	= datas[2].Split(',');
		moneymanager.money_per_get = new Money(m_p_g[0], int.Parse(m_p_g[1]));

		Debug.Log(string.Format("on load : {0}", moneymanager.money_per_get.number));

		// An empty per-second or per-get number resets everything through SetZero and returns
		// before any field from index 3 onward is read.
		if (moneymanager.money_per_sec.number == "" || moneymanager.money_per_get.number == "")
		{
			moneymanager.SetZero();
			return "";
		}

		string[] m_lvs	= datas[3].Split(',');
		// The bound is the smaller of the saved level count and the node count, so extra entries
		// on either side are ignored. A "!" entry means level 999. An empty entry keeps the node's
		// current level, but its price is still recalculated.
		for (int i=0; i<Mathf.Min(m_lvs.Length, moneymanager.Menu1_Nodes.Count); i++)
		{
			moneymanager.Price_Node node = moneymanager.Menu1_Nodes[i];
			if (i < m_lvs.Length) {
				if (m_lvs[i] == "!") node.level = 999;
				else
				{
					if (m_lvs[i].Length > 0)
						node.level = System.Convert.ToInt32(m_lvs[i]);
				}
			}
			node.SetPriceByLevel(true);
		}

		// A total is spread over the Menu2 nodes three levels at a time. For example, a total of 7
		// gives nodes 0 and 1 level 3 and node 2 level 1. A total of 6 sets node 2 to level 0.
		int major_index = 0;
		int major_total = System.Convert.ToInt32(datas[4]);
		int major_rest = major_total % 3;
		for (major_index = 0; major_index < major_total / 3; major_index++)
		{
			moneymanager.Menu2_Nodes[major_index].level = 3;
			moneymanager.Menu2_Nodes[major_index].SetPriceByLevel(false);
		}
		if (major_index < moneymanager.Menu2_Nodes.Count)
		{
			moneymanager.Menu2_Nodes[major_index].level = major_rest;
			moneymanager.Menu2_Nodes[major_index].SetPriceByLevel(false);
		}

		moneymanager.SetMPG();

		// Node 0 is forced to at least level 1 if it is at 0 or the per-get amount comes out as
		// "0", and the amount is then recomputed.
		if (moneymanager.Menu2_Nodes[0].level == 0 || moneymanager.GetMPG().number == "0")
		{
			moneymanager.Menu2_Nodes[0].level = 1;
			moneymanager.Menu2_Nodes[0].SetPriceByLevel(false);
			moneymanager.SetMPG();
		}

		Debug.Log(string.Format("on load : {0} / {1}", moneymanager.money_per_get.number, moneymanager.Menu2_Nodes[0].level));

		string[] bank	= datas[5].Split(',');
		moneymanager.bank_money = new Money(bank[0], int.Parse(bank[1]));
		string[] banker_money	= datas[6].Split(',');
		moneymanager.bank_max_money = new Money(banker_money[0], int.Parse(banker_money[1]));
		// A missing bank maximum defaults to twice the bank money.
		if (moneymanager.bank_max_money.number == "")
			moneymanager.bank_max_money = moneymanager.MulNumString(moneymanager.bank_money, 2f);

		moneymanager.bank_deposit_time = System.DateTime.Parse(datas[7]);

		// This field must have at least four characters, and 't' marks a passed tutorial.
		moneymanager.PassTutorial = datas[8][0] == 't';
		moneymanager.PassTutorial_Bank = datas[8][1] == 't';
		moneymanager.PassTutorial_Fever = datas[8][2] == 't';
		moneymanager.PassTutorial_Rate = datas[8][3] == 't';

		moneymanager.Jam = datas[9];
		if (moneymanager.Jam == "")
			moneymanager.Jam = "0";

		moneymanager.LastPlay = DateTime.Parse(datas[10]);
		// A year of 9999 marks "never played" and becomes DateTime.MinValue.
		if (moneymanager.LastPlay.Year == 9999)
			moneymanager.LastPlay = DateTime.MinValue;

		var scoreDatas = datas[11].Split(',');
		moneymanager.DonateMoney = new Money(scoreDatas[0], int.Parse(scoreDatas[1]));
		if (moneymanager.DonateMoney.number == "")
			moneymanager.DonateMoney = new Money("0");

		moneymanager.DonateCount = System.Convert.ToInt32(datas[12]);
		moneymanager.DonateTime = DateTime.Parse(datas[13]);
		// This field must be exactly six digits in yyMMdd form, parsed with the invariant culture.
		// The other dates here use DateTime.Parse with the current culture.
		moneymanager.LastNoticeTime = System.DateTime.ParseExact(datas[14], "yyMMdd", CultureInfo.InvariantCulture);
		moneymanager.isReciveCrossPromotionGetReward = System.Convert.ToInt32(datas[15]);
		moneymanager.DailyGiftLevel = System.Convert.ToInt32(datas[16]);
		moneymanager.PassVIP_Node.level = System.Convert.ToInt32(datas[17]);
		moneymanager.RulletAdTime = DateTime.Parse(datas[18]);
		moneymanager.RulletVIPAdTime = DateTime.Parse(datas[19]);
		moneymanager.AbilitySlotAdTime = DateTime.Parse(datas[20]);

		// Fields 21 to 27 are optional. A shorter string still loads, and any missing field keeps
		// its current value.
		if (datas.Length > 21)
			moneymanager.RulletAdCount = System.Convert.ToInt32(datas[21]);
		if (datas.Length > 22)
			moneymanager.RulletVIPAdCount = System.Convert.ToInt32(datas[22]);
		if (datas.Length > 23)
			moneymanager.AprilFool_Node.level = System.Convert.ToInt32(datas[23]);
		if (datas.Length > 24)
			moneymanager.LastMissionTime = DateTime.Parse(datas[24]);
		if (datas.Length > 25)
			moneymanager.DailyMissionLevel = System.Convert.ToInt32(datas[25]);
		if (datas.Length > 26)
			moneymanager.DailyMissionCompleteCount = System.Convert.ToInt32(datas[26]);
		if (datas.Length > 27)
			moneymanager.LastChangeNickname = datas[27] == DateTime.MaxValue.ToString("yyMMdd") ? DateTime.MaxValue : System.DateTime.ParseExact(datas[27], "yyMMdd", CultureInfo.InvariantCulture);

	return "";
	}
	/// <summary>
	/// SecureMethod02 to SecureMethod09 ignore their parameters and only return an empty string.
	/// </summary>
	public static object SecureMethod02(object[] parameters)
	{
		return "";
	}
	public static object SecureMethod03(object[] parameters)
	{
		return "";
	}
	public static object SecureMethod04(object[] parameters)
	{
		return "";
	}
	public static object SecureMethod05(object[] parameters)
	{
		return "";
	}
	
	public static object SecureMethod06(object[] parameters)
	{
		return "";
	}
	public static object SecureMethod07(object[] parameters)
	{
		return "";
	}
	public static object SecureMethod08(object[] parameters)
	{
		return "";
	}
	public static object SecureMethod09(object[] parameters)
	{
		return "";
	}
}
