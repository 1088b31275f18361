/*
 * Kinds of general equipment; Special is the only value.
 */
namespace Assets.Scripts.Data
{
    public enum EquipCategory
    {
        Special
    }
}
