/*
 * Three enum members with implicit values: Speed 0, Power 1, HPCount 2.
 */
namespace Assets.Scripts.Data
{
    public enum StatTyle
    {
        Speed,
        Power,
        HPCount
    }
}
