namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The home planet page: its tabs.
    /// </summary>
    public class PlanetUi : GuiBase
    {
        public static int ToolbarIntPlanet;
        public static string[] ToolbarStringsPlanet = { "UBV4" };
    }
}
