/*
 * Names four slot types on one line, with Other at zero.
 */
namespace Assets.Scripts.Data
{
    public enum SlotType
    {
        Other, Shoe, Clothing, HairColor
    }
}
