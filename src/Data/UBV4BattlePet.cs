namespace Assets.Scripts.Data
{
    /// <summary>
    /// The summed stats of one group of UBV4 pets for a fight.
    /// </summary>
    public class UBV4BattlePet
    {
        public CDouble ClassLevel = 0;
        public CDouble HP = 0;
        public CDouble Attack = 0;
        public CDouble Def = 0;
        public CDouble Speed = 0;
    }
}
