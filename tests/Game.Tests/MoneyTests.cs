/*
 * Checks Money and the moneymanager string helpers on worked numbers: adding, subtracting,
 * multiplying by a float or by another Money, comparing, and unit text. Of prints a value as its
 * kept digits, a slash, then its total digit count, so each expectation pins both what is kept and
 * the magnitude. Z builds the zero runs for large values. In every traced case, digits past the
 * twentieth are dropped rather than rounded.
 */
using Xunit;

namespace Game.Tests
{
    // J35: Money keeps up to 20 leading digits in `number` and the digit count in `length`.
    public class MoneyTests
    {
        static string Z(int n) { return new string('0', n); }
        static string Of(Money m) { return m.number + "/" + m.length; }

        [Fact]
        public void J35_AddSubMulCompareAndUnitTextAcrossMagnitudes()
        {
            Money total = moneymanager.AddNumString(new Money("0"), "123456789");
            Assert.Equal("1.23亿元", moneymanager.NumToWon(total));
            total = moneymanager.AddNumString(total, moneymanager.MulNumString(new Money("4" + Z(24)), 0.5f));
            // 4e24 x 0.5 is 2e24; adding 123456789 gives 2000000000000000123456789, whose first 20
            // digits are kept while the last five, 56789, fall off.
            Assert.Equal("20000000000000001234/25", Of(total));          // 2e24 + 123456789 at 20 digits
            Assert.True(moneymanager.CompareStr(total, "1" + Z(24)));
            Assert.False(moneymanager.CompareStr(total, "3" + Z(24)));
            total = moneymanager.SubNumString(total, "5" + Z(18));
            // Taking 5e18 off the 25-digit value leaves 1999995000000000123456789, which is again
            // cut to 20 digits.
            Assert.Equal("19999950000000001234/25", Of(total));
            // NumToWon cuts to two decimals of the unit; NumToMoneyWon keeps only the whole units.
            Assert.Equal("1.99秭元", moneymanager.NumToWon(total));
            Assert.Equal("1秭元", moneymanager.NumToMoneyWon(total));
            total = moneymanager.MulNumString(total, new Money("2"));
            Assert.Equal("39999900000000002468/25", Of(total));
        }

        /// <summary>
        /// Each row is total, price, result. For example, 1.2e20 - 5e18 = 1.15e20 keeps 21 digits,
        /// 1e20 - 9.9e19 shrinks to 19 digits, and equal values give "0" with length 1.
        /// </summary>
        [Theory]
        [InlineData("120000000000000000000", "5000000000000000000", "11500000000000000000/21")]
        [InlineData("12000000000000000000000000", "5000000000000000000", "11999995000000000000/26")]
        [InlineData("120000000000000000000", "123", "11999999999999999988/21")]
        [InlineData("100000000000000000000", "99000000000000000000", "1000000000000000000/19")]
        [InlineData("12345678901234567890", "890", "12345678901234567000/20")]
        [InlineData("12345", "345", "12000/5")]
        [InlineData("12345678901234567890", "12345678901234567890", "0/1")]
        public void SubMoney_AlignsShorterSubtrahendAtEveryScale(string total, string price, string expected)
        {
            Money m = new Money(total);
            m.SubMoney(price);
            Assert.Equal(expected, Of(m));
        }

        /// <summary>
        /// Fractions are cut, not rounded: 12345 x 0.5 = 6172.5 becomes 6172/4, and 1.2e20 x 250 =
        /// 3e22 grows to 23 digits.
        /// </summary>
        [Theory]
        [InlineData("1230000000000000000000000", 0.01f, "12300000000000000000/23")]
        [InlineData("120000000000000000000", 0.05f, "6000000000000000000/19")]
        [InlineData("120000000000000000000", 3f, "36000000000000000000/21")]
        [InlineData("120000000000000000000", 250f, "30000000000000000000/23")]
        [InlineData("12345", 0.5f, "6172/4")]
        public void MulMoney_KeepsTwentyDigitsBelowAndAboveOne(string start, float factor, string expected)
        {
            Money m = new Money(start);
            m.MulMoney(factor);
            Assert.Equal(expected, Of(m));
        }

        /// <summary>
        /// The part is 1.23e24 x 0.01 = 1.23e22; adding 1000 gives 12300000000000000001000, which
        /// is kept as 12300000000000000001.
        /// </summary>
        [Theory]
        [InlineData("100000000000000000000", "12400000000000000000/23")]
        [InlineData("1000", "12300000000000000001/23")]
        public void AddMoney_AfterMultiplyBelowOne(string start, string expected)
        {
            Money part = new Money("123" + Z(22));
            part.MulMoney(0.01f);
            Money m = new Money(start);
            m.AddMoney(part);
            Assert.Equal(expected, Of(m));
        }

        /// <summary>
        /// 12345 x 250.5 = 3092422.5 and 12345 x 1.5 = 18517.5 show that the fraction of the result
        /// is cut off.
        /// </summary>
        [Theory]
        [InlineData("12345", 100.6f, "1241907")]
        [InlineData("12345", 250.5f, "3092422")]
        [InlineData("12345", 1.5f, "18517")]
        public void MulNumString_WholeAndFractionParts(string val, float factor, string expected)
        {
            Assert.Equal(expected, moneymanager.MulNumString(val, factor));
        }

        /// <summary>
        /// Length decides first, so "99" is below "100". At equal length the kept 20 digits decide;
        /// in the last row they tie once the lower digits are dropped, and the tie counts as
        /// bigger.
        /// </summary>
        [Theory]
        [InlineData("200000000000000000000", "30000000000000000000", true)]
        [InlineData("99", "100", false)]
        [InlineData("12345678901234567890123", "12345678901234567891000", false)]
        [InlineData("12345678901234567890123", "12345678901234567890000", true)]
        public void CompareMoney_ByLengthThenDigits(string a, string b, bool bigger)
        {
            Assert.Equal(bigger, new Money(a).CompareMoney(new Money(b)));
        }

        /// <summary>
        /// The won text shows two decimals of the largest unit; the money text shows whole units
        /// with thousands separators, as in 1,234垓元.
        /// </summary>
        [Theory]
        [InlineData("12345", "1.23万元", "1万元")]
        [InlineData("100000", "10万元", "10万元")]
        [InlineData("123456789012345678901234", "1234.56垓元", "1,234垓元")]
        public void UnitText_MoneyAndStringHelpersAgree(string val, string won, string moneyWon)
        {
            Money m = new Money(val);
            Assert.Equal(won, m.ToWon());
            Assert.Equal(won, moneymanager.NumToWon(val));
            Assert.Equal(moneyWon, moneymanager.NumToMoneyWon(m));
            Assert.Equal(moneyWon, moneymanager.NumToMoneyWon(val));
        }

        /// <summary>
        /// 77 digits reach the last unit; 153 digits, which is 76 more, show the same unit with 2
        /// appended.
        /// </summary>
        [Theory]
        [InlineData(77, "1.23业元")]
        [InlineData(153, "1.23业2元")]
        public void UnitText_PastSeventySixDigits(int digits, string won)
        {
            string val = "123" + Z(digits - 3);
            Assert.Equal(won, new Money(val).ToWon());
            Assert.Equal(won, moneymanager.NumToWon(val));
        }
    }
}
