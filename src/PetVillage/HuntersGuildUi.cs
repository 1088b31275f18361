/*
 * Draws a placeholder hunters guild panel at the given position, with a title and a notice below
 * it; Init does nothing and the label style argument is never read.
 */
using Assets.Scripts.Gui;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.PetVillage
{
    public class HuntersGuildUi : GuiBase
    {
        public static HuntersGuildUi Instance = new HuntersGuildUi();

        public void Init(GameState state)
        {
        }

        public void Show(GUIStyle labelStyle, int left, int top)
        {
            GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)), "Hunters Guild");
            // The notice shares the title's left edge and sits 50 units below it, so the two
            // labels do not overlap.
            GUI.Label(new Rect(Width(left), Height(top + 50), Width(600), Height(60)), "Not implemented yet, please wait for a future update.");
        }
    }
}
