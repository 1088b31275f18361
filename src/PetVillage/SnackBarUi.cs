/*
 * Draws the snack bar screen: Show prints a title and a "not implemented yet" notice at the given
 * offsets, and Init does nothing, so the screen keeps no state.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PetVillage
{
    public class SnackBarUi : GuiBase
    {
        public static SnackBarUi Instance = new SnackBarUi();

        public void Init(GameState state)
        {

        }

        public void Show(GUIStyle labelStyle, int left, int top)
        {
            GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)), "Snack Bar");
            GUI.Label(new Rect(Width(left), Height(top + 50), Width(600), Height(60)), "Not implemented yet, please wait for a future update.");
        }
    }
}
