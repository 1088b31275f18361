/*
 * Keeps a training's level and its progress, and turns both into one base64 string and back;
 * Serialize and Deserialize must stay paired.
 */
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A training: its level and the progress towards the next one (ms).
    /// </summary>
    public class Training : Serializer
    {
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;

        public Training()
        {
        }

        public Training(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            // The keys "a" and "b" are the ones Deserialize reads, so renaming them stops saved
            // strings from loading.
            sb.AppendValue("a", Level.Serialize());
            sb.AppendValue("b", CurrentDuration.Serialize());
            return sb.ToString().ToBase64("Training");
        }

        public void Deserialize(string base64String)
        {
            // The "Training" tag matches the one Serialize passes to ToBase64.
            var parts = base64String.StringPartsFromBase64("Training");
            Level = parts.getCDoubleFromParts("a");
            CurrentDuration = parts.getCDoubleFromParts("b");
        }
    }
}
