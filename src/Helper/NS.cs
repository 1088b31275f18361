namespace Assets.Scripts.Helper
{
    /// <summary>
    /// Numbered entries that Extensions.Nr prints with three digits.
    /// </summary>
    public enum NS
    {
    }
}
