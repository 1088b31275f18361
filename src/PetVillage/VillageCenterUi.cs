/*
 * Draws the village center screen, which currently shows only a title and a not-implemented
 * notice; Init does nothing.
 */
using Assets.Scripts.Gui;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PetVillage
{    
    public class VillageCenterUi : GuiBase
    {
        public static VillageCenterUi Instance = new VillageCenterUi();

        public void Init(Data.GameState state)
        {
        }

        /// <summary>
        /// Positions are scaled through Width and Height, with the notice placed 50 units below the
        /// title.
        /// </summary>
        public void Show(GUIStyle labelStyle, int left, int top)
        {
            GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)), "Village Center");

            GUI.Label(new Rect(Width(left), Height(top + 50), Width(600), Height(60)), "Not implemented yet, please wait for a future update.");
        }
    }
}
