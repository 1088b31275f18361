using Assets.Scripts.Gui;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonCraftingUi : GuiBase
    {
        /// <summary>
        /// The popup over every page for a newly received or finished equip (FinishedEquip) and the
        /// crafter's exp; "Ok" closes it.
        /// </summary>
        public static void ShowFinishedEquip()
        {
            GUI.Box(new Rect(Width(180), Height(120), Width(600), Height(330)), "You received:");
            GUI.Label(new Rect(Width(200), Height(150), Width(60), Height(60)), new GUIContent(FinishedEquip.Image));
            GUI.Label(new Rect(Width(280), Height(150), Width(480), Height(170)), new GUIContent(FinishedEquip.StatsDesc() + FinishedEquip.Description));
            GUI.Label(new Rect(Width(200), Height(330), Width(560), Height(60)), new GUIContent(Instance.CraftingExpText));
            if (GUI.Button(new Rect(Width(405), Height(400), Width(150), Height(35)), "Ok"))
            {
                FinishedEquip = null;
                Instance.CraftingExpText = "";
            }
        }
    }
}
