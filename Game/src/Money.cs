/*
 * Holds very large amounts as a digit string plus a total digit count: number keeps at most 20
 * leading digits and length counts every digit, so a 24-digit value is stored as its first 20
 * digits with length 24. Every constructor ends with SetNumberFull so the two fields agree. The
 * arithmetic methods line up both operands' digit strings by place value and pass the digit work
 * to moneymanager, then rebuild length from the size of the result. GetUnit folds length into a
 * four-digit unit band, which ToWon and ToMoneyWon use to format the leading digits.
 */
using UnityEngine;

public class Money
{
    // 단위 
	public int length;			//수학적 자리수
    public string number = string.Empty;
	
    /// <summary>
    /// 단위는 4/8/12/16/20/24/28/32/36... 으로 자동계산됨.
    /// </summary>
    /// <param name="_number">산출 숫자</param>
    public Money(string _number)
    {
		// Only the first 20 digits are kept, while length records the full input length, so "1"
		// followed by 23 zeros gives a 20-character number and length 24.
		number = _number.Substring(0, Mathf.Clamp(_number.Length, 0, 20));
        length = _number.Length;
		SetNumberFull();
    }

    public Money(string _number, int _length)
    {
		number = _number;
		length = _length; 
		SetNumberFull();
	}

    public Money(Money _money)
    {
        number = _money.number;
        length = _money.length;
		SetNumberFull();
	}
	
    //20자리가 넘어가면 0으로 자릿수를 채운다.
    private void SetNumberFull()
    {
        // From 20 digits up, number is padded with zeros to exactly 20 characters, and a
        // 20-character string never keeps a length below 20; AddMoney and SubMoney rely on this
        // for place-value alignment.
        if (length >= 20 && number.Length < 20)
        {
            while(number.Length < 20)
            {
                number += "0";
            }
        }
        if (number.Length >= 20 && length < 20) length = 20;
	}

    //돈이 큰가?
    public bool CompareMoney(Money _money)
    {
        // A larger digit count decides outright; only equal lengths fall through to
        // moneymanager.CompareStr on the digit strings.
        if (length > _money.length) return true;
        else if (length < _money.length) return false;
        else return moneymanager.CompareStr(number, _money.number);
    }	
	

    //돈을 더한다
    public void AddMoney(Money _money)
    {
		
		// An operand 20 or more digits smaller lies entirely below the stored digits, so it is
		// ignored; in the reverse case the other value replaces this one.
		if((length - _money.length) >= 20) 
		{
			return;
		}
		else if((_money.length - length) >= 20)
		{
			number = _money.number;
			length = _money.length;
			return;
		}
		
		string first_str = number;
		string second_str = _money.number;
		int calc_length = Mathf.Max(length, _money.length);
		int digitDiff = Mathf.Abs(first_str.Length - second_str.Length);
		
		// The smaller operand's string is cut so that its last digit sits at the same place value
		// as the larger one's last digit. With lengths 24 and 22 and 20-digit strings, digitDiff
		// is 0 and the second string keeps 20 + 0 - 2 = 18 digits, so both end at the fifth digit
		// from the right.
		if (length > _money.length)
		{
			second_str = second_str.Substring(0, second_str.Length + digitDiff - (length - _money.length));
		}
		else if (length < _money.length)
		{
			first_str = first_str.Substring(0, first_str.Length + digitDiff - (_money.length - length));
		}
		//산출
		string str = moneymanager.AddNumString(first_str, second_str);
        int newLength = calc_length;
        // A carry past 20 digits raises length by the extra digits and drops them. Two sub-20
        // strings whose sum reaches exactly 20 digits get length 20. A shorter sum is exact, so
        // its own size becomes the length: 9999 + 1 gives "10000" with length 5.
        if (first_str.Length <= 19 && second_str.Length <= 19 && str.Length == 20)
		{
			newLength = 20;
		}
		else if (str.Length > 20)
		{
			newLength += str.Length - 20;
			str = str.Substring(0, 20);
		}
		else if (str.Length < 20)
		{
			newLength = str.Length;
		}

        number = str; length = newLength;
    }

    //돈을 뺀다
    public void SubMoney(Money _money)
    {
		// Nothing changes unless CompareMoney reports this value as larger, and a subtrahend 20 or
		// more digits smaller is negligible.
		if(!CompareMoney(_money)) return;
		if((length - _money.length) >= 20) return;
		
		string first_str = number;
		string second_str = _money.number;
		int calc_length = length;

		// The subtrahend is cut so its digits line up with the minuend's last stored digit; with
		// lengths 22 and 5 and a 20-digit minuend, only the first 20 - 17 = 3 subtrahend digits
		// are kept.
		second_str = second_str.Substring(0, first_str.Length - (length - _money.length));

		string str = moneymanager.SubNumString (first_str, second_str);
		
		// A zero result is normalised to "0" with length 1.
		if(str == "0") 
		{
			number = "0";
			length = 1;
			return;
		}

		int newLength = calc_length;

		// Leading digits lost in the subtraction come off length, and the string is then
		// zero-padded up to the smaller of the new length and 20.
		if (str.Length < first_str.Length) newLength = calc_length - (first_str.Length - str.Length);

		for(; str.Length < Mathf.Min(newLength, 20); str += "0") ;

        number = str; length = newLength;
    }

