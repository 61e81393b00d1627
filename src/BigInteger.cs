using System;
using System.Globalization;

namespace LorleVan
{
    /// <summary>
    /// Whole number of any size for coins, prices and scores; the arithmetic is done by
    /// System.Numerics.BigInteger. The default value is zero.
    /// </summary>
    public struct BigInteger : IEquatable<BigInteger>
    {
        /// <summary>
        /// The slider cap of DivideFloatLessOne.
        /// </summary>
        private const float MaxSliderValue = 0.99f;

        private readonly System.Numerics.BigInteger value;

        private BigInteger(System.Numerics.BigInteger value)
        {
            this.value = value;
        }

        /// <summary>
        /// Parses plain digits with an optional sign, as written in the data tables and the save.
        /// </summary>
        public BigInteger(string text)
        {
            value = System.Numerics.BigInteger.Parse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        public BigInteger(long n)
        {
            value = n;
        }

        public static implicit operator BigInteger(int n)
        {
            return new BigInteger((System.Numerics.BigInteger)n);
        }

        public static implicit operator BigInteger(long n)
        {
            return new BigInteger((System.Numerics.BigInteger)n);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value + b.value);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value - b.value);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value * b.value);
        }

        /// <summary>
        /// Truncates toward zero, like int division.
        /// </summary>
        public static BigInteger operator /(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value / b.value);
        }

        public static BigInteger operator %(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value % b.value);
        }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(BigInteger a, BigInteger b)
        {
            return a.value != b.value;
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.value < b.value;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.value > b.value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.value <= b.value;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.value >= b.value;
        }

        public bool Equals(BigInteger other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is BigInteger other && Equals(other);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// Plain digits with a leading '-' when negative, e.g. "1500".
        /// </summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Short money text: plain digits below 1000, then at most one decimal (cut, not rounded,
        /// and dropped when 0) with K, M, B, T, then aa, ab ... zz for each further factor of 1000,
        /// e.g. 999 -> "999", 1000 -> "1K", 1599 -> "1.5K", 2300000 -> "2.3M", 10^15 -> "1aa".
        /// </summary>
        public string CustomString()
        {
            System.Numerics.BigInteger abs = System.Numerics.BigInteger.Abs(value);
            string sign = value.Sign < 0 ? "-" : string.Empty;
            if (abs < 1000)
            {
                return sign + abs.ToString(CultureInfo.InvariantCulture);
            }

            int unit = 0;
            System.Numerics.BigInteger scale = 1;
            while (unit < 4 + 26 * 26 && abs >= scale * 1000)
            {
                scale *= 1000;
                unit++;
            }

            System.Numerics.BigInteger tenths = abs * 10 / scale;
            string text = (tenths / 10).ToString(CultureInfo.InvariantCulture);
            int decimalDigit = (int)(tenths % 10);
            if (decimalDigit != 0)
            {
                text += "." + decimalDigit.ToString(CultureInfo.InvariantCulture);
            }
            return sign + text + UnitName(unit);
        }

        /// <summary>
        /// this / divisor as a float, also when both are beyond the range of double.
        /// </summary>
        public float DivideFloat(BigInteger divisor)
        {
            if (divisor.value.IsZero)
            {
                throw new DivideByZeroException();
            }

            System.Numerics.BigInteger a = value;
            System.Numerics.BigInteger b = divisor.value;
            // Dropping the same low bits from both keeps the ratio while they fit in a double.
            long excess = Math.Max(a.GetBitLength(), b.GetBitLength()) - 1000;
            if (excess > 0)
            {
                a >>= (int)excess;
                b >>= (int)excess;
            }
            return (float)((double)a / (double)b);
        }

        /// <summary>
        /// DivideFloat for a slider fill, kept within 0 to 0.99 so a bar is never shown full, e.g.
        /// the level bar before the target is reached.
        /// </summary>
        public float DivideFloatLessOne(BigInteger divisor)
        {
            return Math.Clamp(DivideFloat(divisor), 0f, MaxSliderValue);
        }

        /// <summary>
        /// Suffix of 1000^unit: "" for 0, K, M, B, T for 1 to 4, then aa, ab ... zz.
        /// </summary>
        private static string UnitName(int unit)
        {
            switch (unit)
            {
                case 0:
                    return string.Empty;
                case 1:
                    return "K";
                case 2:
                    return "M";
                case 3:
                    return "B";
                case 4:
                    return "T";
            }

            int n = unit - 5;
            return new string(new[] { (char)('a' + n / 26), (char)('a' + n % 26) });
        }
    }
}
