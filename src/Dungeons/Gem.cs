/*
 * Represents a stack of gems that share one element type and level, with a count of how many are
 * held. Serialize and Deserialize turn these three values into a tagged Base64 string and back.
 * Image and the two description builders derive GUI output from the type and level. Upgrade checks
 * the target level against the game state's gem cap, takes gems from this stack, adds them at the
 * new level through state.Ext.AddGems, and then removes empty stacks from the shared gem list.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public class Gem : Serializer
    {
        public Elements Type;
        public CDouble Level = 0;
        public CDouble Count = 0;

        private Texture2D image;

        public Gem() { }

        /// <summary>
        /// Level and Count keep their field initialisers of 0, so a new stack of a type starts
        /// empty at level 0.
        /// </summary>
        public Gem(Elements type)
        {
            this.Type = type;
        }

        public Gem(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// The keys "a", "b" and "c" and the tag "Gem" are the stored format, so Deserialize must
        /// read the same keys under the same tag.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            Conv.AppendValue(sb, "a", (int)this.Type); // Type
            Conv.AppendValue(sb, "b", this.Level.Serialize()); // Level
            Conv.AppendValue(sb, "c", this.Count.Serialize()); // Count

            return Conv.ToBase64(sb.ToString(), "Gem");
        }

        /// <summary>
        /// Level is rebuilt from its string through the CDouble constructor, while Count goes
        /// through Conv's CDouble helper.
        /// </summary>
        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Gem.Deserialize with empty value!");
            }

            string[] parts = Conv.StringPartsFromBase64(base64String, "Gem");
            this.Type = (Elements)Conv.getIntFromParts(parts, "a");
            this.Level = new CDouble(Conv.getStringFromParts(parts, "b"));
            this.Count = Conv.getCDoubleFromParts(parts, "c");
        }

        /// <summary>
        /// Loads the sprite only on first access and then caches it; Fire, for example, loads
        /// "Gui/gem_fire". If Resources.Load finds nothing, the field stays null and the load is
        /// tried again on the next access.
        /// </summary>
        public Texture2D Image
        {
            get
            {
                if (image == null)
                {
                    string name = "Gui/gem_" + Type.ToString().ToLower();
                    image = (Texture2D)Resources.Load(name, typeof(Texture2D));
                }
                return this.image;
            }
        }

        public string Description
        {
            get
            {
                // Light replaces this text completely, so a later branch can't prepend to it.
                string desc = Level.GuiText + "% * Tier of equip if slotted in.";

                if (Type == Elements.Neutral)
                    desc = "Will increase all elements by " + desc;

                if (Type == Elements.Water)
                    desc = "Will increase the health by " + desc;

                if (Type == Elements.Fire)
                    desc = "Will increase the attack by " + desc;

                if (Type == Elements.Wind)
                    desc = "Will increase the speed by " + desc;

                if (Type == Elements.Earth)
                    desc = "Will increase the defense by " + desc;

                if (Type == Elements.Dark)
                    desc = "Will multiply all elements with 100% + " + desc;

                // Light shows half the level, so a level 10 gem reads "5% * Tier".
                if (Type == Elements.Light)
                    desc = "Will decrease the damage received by " + (Level / 2).GuiText + "% * Tier of equip if slotted in.";                

                return desc;
            }
        }

        /// <summary>
        /// The boost is level times equip tier, so a level 4 Fire gem on a tier 3 equip gives
        /// "Increases attack by 12%.". Types without a branch, such as Dark and Light, keep only
        /// "by 12%.".
        /// </summary>
        public string EquipDescription(PetEquip equip)
        {
            CDouble boost = Level * equip.Tier;

            string desc = "by " + boost.GuiText + "%.";

            // Neutral strips the percent sign, so its boost reads as a plain number.
            if (Type == Elements.Neutral)
                desc = "Increases all elements " + desc.Replace("%", "");

            if (Type == Elements.Water)
                desc = "Increases health " + desc;

            if (Type == Elements.Fire)
                desc = "Increases attack " + desc;

            if (Type == Elements.Wind)
                desc = "Increases speed " + desc;

            if (Type == Elements.Earth)
                desc = "Increases defense " + desc;

            return Type.ToString() + " gem lv " + this.Level.GuiText + "\n" + desc;
        }

        /// <summary>
        /// Both the cap and this gem's level are rounded before the comparison, so the gem counts
        /// as maxed once its level reaches the cap.
        /// </summary>
        public bool IsMaxed(GameState state)
        {
            state.OverflowBoost.GemCapTotal.Round();
            this.Level.Round();
            return state.OverflowBoost.GemCapTotal <= this.Level;
        }

        public bool Upgrade(GameState state, CDouble gemsToUse, CDouble targetLevel)
        {
            // A valid target is at least one level above the current level and no higher than the
            // rounded gem cap.
            if (targetLevel < this.Level + 1 || targetLevel > state.OverflowBoost.GemCapTotal.Rounded)
            {
                GuiBase.ShowToast("Target level not possible!");
                return false;
            }

            // use upgrade common gems to level up
            if (gemsToUse > this.Count)
                gemsToUse = this.Count;

            CDouble maxCapNeeded = (int)System.Math.Pow(1, (targetLevel - this.Level).Double); // always 1 at the moment!
            // Because the divisor is 1, modNew is the floor of the gems used and gemsToUse is
            // reduced to that whole number, so 3.7 becomes 3. Fewer than one whole gem leaves
            // modNew at 0, and the method fails below.
            CDouble modNew = (gemsToUse / maxCapNeeded).Floored;
            gemsToUse = (modNew * maxCapNeeded).Rounded;

            if (modNew == 0)
            {
                GuiBase.ShowToast("You failed to upgrade any gem!");
                return false;
            }

            this.Count -= gemsToUse;
            this.Count.Round();

            // add new gem
            state.Ext.AddGems(this.Type, modNew, targetLevel);


            // Runs after AddGems, so a stack that has just been emptied, including this one, is
            // dropped from state.Ext.Gems. Only stacks with a count above zero are kept.
            List<Gem> gems = new List<Gem>();
            foreach (Gem g in state.Ext.Gems)
                if (g.Count > 0)
                    gems.Add(g);
            state.Ext.Gems = gems;

            GuiBase.ShowToast("You upgraded " + gemsToUse + " level " + this.Level.GuiText + " gems to level " + targetLevel.GuiText + ".");
            return true;
        }
    }
}
