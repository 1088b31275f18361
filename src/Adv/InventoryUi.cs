/*
 * Draws the adventure inventory with Unity's immediate-mode GUI, so it runs once per GUI pass. A
 * staggered grid of buttons shows the item the player wears in each slot, and clicking one sets a
 * slot filter. A scrolling list then shows the owned items for that filter, with Equip or Remove
 * buttons. SetCurrentSlot keeps CurrentSlot, AvailableEquip and EquippedEquip in step, and the
 * list and the comparison panel read them. Init must run before stats rows have background
 * textures. Show builds HeaderStyle, which CompareEquip's labels use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Adv
{
    public class InventoryUi : Gui.GuiBase
    {
        /// <summary>
        /// Items listed for the current filter, replaced as a whole by SetCurrentSlot. Its indices
        /// are the ids written into each row's tooltip, which SetEquipToShow uses to look an item
        /// back up.
        /// </summary>
        public List<AdvEquip> AvailableEquip = new List<AdvEquip>();

        GUIStyle HeaderStyle;
        /// <summary>
        /// Flips after each stats row so that rows alternate between the two textures. ShowEquip
        /// resets it so that each column starts on the same shade.
        /// </summary>
        bool Background1 = true;

        /// <summary>
        /// Shown in the "Selected" column. ShowInventory also assigns it to every listed item while
        /// drawing, so after a pass it holds the last row's item unless SetEquipToShow changes it
        /// afterwards.
        /// </summary>
        public AdvEquip EquipToShow;
        public AdvEquip EquippedEquip;

        public InventoryUi()
        {
        }

        public static InventoryUi Instance = new InventoryUi();
        public static Color Color1 = new Color32(38, 37, 35, 255);
        public static Color Color2 = new Color32(22, 22, 20, 255);
        Texture2D TextureLine1, TextureLine2;
        /// <summary>
        /// Static, so the list's scroll offset survives from one GUI pass to the next.
        /// </summary>
        static Vector2 EquipScrollPos = Vector2.zero;

        public void Init()
        {
            // Row backgrounds for the stats panel. AddStatsElement stretches them into 140x22 row
            // rects.
            TextureLine1 = Gui.GuiBase.MakeTex((int)Gui.GuiBase.Width(500), (int)Gui.GuiBase.Height(34), Color1);
            TextureLine2 = Gui.GuiBase.MakeTex((int)Gui.GuiBase.Width(500), (int)Gui.GuiBase.Height(34), Color2);
        }

        public void Show(int marginTop)
        {
            // Resets the shared LabelStyle on every call, since ShowInventory switches it to bold
            // for the slot title and back.
            LabelStyle.fontStyle = FontStyle.Normal;
            LabelStyle.alignment = TextAnchor.UpperLeft;
            LabelStyle.fontSize = Gui.GuiBase.FontSize(14);

            // Bold copy rebuilt each call. CompareEquip's columns draw their headers and names
            // with it.
            HeaderStyle = new GUIStyle(LabelStyle);
            HeaderStyle.fontStyle = FontStyle.Bold;
            HeaderStyle.fontSize = Gui.GuiBase.FontSize(14);

            int marginLeft = 25;

            ShowInventory(marginLeft, marginTop);
        }

        public AdvEquipSlot CurrentSlot;
        /// <summary>
        /// The "All" button passes None. Any Equip or Remove click calls this again with the
        /// unchanged slot to refresh the list.
        /// </summary>
        public void SetCurrentSlot(AdvEquipSlot slot)
        {
            CurrentSlot = slot;
            AvailableEquip = App.State.Adventure.GetAvailableEquip(CurrentSlot);
            // Null for "All" and when nothing in the list is worn in exactly this slot;
            // CompareEquip then draws only the selected item.
            EquippedEquip = AvailableEquip.FirstOrDefault(x => x.EquippedSlot == slot && slot != AdvEquipSlot.None);
        }

        void ShowInventory(int marginLeft, int marginTop)
        {
            var Adv = App.State.Adventure;
            AdvBattleCharacter Player = Adv.Player;

            // Loads the "All" list when it is empty although items are owned, such as before any
            // slot button has been pressed.
            if(Adv.OwnedEquips.Count > 0 && CurrentSlot == AdvEquipSlot.None && AvailableEquip.Count == 0)
            {
                AvailableEquip = Adv.GetAvailableEquip(CurrentSlot);
            }

            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(80), Gui.GuiBase.Height(30)),
                new GUIContent("All", "Click this button if you want to show all equips you have and any equip slot if you want to see only equip for that slot.")
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.None);
            }

            string CurrentName = CurrentSlot.ToString();
            if(CurrentSlot == AdvEquipSlot.None)
            {
                CurrentName = "All";
            }
            LabelStyle.fontStyle = FontStyle.Bold;

            GUI.Label(new Rect(Gui.GuiBase.Width(235), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(200), Gui.GuiBase.Height(30)), new GUIContent(CurrentName + " (" + AvailableEquip.Count.ToString() + ")"));
            LabelStyle.fontStyle = FontStyle.Normal;


            // height is the side length of each slot button, and the side columns sit height/2
            // lower than the middle one. Example: with an incoming marginTop of 20 (80 after the
            // step), Neck sits at x 25 y 110, Headgear at x 90 y 80 and Bracers at x 155 y 110.
            int height = 60;
            marginTop += 60;

            // The list starts at the incoming marginTop plus 20, which is (t + 60) - 40.
            int equipMarginTop = marginTop - 40;

            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop + (height / 2)), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Neck).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Neck);
            }
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + height + 5), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Headgear).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Headgear);
            }
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + (height * 2) + 10), Gui.GuiBase.Height(marginTop + (height / 2)), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Bracers).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Bracers);
            }

            // Each grid row steps down by the button height plus a 5-unit gap.
            marginTop += height + 5;
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop + (height / 2)), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.MainHand).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.MainHand);
            }
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + height + 5), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Chest).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Chest);
            }
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + (height * 2) + 10), Gui.GuiBase.Height(marginTop + (height / 2)), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.OffHand).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.OffHand);
            }

            marginTop += height + 5;
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop + (height / 2)), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Accessory1).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Accessory1);
            }
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + height + 5), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Pants).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Pants);
            }
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + (height * 2) + 10), Gui.GuiBase.Height(marginTop + (height / 2)), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Accessory2).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Accessory2);
            }
            marginTop += height + 5;
            // Shoes sit alone in the middle column.
            if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + height + 5), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(height), Gui.GuiBase.Height(height)),
                new GUIContent(Player.GetEquip(AdvEquipSlot.Shoes).Image)
            )
            )
            {
                SetCurrentSlot(AdvEquipSlot.Shoes);
            }
            // The list column starts 210 units right of the grid and level with equipMarginTop.
            marginLeft += 210;
            marginTop = equipMarginTop;


            // Message only; the scroll view below still runs, with no rows.
            if (AvailableEquip.Count == 0)
            {
                GUI.Label(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(400), Gui.GuiBase.Height(60)), new GUIContent("You have no equipment available in this category.\nPlease select a different category or get more equipment."));
            }

            // The content rect allows 35 units per item, matching the per-row step, and starts at
            // marginTop so that the rows drawn from that value fall inside it. For example, 12
            // items give 420 units of content in a 350-unit view, so the list can scroll.
            EquipScrollPos = Gui.GuiBase.TouchScrollView(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(420), Gui.GuiBase.Height(350)), EquipScrollPos, new Rect(0, Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(400), Gui.GuiBase.Height(AvailableEquip.Count * 35)));
            {
                // Rows are placed in content coordinates, so x restarts at 0.
                marginLeft = 0;
                int i = 0;

                foreach (var equip in AvailableEquip)
                {
                    AdvEquip currentEquip = equip;
                    EquipToShow = currentEquip;

                    GUI.Label(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(40), Gui.GuiBase.Height(40)), new GUIContent(equip.Image));
                    // The tooltip "AdvEquip|i" carries the row index, which SetEquipToShow parses
                    // back into an AvailableEquip index.
                    GUI.Label(new Rect(Gui.GuiBase.Width(marginLeft + 40), Gui.GuiBase.Height(marginTop + 10), Gui.GuiBase.Width(500), Gui.GuiBase.Height(30)), new GUIContent(equip.NameWithInfo(), "AdvEquip|" + i.ToString()));
                    i++;

                    string equipText = "Equip";
                    if(currentEquip.EquippedSlot != AdvEquipSlot.None)
                    {
                        equipText = "Remove";
                    }

                    if (GUI.Button(new Rect(Gui.GuiBase.Width(marginLeft + 300), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(80), Gui.GuiBase.Height(30)),
                        new GUIContent(equipText)
                    )
                    )
                    {
                        // With a specific filter the item goes into that slot. With "All" the slot
                        // is derived from the item itself.
                        AdvEquipSlot CurrentSlot2 = CurrentSlot;
                        if(CurrentSlot == AdvEquipSlot.None)
                        {
                            CurrentSlot2 = currentEquip.Slot;
                            // From "All", a two-handed weapon goes to BothHanded and any other
                            // weapon to MainHand. Placing a one-handed weapon in OffHand from this
                            // screen takes the OffHand filter.
                            if(CurrentSlot2 == AdvEquipSlot.Weapon)
                            {
                                if(currentEquip.IsTwohanded)
                                {
                                    CurrentSlot2 = AdvEquipSlot.BothHanded;
                                }
                                else
                                {
                                    CurrentSlot2 = AdvEquipSlot.MainHand;
                                }
                            }
                            if(CurrentSlot2 == AdvEquipSlot.Accessory)
                            {
                                // Accessories go to Accessory2 while it is empty and otherwise to
                                // Accessory1.
                                if(Adv.GetEquippedItem(AdvEquipSlot.Accessory2) == null)
                                {
                                    CurrentSlot2 = AdvEquipSlot.Accessory2;
                                }
                                else
                                {
                                    CurrentSlot2 = AdvEquipSlot.Accessory1;
                                }
                            }
                        }

                        // A worn item is removed whatever the filter is; CurrentSlot2 only matters
                        // when equipping.
                        if (currentEquip.EquippedSlot != AdvEquipSlot.None)
                        {
                            Player.RemoveEquip(currentEquip);
                        }
                        else
                        {
                            Player.SetEquip(currentEquip, CurrentSlot2);
                        }
                        // Rebuilt right after the change so the button labels, count and worn item
                        // reflect the new state on the next pass.
                        SetCurrentSlot(CurrentSlot);
                    }

                    // Matches the 35-unit row height assumed by the content rect.
                    marginTop += 35;
                }
            }
            GUI.EndScrollView();
        }

        /// <summary>
        /// text must contain "|" followed by the row index, as the list tooltips do. A non-numeric
        /// index parses as 0, which selects the first item if there is one. An out-of-range id
        /// leaves EquipToShow unchanged.
        /// </summary>
        public void SetEquipToShow(string text)
        {
            string idStr = text.Split('|')[1];
            int id = 0;
            Int32.TryParse(idStr, out id);
            if (id >= 0 && id < AvailableEquip.Count)
            {
                EquipToShow = AvailableEquip[id];
            }
        }

        /// <summary>
        /// Set by the last ShowEquip call but read by GUI.Box before that call, so each pass sizes
        /// the box from the previous pass's height. It is 0 on the very first pass.
        /// </summary>
        int boxHeight;
        public void CompareEquip()
        {
            if (EquipToShow == null)
            {
                return;
            }

            int marginLeft = 10;
            int marginTop = 10;

            // The box is 160 wide for one column and 310 for two, and the second column starts 150
            // to the right of the first.
            bool ShowReplacement = EquippedEquip != null;
            int width = 160;
            if(ShowReplacement)
            {
                width = 310;
            }
            
            // Position uses unscaled 10,10 while the size goes through Width/Height.
            GUI.Box(new Rect(marginLeft, marginTop, Gui.GuiBase.Width(width), Gui.GuiBase.Height(boxHeight)), "");
            marginLeft += 10;

            ShowEquip(marginLeft, EquipToShow, "Selected");

            if (EquippedEquip != null)
            {
                ShowEquip(marginLeft + 150, EquippedEquip, "Equipped");
            }
        }

        void ShowEquip(int marginLeft, AdvEquip equip, string header)
        {
            Background1 = true;

            int marginTop = 10;

            GUI.Label(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(150), Gui.GuiBase.Height(30)), new GUIContent(header), HeaderStyle);
            marginTop += 30;
            GUI.Label(new Rect(Gui.GuiBase.Width(marginLeft), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(40), Gui.GuiBase.Height(40)), new GUIContent(equip.Image));
            GUI.Label(new Rect(Gui.GuiBase.Width(marginLeft + 40), Gui.GuiBase.Height(marginTop), Gui.GuiBase.Width(110), Gui.GuiBase.Height(50)), new GUIContent(equip.NameWithInfo()), HeaderStyle);

            // Stats rows start at a fixed 85, below the header and the image.
            marginTop = 85;

            // Header rows always draw, while value rows with a value of 0 are skipped, so the
            // panel's height depends on the item.
            AddStatsElement(marginLeft, ref marginTop, "Stats", 0, true);
            AddStatsElement(marginLeft, ref marginTop, "ATK", equip.Stats.Attack);
            AddStatsElement(marginLeft, ref marginTop, "DEF", equip.Stats.Defense);
            AddStatsElement(marginLeft, ref marginTop, "INT", equip.Stats.Int);
            AddStatsElement(marginLeft, ref marginTop, "RES", equip.Stats.Res);
            AddStatsElement(marginLeft, ref marginTop, "HIT", equip.Stats.Hit);
            AddStatsElement(marginLeft, ref marginTop, "SPD", equip.Stats.Speed);

            var Text = "Elements";
            // The "(none)" suffix appears when all six elemental attack values are zero.
            if (equip.Stats.WaterAttack == 0 && equip.Stats.FireAttack == 0 && equip.Stats.WindAttack == 0 && equip.Stats.EarthAttack == 0 && equip.Stats.LightAttack == 0 && equip.Stats.DarkAttack == 0 && equip.Stats.WaterAttack == 0)
            {
                Text += " (none)";
            }
            AddStatsElement(marginLeft, ref marginTop, Text, 0, true);
            AddStatsElement(marginLeft, ref marginTop, "WA", equip.Stats.WaterAttack);
            AddStatsElement(marginLeft, ref marginTop, "FI", equip.Stats.FireAttack);
            AddStatsElement(marginLeft, ref marginTop, "WI", equip.Stats.WindAttack);
            AddStatsElement(marginLeft, ref marginTop, "EA", equip.Stats.EarthAttack);
            AddStatsElement(marginLeft, ref marginTop, "LI", equip.Stats.LightAttack);
            AddStatsElement(marginLeft, ref marginTop, "DA", equip.Stats.DarkAttack);

            Text = "Resistances";
            if (equip.Stats.PhysicalResistance == 0 && equip.Stats.MagicResistance == 0 && equip.Stats.WaterResistance == 0 && equip.Stats.FireResistance == 0 && equip.Stats.WindResistance == 0 && equip.Stats.EarthResistance == 0 && equip.Stats.LightResistance == 0 && equip.Stats.DarkResistance == 0)
            {
                Text += " (none)";
            }
            AddStatsElement(marginLeft, ref marginTop, Text, 0, true);
            AddStatsElement(marginLeft, ref marginTop, "PhY", equip.Stats.PhysicalResistance);
            AddStatsElement(marginLeft, ref marginTop, "MAG", equip.Stats.MagicResistance);
            AddStatsElement(marginLeft, ref marginTop, "WA", equip.Stats.WaterResistance);
            AddStatsElement(marginLeft, ref marginTop, "FI", equip.Stats.FireResistance);
            AddStatsElement(marginLeft, ref marginTop, "WI", equip.Stats.WindResistance);
            AddStatsElement(marginLeft, ref marginTop, "EA", equip.Stats.EarthResistance);
            AddStatsElement(marginLeft, ref marginTop, "LI", equip.Stats.LightResistance);
            AddStatsElement(marginLeft, ref marginTop, "DA", equip.Stats.DarkResistance);

            // Example: an item whose only nonzero stat is ATK ends at 85 + 22 (Stats) + 22 (ATK) +
            // 22 (Elements) + 22 (Resistances) = 173.
            boxHeight = marginTop;
        }

        /// <summary>
        /// Draws one 22-unit row over the alternating texture, puts the value 40 units right of its
        /// name, and advances top by 22.
        /// </summary>
        void AddStatsElement(int left, ref int top, string text, CDouble value, bool header = false)
        {
            if (value == 0 && header == false)
            {
                return;
            }

            if (Background1)
            {
                GUI.DrawTexture(new Rect(Gui.GuiBase.Width(left), Gui.GuiBase.Height(top), Gui.GuiBase.Width(140), Gui.GuiBase.Height(22)), TextureLine1);
            }
            else
            {
                GUI.DrawTexture(new Rect(Gui.GuiBase.Width(left), Gui.GuiBase.Height(top), Gui.GuiBase.Width(140), Gui.GuiBase.Height(22)), TextureLine2);
            }
            Background1 = !Background1;

            if (header)
            {
                GUI.Label(new Rect(Gui.GuiBase.Width(left), Gui.GuiBase.Height(top), Gui.GuiBase.Width(200), Gui.GuiBase.Height(30)), new GUIContent(text), HeaderStyle);
            }
            else
            {
                GUI.Label(new Rect(Gui.GuiBase.Width(left), Gui.GuiBase.Height(top), Gui.GuiBase.Width(50), Gui.GuiBase.Height(30)), new GUIContent(text));
                GUI.Label(new Rect(Gui.GuiBase.Width(left + 40), Gui.GuiBase.Height(top), Gui.GuiBase.Width(150), Gui.GuiBase.Height(30)), new GUIContent(value.GuiText));
            }
            top += 22;
        }
    }
}
