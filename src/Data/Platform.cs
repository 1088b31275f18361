/*
 * Names six platforms; Kongregate is zero since values are implicit.
 */
namespace Assets.Scripts.Data
{
    public enum Platform
    {
        Kongregate,
        Steam,
        Android,
        Kartridge,
        R2Web,
        R2Android
    }
}
