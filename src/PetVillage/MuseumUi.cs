/*
 * Draws the museum panel: a bold title, then either a notice when no statues are owned or two
 * rows, one for Easter2024 and one for Summer2024 statues. Each row shows statue images, names,
 * Upgrade buttons and a centered text with the bonus read from the museum's multipliers. Pressing
 * Upgrade calls Statue.Upgrade, which opens a confirmation dialog and, on success, refreshes the
 * museum's totals.
 */
using Assets.Scripts.Gui;
using Assets.Scripts.Data;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace Assets.Scripts.PetVillage
{
    public class MuseumUi : GuiBase
    {
        public static MuseumUi Instance = new MuseumUi();
        private Texture2D PondImage;

        public void Init(GameState state)
        {
        }

        public void Show(GUIStyle labelStyle, int left, int top)
        {
            // The caller's style is changed here, and the font size and weight are set back to
            // normal after the title.
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.fontSize = FontSize(18);
            GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)), "Museum");
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;
            var museum = App.State.Village.Museum;
            if (museum.Statues.Count == 0)
            {
                GUI.Label(new Rect(Width(left), Height(top + 50), Width(600), Height(60)), "You don't own any statues yet. Statues can be gotten from in-game events.");
            }
            else
            {
                // Alignment is switched for the statue rows and restored to UpperLeft at the end,
                // because labelStyle is shared with the caller.
                labelStyle.alignment = TextAnchor.UpperCenter;
                var easterStatues = museum.GetStatues(StatueType.Easter2024);
                // The percentage is (MightSpeedMulti − 1) × 100, so a multiplier of 1.1 shows 10%.
                this.AddStatueRow(easterStatues, left, top + 30, "Bunny Statues from the easter event 2024.\nThey increase your might leveling speed by up to 10% each.\nCurrent bonus: " + ((museum.MightSpeedMulti - 1) * 100).ToGuiText() + "%");
                // The second row starts 210 units below the first, at the original top + 240.
                top += 210;
                var summerStatues = museum.GetStatues(StatueType.Summer2024);
                this.AddStatueRow(summerStatues, left, top + 30, "Sun Statues from the summer event 2024.\nThey increase your RTI leveling speed by up to 10% each and your base building speed outside gp reset challenges by up to 100%.\nCurrent bonus: " + ((museum.RTISpeedMulti - 1) * 100).ToGuiText() + "% + " + museum.BuildingSpeedPercent.ToGuiText() + "%");
            }
            labelStyle.alignment = TextAnchor.UpperLeft;
        }

        private void AddStatueRow(List<Statue> statues, int marginLeft, int marginTop, string centerDescription)
        {
            // The first statue is drawn on the left with Image and its button to its right. Every
            // later statue is drawn 400 units to the right with Image2 and its button to its left,
            // so the center text sits between them.
            for (var i = 0; i < statues.Count; i++)
            {
                var statue = statues[i];
                if (i == 0)
                {
                    GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(125), Height(175)), new GUIContent(statue.Image, statue.Description));
                    GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 170), Width(150), Height(30)), new GUIContent(statue.Name, statue.Description));
                    // At level 20 the button is not drawn at all, because && skips GUI.Button once
                    // the level check fails.
                    if (statue.Level < 20 && GUI.Button(new Rect(Width(marginLeft + 150), Height(marginTop + 170), Width(80), Height(30)), new GUIContent("Upgrade")))
                    {
                        statue.Upgrade(App.State);
                    }

                }
                else
                {
                    GUI.Label(new Rect(Width(marginLeft + 400), Height(marginTop), Width(125), Height(175)), new GUIContent(statue.Image2, statue.Description));
                    GUI.Label(new Rect(Width(marginLeft + 400), Height(marginTop + 170), Width(150), Height(30)), new GUIContent(statue.Name, statue.Description));
                    if (statue.Level < 20 && GUI.Button(new Rect(Width(marginLeft + 310), Height(marginTop + 170), Width(80), Height(30)), new GUIContent("Upgrade")))
                    {
                        statue.Upgrade(App.State);
                    }

                }

                // This is drawn once for each statue at the same spot, so a type with no statues
                // shows neither images nor text.
                GUI.Label(new Rect(Width(marginLeft + 140), Height(marginTop + 30), Width(250), Height(200)), new GUIContent(centerDescription));
            }
        }
    }
}
