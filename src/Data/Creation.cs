namespace Assets.Scripts.Data
{
    /// <summary>
    /// A creation: how many exist and were created in all, and the god that must be defeated
    /// before it can be created.
    /// </summary>
    public class Creation
    {
        public enum CreationType
        {
            god
        }

        public CreationType TypeEnum;
        public God GodToDefeat = new God();
        public CDouble Count = 0;
        public CDouble TotalCreated = 0;
    }
}
