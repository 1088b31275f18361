using System.Linq;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A god to defeat.
    /// </summary>
    public class God : Serializer
    {
        /// <summary>
        /// The gods from the weakest; saved and compared as numbers.
        /// </summary>
        public enum GodType
        {
            Hyperion = 1,
            Suijin = 7,
            Odin = 14,
            Coatlicue = 21,
            Tyrant_Overlord_Baal = 28
        }

        public GodType TypeEnum;
        public bool IsDefeated;
        public bool IsDefeatedForFirstTime;

        /// <summary>
        /// The pet cards this god plays in the card game, one a line; built by UpdateCardsText.
        /// </summary>
        public string CardsText = "";

        /// <summary>
        /// How many of this god's cards the player does not own yet; set by UpdateCardsText.
        /// </summary>
        public int MissingCards;

        public God()
        {
        }

        public God(GodType type)
        {
            TypeEnum = type;
        }

        public God(string base64String)
        {
            Deserialize(base64String);
        }

        public string Name
        {
            get { return TypeEnum.Name(); }
        }

        /// <summary>
        /// Lists the cards this god can play and counts those missing from the player's cards.
        /// </summary>
        public void UpdateCardsText()
        {
            var sb = new StringBuilder();
            MissingCards = 0;
            foreach (PetCard card in PetCard.GetOpponentCards(TypeEnum))
            {
                bool owned = App.State.Ext.PetCards.Any(x => x.Type == card.Type);
                if (!owned)
                {
                    MissingCards++;
                }
                sb.Append(card.Type.ToString()).Append(owned ? "" : " (missing)").Append("\n");
            }
            CardsText = sb.ToString().TrimEnd('\n');
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", (int)TypeEnum);
            sb.AppendValue("b", IsDefeated);
            sb.AppendValue("c", IsDefeatedForFirstTime);
            return sb.ToString().ToBase64("God");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("God");
            TypeEnum = (GodType)parts.getIntFromParts("a");
            IsDefeated = parts.getBoolFromParts("b");
            IsDefeatedForFirstTime = parts.getBoolFromParts("c");
        }
    }
}
