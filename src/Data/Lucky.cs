namespace Assets.Scripts.Data
{
    /// <summary>
    /// The last lucky draw.
    /// </summary>
    public class Lucky
    {
        public string LastDrawText = "";
    }
}
