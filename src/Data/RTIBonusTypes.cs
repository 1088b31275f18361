/*
 * Lists ten bonus types after None, which takes the default zero value.
 */
namespace Assets.Scripts.Data
{
    public enum RTIBonusTypes
    {
        None,
        Physical,
        Mystic,
        Battle,
        Creating,
        TBS,
        GodCrystal,
        SpaceDim,
        Divinity,
        BuildingSpeed,
        CreatingSpeed
    }
}
