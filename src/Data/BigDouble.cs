namespace Assets.Scripts.Data
{
    /// <summary>
    /// The number a number input hands to its callback.
    /// </summary>
    public class BigDouble : CDouble
    {
        public BigDouble(double value) : base(value)
        {
        }
    }
}
