namespace Assets.Scripts.Data
{
    /// <summary>
    /// Crystals of one grade in a module of the crystal factory.
    /// </summary>
    public class Crystal
    {
        public int Level = 1;
        public CDouble Count = 0;
    }
}
