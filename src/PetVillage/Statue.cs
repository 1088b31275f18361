/*
 * Represents one event statue with a type and a level, and saves both in a tagged base64 string.
 * Init loads its left and right textures and builds its name and bonus text from the type and
 * level. Upgrade checks the level cap, picks the currency and price, and asks for confirmation.
 * The confirm callback spends the currency, raises the level, then reruns this statue's Init and
 * the museum's Init so the text and bonuses match the new level.
 */
using System;
using System.Text;
using Assets.Scripts.Helper;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.PetVillage
{
    public class Statue : Serializer
    {
        public StatueType Type;

        /// <summary>
        /// Ranges from 0 to 20; Upgrade refuses at 20 and the museum hides the button at 20.
        /// </summary>
        public CDouble Level = 0;
        public string Name = "";
        public string Description = "";
        public Texture2D Image;
        public Texture2D Image2;

        public Statue() { }

        public Statue(String base64String)
        {
            this.Deserialize(base64String);
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            // Only the level (key a) and the type (key b) are saved; the name, description and
            // textures come from Init.
            Conv.AppendValue(sb, "a", this.Level.Serialize());
            Conv.AppendValue(sb, "b", (int)this.Type);

            var result = sb.ToString();
            var base64 = Conv.ToBase64(result, typeof(Statue).Name);
            return base64;
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Statue.Deserialize with empty value!");
            }
            String[] parts = Conv.StringPartsFromBase64(base64String, typeof(Statue).Name);
            this.Level = Conv.getCDoubleFromParts(parts, "a");
            // Type must be set before Init, which builds the resource paths and text from it.
            this.Type = (StatueType)Conv.getIntFromParts(parts, "b");
            this.Init();
        }

        public void Init()
        {
            // The texture path is the type name with _l or _r appended, such as StatueEaster2024_l
            // for an Easter2024 statue.
            Image = (Texture2D)Resources.Load("Gui/village/statues/Statue" + Type.ToString() + "_l", typeof(Texture2D));
            Image2 = (Texture2D)Resources.Load("Gui/village/statues/Statue" + Type.ToString() + "_r", typeof(Texture2D));
            // Any other type keeps an empty name and description.
            if (Type == StatueType.Easter2024)
            {
                Name = "Bunny Statue lv " + Level.GuiText;
                // At level 8 this shows 8 × 0.5 = 4%.
                Description = "A bunny statue from the easter event in 2024. It will increase your might leveling speed by 0.5% per level. Maxed at 10% with level 20.\nCurrent Bonus: " + (Level * (CDouble)0.5).ToGuiText() + "%";
            }
            else if (Type == StatueType.Summer2024)
            {
                Name = "Sun Statue lv " + Level.GuiText;
                // At level 8 this shows 4% RTI speed and 40% building speed.
                Description = "A sun statue from the summer event in 2024. It will increase your RTI leveling speed by 0.5% per level. Maxed at 10% with level 20.\nAdditionally it will increase your base building speed (additive with BS from god power, does not work in GP reset challenges) by 5% per level.\nCurrent Bonus: " + (Level * (CDouble)0.5).ToGuiText() + "% + " + (Level * (CDouble)5).ToGuiText() + "% building speed.";
            }

        }

        public void Upgrade(GameState state)
        {
            if (this.Level >= 20)
            {
                GuiBase.ShowToast("The level is already maxed.");
                return;
            }
            CDouble cost = 500;
            // Event items are offered only while an event runs or its removal timer is above 0,
            // only for Summer2024 statues, and only when at least 500 are held. Every other case,
            // including Easter2024 statues during an event, falls through to the Pet Stones price.
            if (UpdateStats.CurrentEvent != Events.None || UpdateStats.TimeTillEventRemoved > 0)
            {
                if (state.Statistic.EvenItems >= 500 && Type == StatueType.Summer2024)
                {
                    GuiBase.ShowDialog("Upgrade " + Name, "Do you want to upgrade " + Name + " for " + cost.GuiText + " " + EventUi.CurrencyName + "s?", () =>
                    {
                        cost = 500;
                        // The balance is checked again when the player confirms, not only when the
                        // dialog opens.
                        if (state.Statistic.EvenItems >= cost)
                        {
                            Level++;
                            state.Statistic.EvenItems -= cost;
                            GuiBase.ShowToast("You upgraded " + Name + " to level " + Level.GuiText + "!");
                            Init();
                            // The museum totals are recomputed so the new level counts at once.
                            state.Village.Museum.Init();
                        }
                        else
                        {
                            GuiBase.ShowToast("You don't have enough " + EventUi.CurrencyName + "s!");
                        }
                    }, () =>
                    {

                    });
                    // Returning here keeps the Pet Stones dialog from also opening.
                    return;
                }
            }
            // The price is a flat 70000 at every level.
            cost = 70000;
            GuiBase.ShowDialog("Upgrade " + Name, "Do you want to upgrade " + Name + " for " + cost.GuiText + " Pet Stones?", () =>
            {
                cost = 70000;
                // The balance is checked again at confirmation; an empty cancel callback means
                // declining changes nothing.
                if (state.Ext.PetStones >= cost)
                {
                    Level++;
                    state.Ext.PetStones -= cost;
                    GuiBase.ShowToast("You upgraded " + Name + " to level " + Level.GuiText + "!");
                    Init();
                    state.Village.Museum.Init();
                }
                else
                {
                    GuiBase.ShowToast("You don't have enough Pet Stones!");
                }
            }, () =>
            {

            });
        }
    }

}
