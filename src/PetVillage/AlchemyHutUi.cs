using Assets.Scripts.Gui;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// Placeholder screen for the alchemy hut building, shaped like ForgeUi; it only draws a title and a
    /// notice and keeps no state.
    /// </summary>
    public class AlchemyHutUi : GuiBase
    {
        public static AlchemyHutUi Instance = new AlchemyHutUi();

        public void Init(GameState state)
        {
        }

        public void Show(GUIStyle labelStyle, int left, int top)
        {
            GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)), "Alchemy Hut");
            GUI.Label(new Rect(Width(left), Height(top + 50), Width(600), Height(60)), "Not implemented yet, please wait for a future update.");
        }
    }
}
