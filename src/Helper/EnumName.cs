/*
 * Turns enum values into display text. Name splits identifiers into capitalised words using Conv's
 * SpaceBeforeUppercase and FirstLetterToUpperCase. The Description overloads return fixed text for
 * each pet class, or text with a computed percentage for each evolution bonus.
 */
using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;

namespace Assets.Scripts.Helper
{
    /// <summary>
    /// Readable names and descriptions of enum values.
    /// </summary>
    public static class EnumName
    {
        /// <summary>
        /// The name to show, e.g. "Tyrant Overlord Baal" for Tyrant_Overlord_Baal and "Mighty
        /// Statue" for mighty_statue; a number without a name shows as that number.
        /// </summary>
        public static string Name(this Enum value)
        {
            // Underscores become spaces first, and SpaceBeforeUppercase adds no space after an
            // existing one; then each word's first letter is capitalised. For example, AllCamps100
            // gives "All Camps 100", and mighty_statue becomes "mighty statue", then "Mighty
            // Statue".
            string words = value.ToString().Replace("_", " ").SpaceBeforeUppercase();
            return string.Join(" ", words.Split(' ').Select(x => x.FirstLetterToUpperCase()));
        }

        public static string Description(this PetClasses type)
        {
            switch (type)
            {
                case PetClasses.Blacksmith:
                    return "Forges, upgrades and enchants equipment. Class levels make crafting faster.";
                case PetClasses.Alchemist:
                    return "Brews items and potions from materials. Class levels make crafting faster.";
                case PetClasses.Adventurer:
                    return "Finds more in campaigns. Class levels raise the campaign bonus.";
                case PetClasses.Defender:
                    return "Stands in front and draws the attacks of the enemies. Class levels raise its defense and health.";
                case PetClasses.Supporter:
                    return "Heals and strengthens the party in dungeons. Class levels raise its healing.";
                case PetClasses.Rogue:
                    return "Finds more loot in dungeons. Class levels raise the loot bonus.";
                case PetClasses.Assassin:
                    return "Deals high physical damage to single enemies. Class levels raise its damage.";
                case PetClasses.Mage:
                    return "Deals elemental damage to several enemies. Class levels raise its damage.";
                // Any class without a case here gets the not-evolved text.
                default:
                    return "Not evolved yet: the pet gets a class when it evolves.";
            }
        }

        /// <summary>
        /// What the evolution bonus gives at this class level.
        /// </summary>
        public static string Description(EvoBonus bonus, CDouble level, CDouble baseBonus)
        {
            // Cases that scale with level add half the class level to the base: with base 10 and
            // level 20 that is 10 + 20 * 0.5 = 20%. AllClasses, AllCamps100 and NewPet show the
            // base alone; None and AllElement show no number.
            switch (bonus)
            {
                case EvoBonus.None:
                    return "No evolution bonus.";
                case EvoBonus.AllClasses:
                    return "Its class bonus grows with every class it can have, " + baseBonus.ToGuiText() + "% base.";
                // The three food bonuses share one text. Name(bonus).ToLower() turns MightyFood
                // into "mighty food".
                case EvoBonus.Chocolate:
                case EvoBonus.MightyFood:
                case EvoBonus.Food:
                    return "Finds " + (baseBonus + level * 0.5).ToGuiText() + "% more " + Name(bonus).ToLower() + " in food campaigns.";
                case EvoBonus.AllCamps100:
                    return "Increases the bonus of all campaigns by " + baseBonus.ToGuiText() + "%.";
                case EvoBonus.AllElement:
                    return "Counts as every element for element bonuses.";
                case EvoBonus.NewPet:
                    return "Increases the chance to find new pets in campaigns by " + baseBonus.ToGuiText() + "%.";
                case EvoBonus.Fishing:
                    return "Increases the fishing speed by " + (baseBonus + level * 0.5).ToGuiText() + "%.";
                case EvoBonus.CreateClones:
                    return "Increases the shadow clones you create by " + (baseBonus + level * 0.5).ToGuiText() + "%.";
                // Any other bonus appears under its enum identifier as written, without the
                // spacing Name adds, and gets the same base plus half the level.
                default:
                    return "Its " + bonus + " class bonus rises " + (baseBonus + level * 0.5).ToGuiText() + "% faster if its class is " + bonus + ".";
            }
        }
    }
}
