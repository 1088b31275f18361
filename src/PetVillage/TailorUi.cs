/*
 * Draws a tailor panel in the pet village GUI. A single shared instance is reached through
 * Instance, and Show places two text labels at positions scaled by the GuiBase Width and Height
 * helpers.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.PetVillage
{
    public class TailorUi : GuiBase
    {
        public static TailorUi Instance= new TailorUi();
        public void Init(GameState state)
        {

        }
        public void Show(UnityEngine.GUIStyle labelStyle, int left, int top)
        {
            // Both labels are 600 by 60 units. The second sits 50 units below the first, measured
            // before scaling.
            var rect = new Rect(Width(left), Height(top), Width(600), Height(60));
            GUI.Label(rect, "Tailor");
            rect = new Rect(Width(left), Height(top + 50), Width(600), Height(60));
            GUI.Label(rect, "Not implemented yet, please wait for a future update.");

        }
    }
}
