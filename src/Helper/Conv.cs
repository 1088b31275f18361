/*
 * Writes and reads the save text format and formats values for the GUI. Writers append escaped
 * "key:value;" pairs to a StringBuilder, and lists as '&'-joined elements; ToBase64 encodes the
 * finished text. StringPartsFromBase64 decodes it, splits it on unescaped ';' and resolves
 * escapes. The get...FromParts readers then find a value by its "key:" prefix, parse it with
 * invariant culture, and fall back to a default when it is missing or unreadable. The remaining
 * helpers turn identifiers, millisecond counts and numbers into display text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;

namespace Assets.Scripts.Helper
{
    /// <summary>
    /// Save format and text helpers. A serialized object is "key:value;" pairs encoded as base64;
    /// in a value, '\' and ';' are escaped with '\'. A list value is its elements joined by '&'
    /// (nested objects are base64 and enums are saved as their numbers), so an empty list reads
    /// back as one empty element.
    /// </summary>
    public static class Conv
    {
        public static void AppendValue(this StringBuilder sb, string key, string value)
        {
            // A null value is written as empty. Backslashes are doubled before ';' is escaped; in
            // the other order, the backslash added before ';' would be doubled too. For example,
            // a;b\c is written as a\;b\\c.
            sb.Append(key).Append(':').Append((value ?? "").Replace("\\", "\\\\").Replace(";", "\\;")).Append(';');
        }

        public static void AppendValue(this StringBuilder sb, string key, int value)
        {
            // Invariant culture keeps the digits readable by the invariant parsing in StringToInt
            // on any system locale.
            sb.AppendValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void AppendValue(this StringBuilder sb, string key, long value)
        {
            sb.AppendValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void AppendValue(this StringBuilder sb, string key, bool value)
        {
            // Written as True or False, which bool.TryParse in getBoolFromParts accepts.
            sb.AppendValue(key, value.ToString());
        }

        public static void AppendList<T>(this StringBuilder sb, IEnumerable<T> list, string key)
        {
            sb.AppendValue(key, string.Join("&", list.Select(ListElement)));
        }

        private static string ListElement<T>(T element)
        {
            // Checked in this order: a Serializer writes its own text, an enum its number through
            // Convert.ToInt64, a CDouble its Serialize text, and anything else its invariant
            // culture text.
            if (element is Serializer serializer)
            {
                return serializer.Serialize();
            }

            if (element is Enum)
            {
                return Convert.ToInt64(element).ToString(CultureInfo.InvariantCulture);
            }

            return element is CDouble number ? number.Serialize() : Convert.ToString(element, CultureInfo.InvariantCulture);
        }

        public static string ToBase64(this string data, string typeName)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
        }

        /// <summary>
        /// The "key:value" parts of a serialized object, escapes resolved; none for an empty or
        /// broken input, which is logged with the type name.
        /// </summary>
        public static string[] StringPartsFromBase64(this string base64, string typeName)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return new string[0];
            }

            string data;
            try
            {
                data = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                Log.Error(typeName + " could not be read: " + base64);
                return new string[0];
            }

            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            // A '\' takes the next character as it is, so escaped ';' and '\' stay inside the
            // part, and a '\' at the very end is kept. Only text closed by ';' becomes a part, so
            // anything after the last ';' is not returned.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == '\\' && i + 1 < data.Length)
                {
                    part.Append(data[++i]);
                }
                else if (data[i] == ';')
                {
                    parts.Add(part.ToString());
                    part.Clear();
                }
                else
                {
                    part.Append(data[i]);
                }
            }

            return parts.ToArray();
        }

        private static string ValueOf(IEnumerable<string> parts, string key)
        {
            string prefix = key + ":";
            // The prefix includes ':', so the key Level does not match a part LevelMax:5. With a
            // duplicate key the first part wins. A value may itself contain ':', because only the
            // prefix is cut off.
            string part = parts.FirstOrDefault(p => p.StartsWith(prefix, StringComparison.Ordinal));
            return part?.Substring(prefix.Length);
        }

        public static string getStringFromParts(this string[] parts, string key)
        {
            return ValueOf(parts, key) ?? "";
        }

        public static int getIntFromParts(this string[] parts, string key, int defaultValue = 0)
        {
            string value = ValueOf(parts, key);
            // Both a missing key and a present but unreadable value give defaultValue, the second
            // through StringToInt.
            return value == null ? defaultValue : StringToInt(value, defaultValue);
        }

        public static bool getBoolFromParts(this string[] parts, string key)
        {
            // A missing key passes null to bool.TryParse, which fails, so the result is false.
            return bool.TryParse(ValueOf(parts, key), out bool value) && value;
        }

        /// <summary>
        /// A missing key reads as 0; logMissing names it in the log.
        /// </summary>
        public static CDouble getCDoubleFromParts(this string[] parts, string key, bool logMissing = false)
        {
            string value = ValueOf(parts, key);
            if (value == null && logMissing)
            {
                Log.Info("Missing value " + key);
            }

            return new CDouble(value);
        }

        public static List<string> getListArrayFromParts(this IEnumerable<string> parts, string key)
        {
            // A missing key reads as an empty value and so also gives one empty element.
            return (ValueOf(parts, key) ?? "").Split('&').ToList();
        }

        public static int StringToInt(this string text, int defaultValue = 0)
        {
            // Whole numbers parse directly. Other float text is truncated and clamped: "3.7" gives
            // 3, "1e3" gives 1000 and "1e20" gives int.MaxValue. NaN and unreadable text give
            // defaultValue.
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
            {
                return value;
            }

            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && !double.IsNaN(d)
                ? (int) Math.Clamp(d, int.MinValue, int.MaxValue)
                : defaultValue;
        }

        public static long StringToLong(this string text)
        {
            // Text that is not a whole number goes through StringToDouble, so "2.9" gives 2 and
            // unreadable text gives 0.
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : (long) StringToDouble(text);
        }

        public static double StringToDouble(this string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
        }

        /// <summary>
        /// "PetStones100k" becomes "Pet Stones 100k"; without spaceBeforeNumbers "Pet Stones100k".
        /// </summary>
        public static string SpaceBeforeUppercase(this string text, bool spaceBeforeNumbers = true)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // No space is added at the start or after an existing space. An uppercase letter
                // gets a space when the letter before it is not uppercase, or when it is followed
                // by a lowercase letter. So "RTIBoost" becomes "RTI Boost": only B is followed by
                // a lowercase letter. A digit gets a space only at the start of a run of digits.
                if (i > 0 && text[i - 1] != ' ')
                {
                    char before = text[i - 1];
                    bool nextIsLower = i + 1 < text.Length && char.IsLower(text[i + 1]);
                    bool upper = char.IsUpper(c) && (!char.IsUpper(before) || nextIsLower);
                    bool digit = spaceBeforeNumbers && char.IsDigit(c) && !char.IsDigit(before);
                    if (upper || digit)
                    {
                        sb.Append(' ');
                    }
                }

                sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// "1d 02:03:04" (days only when there are some); with includeMs "1d 02:03:04.567". Times
        /// longer than a TimeSpan holds show as its longest.
        /// </summary>
        public static string MsToGuiText(this long ms, bool includeMs = false)
        {
            // Negative input shows as 00:00:00. For example, 93784567 ms is 1 day, 2 h, 3 min, 4 s
            // and 567 ms. hh shows only the hours past whole days, so the day count is put in
            // front.
            TimeSpan time = TimeSpan.FromMilliseconds(Math.Min(Math.Max(0, ms), (long) TimeSpan.MaxValue.TotalMilliseconds));
            string clock = time.ToString(includeMs ? @"hh\:mm\:ss\.fff" : @"hh\:mm\:ss", CultureInfo.InvariantCulture);
            return time.Days > 0 ? time.Days + "d " + clock : clock;
        }

        public static string MsToGuiText(this int ms, bool includeMs = false)
        {
            return MsToGuiText((long) ms, includeMs);
        }

        public static string MsToGuiText(this CDouble ms, bool includeMs = false)
        {
            return MsToGuiText(ms.ToLong(), includeMs);
        }

        public static string FirstLetterToUpperCase(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
        }

        public static string ToGuiText(this int value, bool fixedDecimals = false, int decimals = 2, bool shortForm = true)
        {
            return new CDouble(value).ToGuiText(fixedDecimals, decimals, shortForm);
        }

        /// <summary>
        /// A fresh seed for UnityEngine.Random.InitState.
        /// </summary>
        public static int GetRandomState()
        {
            // System.Random.Shared.Next gives a non-negative int below int.MaxValue.
            return Random.Shared.Next();
        }

        public static double MinMax(this double value, double min, double max)
        {
            return Check.MinMax(value, min, max);
        }
    }
}
