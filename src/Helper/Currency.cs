/*
 * Three members valued by position: Unknwon 0, USD 1, EUR 2, so Unknwon is the default value.
 */
namespace Assets.Scripts.Helper
{
    public enum Currency
    {
        Unknwon,
        USD,
        EUR
    }
}
