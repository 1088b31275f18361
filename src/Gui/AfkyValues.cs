/*
 * Holds three amounts, each ten times the one before, with their display strings; the defaults are
 * 10, 100 and 1k.
 */
using Assets.Scripts.Dungeons;

namespace Assets.Scripts.Gui
{
    public class AfkyValues
    {
        public Data.CDouble First = (Data.CDouble) 10;
        public Data.CDouble Second = (Data.CDouble) 100;
        public Data.CDouble Third = (Data.CDouble) 1000;
        public string FirstText = "10";
        public string ThirdText = "1k";
        public string SecondText = "100";

        /// <summary>
        /// Rebuilds all three tiers from one base and reformats their texts, e.g. 5 gives 5, 50 and
        /// 500.
        /// </summary>
        public void SetValues(Data.CDouble first)
        {
            First = first;
            Second = first * 10;
            Third = first * 100;
            FirstText = first.ToShortTextAfky();
            SecondText = Second.ToShortTextAfky();
            ThirdText = Third.ToShortTextAfky();
        }
    }
}
