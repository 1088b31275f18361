namespace Assets.Scripts.Gui
{
    /// <summary>
    /// Rich text colours of the elements.
    /// </summary>
    public static class Colors
    {
        public const string FireString = "#ff5a1f";
        public const string WaterString = "#3d8bff";
        public const string WindString = "#4fd16b";
        public const string EarthString = "#b07a3c";
        public const string NeutralString = "#c8c8c8";
    }
}
