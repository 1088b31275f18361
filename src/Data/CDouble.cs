/*
 * Wraps a double as the game's number, with implicit conversions from int, long and double so
 * plain literals work where a CDouble is expected. Operators compare and combine the raw doubles.
 * The int and long conversions clamp to their range instead of overflowing. The text methods serve
 * three uses: round-trip strings for the save, plain digits for input, and grouped or suffixed
 * text for the GUI.
 */
using System;
using System.Globalization;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The game's number: a mutable wrapper around a double. Arithmetic gives new values; only
    /// Round() and Floor() change the value in place.
    /// </summary>
    public class CDouble : IComparable<CDouble>, IComparable
    {
        /// <summary>
        /// Indexed by how many groups of three digits the value has: 1 is thousands, 2 millions, up
        /// to 11 for 1e33 and above.
        /// </summary>
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

        private double value;

        public CDouble()
        {
        }

        public CDouble(int value)
        {
            this.value = value;
        }

        public CDouble(double value)
        {
            this.value = value;
        }

        public CDouble(string value)
        {
            // On text that does not parse, TryParse sets the out value to 0, so bad input gives 0
            // instead of throwing; NumberStyles.Float also accepts exponents such as "1.5E+20".
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out this.value);
        }

        public double Double => value;

        public double Value => value;

        public static implicit operator CDouble(int value) => new CDouble(value);
        public static implicit operator CDouble(long value) => new CDouble((double) value);
        public static implicit operator CDouble(double value) => new CDouble(value);

        /// <summary>
        /// Drops the fraction, like a cast of a double.
        /// </summary>
        public static explicit operator int(CDouble value) => ClampToInt(Math.Truncate(value.value));

        public static CDouble operator +(CDouble a, CDouble b) => new CDouble(a.value + b.value);
        public static CDouble operator -(CDouble a, CDouble b) => new CDouble(a.value - b.value);
        public static CDouble operator *(CDouble a, CDouble b) => new CDouble(a.value * b.value);
        public static CDouble operator /(CDouble a, CDouble b) => new CDouble(a.value / b.value);
        /// <summary>
        /// Returns a new instance, so x++ rebinds x while any other reference to the old object
        /// keeps the old value.
        /// </summary>
        public static CDouble operator ++(CDouble a) => new CDouble(a.value + 1);
        public static CDouble operator --(CDouble a) => new CDouble(a.value - 1);

        /// <summary>
        /// Unlike ==, these read both operands' values directly, so neither operand may be null.
        /// </summary>
        public static bool operator <(CDouble a, CDouble b) => a.value < b.value;
        public static bool operator >(CDouble a, CDouble b) => a.value > b.value;
        public static bool operator <=(CDouble a, CDouble b) => a.value <= b.value;
        public static bool operator >=(CDouble a, CDouble b) => a.value >= b.value;

        public static bool operator ==(CDouble a, CDouble b)
        {
            if (a is null || b is null)
            {
                return a is null && b is null;
            }

            return a.value == b.value;
        }

        public static bool operator !=(CDouble a, CDouble b) => !(a == b);

        public override bool Equals(object obj) => obj is CDouble other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();

        /// <summary>
        /// A null other compares as double.MinValue, so it sorts below any value greater than that.
        /// </summary>
        public int CompareTo(CDouble other) => value.CompareTo(other?.value ?? double.MinValue);

        public int CompareTo(object obj) => CompareTo(obj as CDouble);

        public void Round()
        {
            // Math.Round without a mode rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
            // The same holds for Rounded, ToInt, ToLong, SerializeRounded and CommaFormatted.
            value = Math.Round(value);
        }

        public void Floor()
        {
            value = Math.Floor(value);
        }

        public CDouble Rounded => new CDouble(Math.Round(value));
        public CDouble Floored => new CDouble(Math.Floor(value));
        public CDouble Ceiled => new CDouble(Math.Ceiling(value));

        /// <summary>
        /// A new value clamped into [min, max]; as in Check.MinMax, a min above max gives max.
        /// </summary>
        public CDouble MinMax(CDouble min, CDouble max)
        {
            return new CDouble(Check.MinMax(value, min.value, max.value));
        }

        /// <summary>
        /// For 2.5 these three give 2 (half to even), 2 and 3; results beyond the int range stop at
        /// its bounds.
        /// </summary>
        public int ToInt() => ClampToInt(Math.Round(value));
        public int ToIntFloor() => ClampToInt(Math.Floor(value));
        public int ToNextInt() => ClampToInt(Math.Ceiling(value));
        /// <summary>
        /// Clamps before the cast because converting a double outside the long range gives an
        /// unspecified value.
        /// </summary>
        public long ToLong() => value >= long.MaxValue ? long.MaxValue : value <= long.MinValue ? long.MinValue : (long) Math.Round(value);
        public float ToFloat() => (float) value;
        public double ToDouble() => value;

        private static int ClampToInt(double d)
        {
            // NaN has no integer value and maps to 0; infinities fall into the clamps below.
            if (double.IsNaN(d))
            {
                return 0;
            }

            return d >= int.MaxValue ? int.MaxValue : d <= int.MinValue ? int.MinValue : (int) d;
        }

        /// <summary>
        /// The "R" format writes enough digits that parsing the text back gives the same double.
        /// </summary>
        public string Serialize() => value.ToString("R", CultureInfo.InvariantCulture);

        public string SerializeRounded() => Math.Round(value).ToString("R", CultureInfo.InvariantCulture);

        /// <summary>
        /// Plain digits with a point, no separators, so the text reads back through Conv.StringToInt
        /// and StringToDouble.
        /// </summary>
        public override string ToString() => value.ToString("0.##########", CultureInfo.InvariantCulture);

        public string GuiText => ToGuiText();
        /// <summary>
        /// Both pad to a fixed count of decimals below a million, e.g. 5 as TwoDezi gives "5.00".
        /// </summary>
        public string TwoDezi => ToGuiText(true, 2);
        public string ThreeDezi => ToGuiText(true, 3);
        public string CommaFormatted => Math.Round(value).ToString("#,##0", CultureInfo.InvariantCulture);

        public string MsToGuiText(bool includeMs = false) => Conv.MsToGuiText(ToLong(), includeMs);

        /// <summary>
        /// Values below a million are shown whole with separators and up to the given decimals
        /// (always that many with fixedDecimals); larger ones with a suffix (K, M, B ...). shortForm
        /// false shows every value in the plain form.
        /// </summary>
        public string ToGuiText(bool fixedDecimals = false, int decimals = 2, bool shortForm = true)
        {
            double abs = Math.Abs(value);
            // NaN and infinities take the plain branch, so Log10 below only sees finite values of
            // at least a million.
            if (!shortForm || abs < 1e6 || double.IsNaN(value) || double.IsInfinity(value))
            {
                string format = decimals > 0 ? "#,##0." + new string(fixedDecimals ? '0' : '#', decimals) : "#,##0";
                // Math.Round accepts only 0 to 15 digits, hence the clamp. For example, 12345.678
                // with defaults uses "#,##0.##" and gives "12,345.68".
                return Math.Round(value, Math.Clamp(decimals, 0, 15)).ToString(format, CultureInfo.InvariantCulture);
            }

            // For example, 2,345,678 has exponent 6 and group 2, giving mantissa 2.345678 and the
            // text "2.35 M". From group 12 (1e36) on, the text switches to scientific form, such
            // as "1.5E40".
            int exponent = (int) Math.Floor(Math.Log10(abs));
            int group = exponent / 3;
            return group < Suffixes.Length ? Mantissa(value / Math.Pow(10, group * 3), decimals) + " " + Suffixes[group] : Mantissa(value / Math.Pow(10, exponent), decimals) + "E" + exponent;
        }

        /// <summary>
        /// At most three digits before the suffix: 1.2K, 12.3K, 123K, 1.2M.
        /// </summary>
        public string ToShortText()
        {
            double abs = Math.Abs(value);
            if (abs < 1000)
            {
                return Math.Round(value, 1).ToString("0.#", CultureInfo.InvariantCulture);
            }

            // Capped at the last suffix, so from 1e36 on the digits before "Dc" keep growing.
            // Unlike ToGuiText, no space comes before the suffix.
            int group = Math.Min((int) Math.Floor(Math.Log10(abs)) / 3, Suffixes.Length - 1);
            double shown = value / Math.Pow(10, group * 3);
            return shown.ToString(Math.Abs(shown) < 100 ? "0.#" : "0", CultureInfo.InvariantCulture) + Suffixes[group];
        }

        public string ToShortTextAfky() => ToShortText();

        private static string Mantissa(double mantissa, int decimals)
        {
            // Drops trailing zeros, so the suffix form ignores fixedDecimals: 2,000,000 as TwoDezi
            // shows "2 M".
            return mantissa.ToString(decimals > 0 ? "0." + new string('#', decimals) : "0", CultureInfo.InvariantCulture);
        }
    }
}
