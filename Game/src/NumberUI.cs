/*
 * Formats money values for the on-screen counters. Update rewrites the total, per-second and
 * per-get texts and the bonus percentage every frame, and UpdateNumberUI does the same when
 * called. NumtoWonNumberUI asks NumUI_GetUnit for a unit suffix, which also shrinks the digit
 * count by reference, and then keeps only that many leading digits of the number.
 */
using UnityEngine;

public class NumberUI : MonoBehaviour {	

	public TextMesh TotalMoney;
	public TextMesh MoneyPerSec;
	public TextMesh MoneyPerGet;
	public TextMesh MoneyPerGetBonus;

	public static string LongNumberUIKey = "LongNumberUI";

	public static NumberUI Instance;
	void Awake()
	{
		Instance = this;
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		TotalMoney.text = NumtoWonNumberUI(moneymanager.GetMoney());
		MoneyPerSec.text = NumtoWonNumberUI(moneymanager.GetNowMPS()) + " / 秒";
		MoneyPerGet.text = moneymanager.NumToMoneyWon(moneymanager.GetMPG());
		// With AddMPG at 1.25 the label reads "+25%", which is the multiplier above 1 shown as a
		// whole percent.
		MoneyPerGetBonus.text = string.Format("+{0}%", (int)Mathf.Round(AbilityManager.AddMPG * 100f - 100f));
	}
	
	public void UpdateNumberUI()
	{
		TotalMoney.text = NumtoWonNumberUI(moneymanager.GetMoney());
		MoneyPerSec.text = NumtoWonNumberUI(moneymanager.GetNowMPS()) + " / 秒";
		MoneyPerGet.text = moneymanager.NumToMoneyWon(moneymanager.GetMPG());
		MoneyPerGetBonus.text = string.Format("+{0}%", (int)Mathf.Round(AbilityManager.AddMPG * 100f - 100f));
	}

	string NumtoWonNumberUI(Money _val)
	{
		int calc_length = _val.length;
		string unitstr = NumUI_GetUnit(ref calc_length);
		// Values of 1 to 4 digits are shown whole, and 5 to 12 digits stay whole with "元". A
		// 13-digit value keeps its first 9 digits, formatted by NumToMoney, followed by "万元".
		return (_val.length <= 4) ? (_val.number + unitstr) : (moneymanager.NumToMoney(_val.number.Substring(0,calc_length))  +unitstr);
	}
	string NumUI_GetUnit(ref int calc_length)
	{
		string unitstr = "元";

		int en_minus = calc_length-8;
		int ex = 0;
		// Each step removes 76 digits and counts one repeat of the outer unit. For a length of 85,
		// en_minus starts at 77 and drops to 1, leaving calc_length at 9 and ex at 1, so the
		// suffix becomes "业元" with no count digit.
		while( en_minus > 76)
		{
			en_minus-=76;
			calc_length -= 76;
			ex++;
		}
		
		if(ex!=0)
		{
			unitstr = unitstr.Insert(0,"业" + ((ex>1)?ex.ToString():string.Empty));
		}

		// If length is bigger than 80
		if(calc_length > 80)
		{
			calc_length -= 72;
			unitstr = unitstr.Insert(0,"怯");
		}
		else if(calc_length > 76)
		{
			calc_length -= 68;
			unitstr = unitstr.Insert(0,"无");
		}
		else if(calc_length > 72)
		{
			calc_length -= 64;
			unitstr = unitstr.Insert(0,"不");
		}
		else if(calc_length > 68)
		{
			calc_length -= 60;
			unitstr = unitstr.Insert(0,"那");
		}
		else if(calc_length > 64)
		{
			calc_length -= 56;
			unitstr = unitstr.Insert(0,"阿");
		}
		else if(calc_length > 60)
		{
			calc_length -= 52;
			unitstr = unitstr.Insert(0,"恒");
		}
		else if(calc_length > 56)
		{
			calc_length -= 48;
			unitstr = unitstr.Insert(0,"极");
		}
		else if(calc_length > 52)
		{
			calc_length -= 44;
			unitstr = unitstr.Insert(0,"载");
		}
		else if(calc_length > 48)
		{
			calc_length -= 40;
			unitstr = unitstr.Insert(0,"正");
		}
		else if(calc_length > 44)
		{
			calc_length -= 36;
			unitstr = unitstr.Insert(0,"涧");
		}
		else if(calc_length > 40)
		{
			calc_length -= 32;
			unitstr = unitstr.Insert(0,"沟");
		}
		else if(calc_length > 36)
		{
			calc_length -= 28;
			unitstr = unitstr.Insert(0,"穰");
		}
		else if(calc_length > 32)
		{
			calc_length -= 24;
			unitstr = unitstr.Insert(0,"秭");
		}
		else if(calc_length > 28)
		{
			calc_length -= 20;
			unitstr = unitstr.Insert(0,"垓");
		}
		else if(calc_length > 24)
		{
			calc_length -= 16;
			unitstr = unitstr.Insert(0,"京");
		}
		else if(calc_length > 20)
		{
			calc_length -= 12;
			unitstr = unitstr.Insert(0,"兆");
		}
		else if(calc_length > 16)
		{
			// Lengths 17 to 20 drop 8 digits so that 9 to 12 remain before "亿". Every branch
			// follows this pattern and removes four more digits for each higher band of four
			// lengths.
			calc_length -= 8;
			unitstr = unitstr.Insert(0,"亿");
		}
		else if(calc_length > 12)
		{
			calc_length -= 4;
			unitstr = unitstr.Insert(0,"万");
		}
		return unitstr;
	}
}