    //돈을 곱한다
    public void MulMoney(float _val)
    {
		if(_val == 0.0f)
		{
			number = "0";
			length = 1;
			return;
		}
		string str = moneymanager.MulNumString(number, _val);
        // The growth of the digit string is added to length. For "50" with length 2 times 3, a
        // "150" result gives length 3; the string is then cut to 20 digits and zero-padded.
        int newLength = length + (str.Length - number.Length);

        //산출
        str = str.Substring(0, Mathf.Clamp(str.Length, 0, 20));
		if (str != "0") for(; str.Length < Mathf.Min(newLength, 20); str += "0") ;


        number = str; length = newLength;
    }

    //돈을 곱한다
    public void MulMoney(Money _val)
    {
		if(_val.number == "0")
		{
			number = "0";
			length = 1;
			return;
		}
		
		// Digits dropped from _val's string are added to length first, so multiplying by _val's
		// leading digits still lands at the right magnitude; a _val of length 25 with 20 stored
		// digits adds 5.
		int calc = _val.length - _val.number.Length;
		if(calc > 0) length += calc;

        MulMoney(System.Convert.ToSingle(_val.number));
    }

    //돈을 더한다
    public void AddMoney(string _val)
    {
        // Goes through the string constructor, which keeps only the first 20 digits.
        AddMoney(new Money(_val));
    }

    //돈을 뺀다
    public void SubMoney(string _val)
    {
        SubMoney(new Money(_val));
    }

    /// <summary>
    /// Takes the digit count by reference and leaves in it how many digits stand before the unit.
    /// Each 76 digits above 76 adds to a counter placed before the unit, with the count shown when
    /// it is above 1. The rest falls into a band of four, whose lower bound is subtracted. Length
    /// 10 leaves 2, and length 80 leaves 4 with a counter of 1; a positive length always leaves 1
    /// to 4.
    /// </summary>
    public string GetUnit(ref int calc_length)
    {
        string unit = "元";
        int counter = 0;
        while (calc_length > 76)
        {
            calc_length = calc_length - 76;
            counter++;
        }
        if (counter != 0) unit = unit.Insert(0, "业" + (counter > 1 ? counter.ToString() : string.Empty));

        if (calc_length > 72)
        {
            calc_length = calc_length - 72;
            unit = unit.Insert(0, "怯");
        }
        else if (calc_length > 68)
        {
            calc_length = calc_length - 68;
            unit = unit.Insert(0, "无");
        }
        else if (calc_length > 64)
        {
            calc_length = calc_length - 64;
            unit = unit.Insert(0, "不");
        }
        else if (calc_length > 60)
        {
            calc_length = calc_length - 60;
            unit = unit.Insert(0, "那");
        }
        else if (calc_length > 56)
        {
            calc_length = calc_length - 56;
            unit = unit.Insert(0, "阿");
        }
        else if (calc_length > 52)
        {
            calc_length = calc_length - 52;
            unit = unit.Insert(0, "恒");
        }
        else if (calc_length > 48)
        {
            calc_length = calc_length - 48;
            unit = unit.Insert(0, "极");
        }
        else if (calc_length > 44)
        {
            calc_length = calc_length - 44;
            unit = unit.Insert(0, "载");
        }
        else if (calc_length > 40)
        {
            calc_length = calc_length - 40;
            unit = unit.Insert(0, "正");
        }
        else if (calc_length > 36)
        {
            calc_length = calc_length - 36;
            unit = unit.Insert(0, "涧");
        }
        else if (calc_length > 32)
        {
            calc_length = calc_length - 32;
            unit = unit.Insert(0, "沟");
        }
        else if(calc_length > 28)
        {
            calc_length = calc_length - 28;
            unit = unit.Insert(0, "穰");
        }
        else if(calc_length > 24)
        {
            calc_length = calc_length - 24;
            unit = unit.Insert(0, "秭");
        }
        else if(calc_length > 20)
        {
            calc_length = calc_length - 20;
            unit = unit.Insert(0, "垓");
        }
        else if(calc_length > 16)
        {
            calc_length = calc_length - 16;
            unit = unit.Insert(0, "京");
        }
        else if(calc_length > 12)
        {
            calc_length = calc_length - 12;
            unit = unit.Insert(0, "兆");
        }
        else if(calc_length > 8)
        {
            calc_length = calc_length - 8;
            unit = unit.Insert(0, "亿");
        }
        else if(calc_length > 4)
        {
            calc_length = calc_length - 4; 
            unit = unit.Insert(0, "万");
        }

        return unit;
    }
	
	//--------------------유닛 결과 출력-------------------------
	
    public string ToWon()
    {
        int calc_length = length;
        string unit = GetUnit(ref calc_length);

        // Four digits or fewer are shown whole with only the base unit character.
        if (length <= 4) return number + unit;

        // Takes the digits before the unit plus two more as a decimal part. For length 10,
        // "1234567890" gives "12.34" and "1200000000" gives "12"; only a "00" decimal part is
        // dropped, so "1230…" still shows "12.30".
        string str = number.Substring(0, calc_length + 2);
        if (str[str.Length - 1] == '0' && str[str.Length - 2] == '0') str = str.Substring(0, str.Length - 2);
        else str = str.Insert(str.Length - 2, ".");
        str += unit;

        return str;
    }

    public string ToMoneyWon()
    {
        int calc_length = length;
        string unit = GetUnit(ref calc_length);

        // Groups the digits before the unit with moneymanager.NumToMoney, without the decimal part
        // that ToWon adds.
        if (length <= 4) return moneymanager.NumToMoney(number) + unit;

        return moneymanager.NumToMoney(number.Substring(0, calc_length)) + unit;
    }
}
