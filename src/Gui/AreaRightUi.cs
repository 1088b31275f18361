using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// A page drawn in the area right of the menu, in a scroll view. With SyncScrollbars the
    /// pages share one scroll position, else each keeps its own.
    /// </summary>
    public class AreaRightUi : GuiBase
    {
        protected bool SyncScrollbars = true;
        private static Vector2 sharedScrollPosition;
        private Vector2 scrollPosition;

        public void Show(bool scrollable)
        {
            GUIStyle labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.fontSize = FontSize(14);
            if (!scrollable)
            {
                ShowLabels(45, labelStyle);
                return;
            }

            Vector2 scroll = TouchScrollView(new Rect(0, Height(40), Width(960), Height(530)), SyncScrollbars ? sharedScrollPosition : scrollPosition,
                new Rect(0, 0, Width(930), Height(1500)));
            ShowLabels(5, labelStyle);
            GUI.EndScrollView();
            if (SyncScrollbars)
            {
                sharedScrollPosition = scroll;
            }
            else
            {
                scrollPosition = scroll;
            }
        }

        protected virtual void ShowLabels(int marginTop, GUIStyle labelStyle)
        {
        }
    }
}
