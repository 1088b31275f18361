namespace Assets.Scripts.Data
{
    /// <summary>
    /// The things of the beach gathering game. Saved as numbers, so the order stays.
    /// </summary>
    public enum ElementType
    {
        White,
        GreenSeaweed,
        BlueSeaweed,
        BrownShell,
        BlueShell,
        GreenStarfish,
        PurpleStarfish,
        FreeExp,
        Growth,
        PetStones,
        Blue,
        Red,
        Green,
        Yellow,
        Colorful,
        EventCurrency
    }
}
