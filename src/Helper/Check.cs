/*
 * Holds general helpers that share no state. Two small classes each pair an element with a CDouble
 * and print them as "element, number%". Clamping overloads cover int, long, double and CDouble,
 * and other methods find a minimum, replace zero and zero-pad an NS value to three digits. Every
 * method works only on its own arguments.
 */
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Helper
{
    public class ElementWithChance<T>
    {
        public T Element;
        public CDouble Chance = 0;

        public ElementWithChance(T element, CDouble chance)
        {
            Element = element;
            Chance = chance;
        }

        public override string ToString()
        {
            // Element must be non-null here, since its ToString is called directly. Chance goes
            // through ToGuiText and gets a literal percent sign appended.
            return Element.ToString() + ", " + Chance.ToGuiText() + "%";
        }
    }
    
    public class ObjectWithValue
    {
        public object Element;
        public CDouble Value = 0;

        public ObjectWithValue(object element, CDouble value)
        {
            Element = element;
            Value = value;
        }

        public override string ToString()
        {
            return Element.ToString() + ", " + Value.ToGuiText() + "%";
        }
    }
    
    public class Check
    {
        #region MinMax

        /// <summary>
        /// If min exceeds max, min is lowered to max, so every input then clamps to max. For
        /// example, MinMax(5, 10, 3) sets min to 3, and since 5 &gt; 3 it returns 3.
        /// </summary>
        public static int MinMax(int valueToCheck, int min, int max)
        {
            if (min > max)
                min = max;
            if (valueToCheck < min)
                return min;
            if (valueToCheck > max)
                return max;
            return valueToCheck;
        }

        public static long MinMax(long valueToCheck, long min, long max)
        {
            if (min > max)
                min = max;
            if (valueToCheck < min)
                return min;
            if (valueToCheck > max)
                return max;
            return valueToCheck;
        }

        public static double MinMax(double valueToCheck, double min, double max)
        {
            if (min > max)
                min = max;
            if (valueToCheck < min)
                return min;
            if (valueToCheck > max)
                return max;
            return valueToCheck;
        }

        /// <summary>
        /// Compares through the Value of the CDouble. A clamped result is a new CDouble built from
        /// the bound, while an in-range input is returned as the same instance.
        /// </summary>
        public static CDouble MinMax(CDouble valueToCheck, double min, double max)
        {
            if (min > max)
                min = max;
            if (valueToCheck.Value < min)
                return new CDouble(min);
            if (valueToCheck.Value > max)
                return new CDouble(max);
            return valueToCheck;
        }

        public static CDouble MinMax(CDouble valueToCheck, CDouble min, CDouble max)
        {
            // Unwraps both bounds and reuses the double-bounded overload, so the min > max rule
            // applies here too.
            return MinMax(valueToCheck, min.Value, max.Value);
        }
        
        public static CDouble LowestValue(params CDouble[] values)
        {
            // The seed of 99999999 is the result for an empty call or when every value is larger.
            // LowestValue() gives 99999999, and LowestValue(5, 2) gives 2.
            CDouble lowest = 99999999;
            foreach (var value in values)
            {
                if (value < lowest)
                    lowest = value;
            }

            return lowest;
        }

        public static CDouble NotNull(CDouble value, int defaultIf0 = 1)
        {
            // NotNull(0) returns 1, NotNull(0, 5) returns 5, and any non-zero value comes back
            // unchanged.
            if (value == 0) return defaultIf0;
            return value;
        }

        #endregion
    }

    public static class Extensions
    {
        public static string Nr(this NS value)
        {
            // Pads the enum's integer value to three characters. For example, 7 becomes "007", 42
            // becomes "042", and 123 stays "123".
            string numberless = ((int)value).ToString();
            if (numberless.Length == 1) numberless = "00" + numberless.ToString();
            if (numberless.Length == 2) numberless = "0" + numberless.ToString();

            return numberless;
        }
    }
}
