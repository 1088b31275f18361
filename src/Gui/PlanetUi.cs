namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The home planet page: its tabs.
    /// </summary>
    public class PlanetUi : GuiBase
    {
        public static int ToolbarIntPlanet;
        public static string[] ToolbarStringsPlanet = { "UBV4" };

        /// <summary>
        /// Draws the open tab; each tab draws the toolbar itself.
        /// </summary>
        public static void Show()
        {
            switch (ToolbarIntPlanet)
            {
                case 0:
                    Ubv4Ui.Instance.Show();
                    break;
            }
        }
    }
}
