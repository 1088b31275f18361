/*
 * Describes baits and rods as items whose name, description, price, tier and catch speed
 * multiplier are all derived from their Type. Both constructors end up in Init: the type
 * constructor calls it directly, and the string constructor reaches it through Deserialize after
 * Type and Count are restored. Init computes Tier from the enum's numeric value and fills the
 * other fields from a switch on Type, so only Type and Count need to be saved.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using System.Text;

namespace Assets.Scripts.Data
{
    [System.Serializable]
    public class FishingTool : Item, Serializer
    {
        public CDouble Tier = 0;
        public CDouble CatchingSpeedMulti = 1;
        /// <summary>
        /// Any type whose switch case sets no price keeps this default; below, that is Bait1 and
        /// Rod1.
        /// </summary>
        public CDouble Cost = 999999999999999L;

        public FishingTool(Items type)
        {
            this.Type = type;
            Init();
        }

        public FishingTool(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Saves only Type under a and Count under b with the FishingTool tag; Init rebuilds
        /// everything else after loading.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            Conv.AppendValue(sb, "a", (int)Type);
            Conv.AppendValue(sb, "b", Count.Serialize());

            return Conv.ToBase64(sb.ToString(), "FishingTool");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("FishingTool.Deserialize with empty value!");
            }

            string[] parts = Conv.StringPartsFromBase64(base64String, "FishingTool");

            // Type is read before Init, because every derived field depends on it.
            Type = (Items)Conv.getIntFromParts(parts, "a", 0);
            Count = Conv.getCDoubleFromParts(parts, "b");

            Init();
        }

        public void Init()
        {
            // Reset first so that a type whose case sets no multiplier ends up with 1, even if
            // Init already ran on this object.
            CatchingSpeedMulti = 1;

            // A type whose enum name contains bait, in any letter case, gets its numeric value
            // minus 520 as its tier; any other type gets its value minus 500. For example, a bait
            // type numbered 523 gets tier 3, and a rod numbered 504 gets tier 4.
            if (Type.ToString().ToLower().Contains("bait"))
            {
                Tier = (int)Type - 520;
            } else
            {
                Tier = (int)Type - 500;
            }
            switch (Type)
            {
                case Items.Bait1:
                    Name = "Feather Ball";
                    Description = "A ball with a feather. Some fish might even go for it. Unlike other baits, this won't be used up after catching a fish.\n" +
                        "Works for fish with a base catch time of 30 seconds or less.";

                    break;
                case Items.Bait2:
                    Name = "Simple Worm";
                    Description = "A simple worm. Some fish like to go for it, others not.\n" +
                        "Works for fish with a base catch time of 60 seconds or less.";
                    Cost = 5;
                    break;
                case Items.Bait3:
                    Name = "Big Worm";
                    Description = "A bigger worm, most fish will go for it. It works for most fish in all but the two last ponds.\n" +
                        "Works for fish with a base catch time of 90 seconds or less.";
                    Cost = 15;
                    break;
                case Items.Bait4:
                    Name = "Caterpillar";
                    Description = "A cute caterpillar. Many fish will really like it and it also increases the fishing speed by 25%.\n" +
                        "Works for fish with a base catch time of 120 seconds or less.";
                    Cost = 30;
                    CatchingSpeedMulti = 1.25;
                    break;
                case Items.Bait5:
                    Name = "Super Worm";
                    Description = "A majestic worm which can attract any fish. The best and most expensive bait.\n" +
                        "Can be used anywhere and increases the fishing speed by 50%";
                    Cost = 50;
                    CatchingSpeedMulti = 1.5;
                    break;
                case Items.Rod1:
                    Name = "Stick Rod";
                    Description = "A simple stick with a string attatched. It also can be used to catch fish, but fish will struggle a lot with it until you catch them.";

                    break;
                case Items.Rod2:
                    Name = "Wooden Rod";
                    Description = "Similar, but more durable than the Stick Rod. It increases the fishing speed by 25%.";
                    CatchingSpeedMulti = 1.25;
                    Cost = 25 * 1000;
                    break;
                case Items.Rod3:
                    Name = "Bamboo Rod";
                    Description = "Bamboo is a bit tougher than usual wood, so it is more durable and fish have an even harder time to struggle than with the wooden rod. It increases the fishing speed by 50%.";
                    CatchingSpeedMulti = 1.5;
                    Cost = 100 * 1000;
                    break;
                case Items.Rod4:
                    Name = "Voodoo Rod";
                    Description = "Someone applied voodoo magic to that rod which makes it more durable than a usual rod. It increases the fishing speed by 75%.";
                    CatchingSpeedMulti = 1.75;
                    Cost = 500 * 1000;
                    break;
                case Items.Rod5:
                    Name = "Titanium Rod";
                    Description = "This rod is basically unbreakable and can catch any fish without trouble. It increases the fishing speed by 100%.";
                    CatchingSpeedMulti = 2;
                    Cost = 3 * 1000 * 1000;
                    break;
                // A type not listed here is left unchanged apart from the tier and the multiplier
                // reset above.
                default:
                    break;
            }
        }
    }
}
