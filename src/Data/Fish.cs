/*
 * Defines each catchable fish as an item. Its fixed stats come from a shared static catalog, and
 * the player's progress with it is saved as a compact string. Init fills the catalog on first use
 * through InitFish, copies Rarity, BaseCatchTime, Exp and FishPower from the catalog entry with
 * the same Type, and sets the display name from TotalCaught. Serialize stores only Type, Count and
 * TotalCaught; Deserialize reads them back and calls Init, so every other stat is rebuilt from the
 * catalog instead of being saved. TotalExp can scale a fish's Exp by the dojo multiplier held in
 * the game state.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [System.Serializable]
    public class Fish : Item, Serializer
    {
        /// <summary>
        /// Catalog holding one template per fish type, shared by every Fish and searched by Type in
        /// Init; it stays empty until the first Init call runs InitFish.
        /// </summary>
        public static List<Fish> AllFish = new List<Fish>();

        /// <summary>
        /// How many of this fish have been caught; it is saved under key c, and while it is 0 Init
        /// sets the name to ???.
        /// </summary>
        public CDouble TotalCaught = 0;
        /// <summary>
        /// These defaults only last until Init overwrites FishPower, Rarity, BaseCatchTime and Exp
        /// from the matching catalog entry.
        /// </summary>
        public CDouble FishPower = 0;
        public CDouble Rarity = 0;
        public CDouble BaseCatchTime = 5000;
        public CDouble Exp = 1D;
        public CDouble RngValue = 0;
        public CDouble CatchTime = 5000;
        public CDouble CatchTimeTotal = 50000;

        /// <summary>
        /// Sets only Type and does not call Init, so the stats keep their field defaults. InitFish
        /// relies on this: it builds catalog entries with this constructor plus object
        /// initializers, which avoids re-entering Init while the catalog is still being filled.
        /// </summary>
        public Fish(Items type)
        {
            this.Type = type;
        }

        public Fish(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Writes three keyed values (a for the numeric Type, b for Count, c for TotalCaught) and
        /// wraps them with Conv.ToBase64 under the Fish tag; Deserialize must read the same keys
        /// and tag.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            Conv.AppendValue(sb, "a", (int)Type);
            Conv.AppendValue(sb, "b", Count.Serialize());
            Conv.AppendValue(sb, "c", TotalCaught.Serialize());

            return Conv.ToBase64(sb.ToString(), "Fish");
        }

        public void Deserialize(string base64String)
        {
            // An empty input is only logged, and parsing then goes ahead with it.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Fish.Deserialize with empty value!");
            }

            string[] parts = Conv.StringPartsFromBase64(base64String, "Fish");

            // Type must be set before Init runs, because Init finds the catalog entry by Type.
            Type = (Items)Conv.getIntFromParts(parts, "a", 0);
            Count = Conv.getCDoubleFromParts(parts, "b");
            TotalCaught = Conv.getCDoubleFromParts(parts, "c");

            // Restores the stats that are not saved, and the name, from the catalog.
            Init();
        }

        /// <summary>
        /// Returns plain Exp unless a state is passed and addDojoExp is true; in that case Exp is
        /// multiplied by the dojo's OtherExpGainMulti, so a Crab with Exp 2.2 and a multiplier of
        /// 1.5 gives 3.3.
        /// </summary>
        public CDouble TotalExp(GameState state, bool addDojoExp = false)
        {
            if (state == null || !addDojoExp) return Exp;

            return Exp * state.Village.Dojo.OtherExpGainMulti;
        }

        public void Init()
        {
            // InitFish runs only while the catalog is empty, so the list is built once and later
            // calls reuse it.
            if (AllFish.Count == 0)
            {
                InitFish();
            }

            if (TotalCaught == 0)
            {
                Name = "???";
            } else
            {
                Name = Conv.SpaceBeforeUppercase(Type.ToString(), false);
            }

            // First throws InvalidOperationException when no catalog entry has this Type, so every
            // fish type used elsewhere needs a line in InitFish.
            Fish dbFish = AllFish.First(x => x.Type == Type);
            Rarity = dbFish.Rarity;
            BaseCatchTime = dbFish.BaseCatchTime;
            Exp = dbFish.Exp;
            FishPower = dbFish.FishPower;
        }

        /// <summary>
        /// Replaces the static catalog with a new list of one entry per fish type, in the same
        /// order as the pond groups in Pond.Init. Rarity runs from 1 up to 20 for the Kraken, and
        /// BaseCatchTime from 3000 for Boots up to 240000.
        /// </summary>
        public void InitFish()
        {
            AllFish = new List<Fish>();
            AllFish.Add(new Fish(Items.Boots) { Rarity = 1, BaseCatchTime = 3000, Exp = 0.5, FishPower = 0 });
            AllFish.Add(new Fish(Items.Shrimp) { Rarity = 3, BaseCatchTime = 6000, Exp = 1.3, FishPower = 1 });
            AllFish.Add(new Fish(Items.Clam) { Rarity = 3, BaseCatchTime = 6500, Exp = 1.4, FishPower = 1 });
            AllFish.Add(new Fish(Items.Snout) { Rarity = 4, BaseCatchTime = 8000, Exp = 1.7, FishPower = 1 });
            AllFish.Add(new Fish(Items.Crab) { Rarity = 4, BaseCatchTime = 10000, Exp = 2.2, FishPower = 2 });
            AllFish.Add(new Fish(Items.LazyRinny) { Rarity = 2, BaseCatchTime = 6000, Exp = 1.5, FishPower = 1 });
            AllFish.Add(new Fish(Items.Squeeny) { Rarity = 2, BaseCatchTime = 8000, Exp = 1.9, FishPower = 1 });
            AllFish.Add(new Fish(Items.Seastar) { Rarity = 3, BaseCatchTime = 12000, Exp = 3.5, FishPower = 2 });
            AllFish.Add(new Fish(Items.GreenJelly) { Rarity = 4, BaseCatchTime = 15000, Exp = 5, FishPower = 2 });
            AllFish.Add(new Fish(Items.Perch) { Rarity = 2, BaseCatchTime = 15000, Exp = 8, FishPower = 3 });
            AllFish.Add(new Fish(Items.Mackerel) { Rarity = 2, BaseCatchTime = 22000, Exp = 12, FishPower = 7 });
            AllFish.Add(new Fish(Items.Trout) { Rarity = 3, BaseCatchTime = 32000, Exp = 20, FishPower = 8 });
            AllFish.Add(new Fish(Items.RedCarp) { Rarity = 5, BaseCatchTime = 40000, Exp = 25, FishPower = 12 });
            AllFish.Add(new Fish(Items.Fishbone) { Rarity = 1, BaseCatchTime = 25000, Exp = 1, FishPower = 8 });
            AllFish.Add(new Fish(Items.Bottlefish) { Rarity = 2, BaseCatchTime = 35000, Exp = 2, FishPower = 10 });
            AllFish.Add(new Fish(Items.Eyefish) { Rarity = 3, BaseCatchTime = 40000, Exp = 3, FishPower = 14 });
            AllFish.Add(new Fish(Items.PondEye) { Rarity = 4, BaseCatchTime = 55000, Exp = 4, FishPower = 18 });
            AllFish.Add(new Fish(Items.Gremifi) { Rarity = 5, BaseCatchTime = 60000, Exp = 5, FishPower = 21 });
            AllFish.Add(new Fish(Items.Crappy) { Rarity = 1, BaseCatchTime = 30000, Exp = 20, FishPower = 10 });
            AllFish.Add(new Fish(Items.Bigmofi) { Rarity = 2, BaseCatchTime = 40000, Exp = 30, FishPower = 15 });
            AllFish.Add(new Fish(Items.Sadfish) { Rarity = 2, BaseCatchTime = 51000, Exp = 40, FishPower = 20 });
            AllFish.Add(new Fish(Items.SadShark) { Rarity = 2, BaseCatchTime = 62000, Exp = 50, FishPower = 25 });
            AllFish.Add(new Fish(Items.EyeOfJelly) { Rarity = 3, BaseCatchTime = 75000, Exp = 75, FishPower = 30 });
            AllFish.Add(new Fish(Items.Poisonperch) { Rarity = 1, BaseCatchTime = 44000, Exp = 30, FishPower = 15 });
            AllFish.Add(new Fish(Items.Squid) { Rarity = 2, BaseCatchTime = 64000, Exp = 45, FishPower = 28 });
            AllFish.Add(new Fish(Items.MidlifeFish) { Rarity = 4, BaseCatchTime = 73000, Exp = 50, FishPower = 33 });
            AllFish.Add(new Fish(Items.Moonfish) { Rarity = 5, BaseCatchTime = 88000, Exp = 70, FishPower = 40 });
            AllFish.Add(new Fish(Items.PoisonGill) { Rarity = 1, BaseCatchTime = 50000, Exp = 55, FishPower = 24 });
            AllFish.Add(new Fish(Items.GreenCarp) { Rarity = 3, BaseCatchTime = 70000, Exp = 75, FishPower = 35 });
            AllFish.Add(new Fish(Items.KinkyFish) { Rarity = 4, BaseCatchTime = 80000, Exp = 90, FishPower = 50 });
            AllFish.Add(new Fish(Items.QueenSatchy) { Rarity = 6, BaseCatchTime = 95000, Exp = 150, FishPower = 60 });
            AllFish.Add(new Fish(Items.RedBetta) { Rarity = 2, BaseCatchTime = 60000, Exp = 60, FishPower = 32 });
            AllFish.Add(new Fish(Items.SpeedySpearFish) { Rarity = 3, BaseCatchTime = 72000, Exp = 75, FishPower = 38 });
            AllFish.Add(new Fish(Items.MightyCarp) { Rarity = 4, BaseCatchTime = 100000, Exp = 115, FishPower = 52 });
            AllFish.Add(new Fish(Items.Fugu) { Rarity = 6, BaseCatchTime = 120000, Exp = 140, FishPower = 63 });
            AllFish.Add(new Fish(Items.Goldfish) { Rarity = 1, BaseCatchTime = 80000, Exp = 90, FishPower = 45 });
            AllFish.Add(new Fish(Items.GoldenRinny) { Rarity = 3, BaseCatchTime = 110000, Exp = 140, FishPower = 65 });
            AllFish.Add(new Fish(Items.Smilefish) { Rarity = 4, BaseCatchTime = 140000, Exp = 190, FishPower = 75 });
            AllFish.Add(new Fish(Items.Bluecarp) { Rarity = 6, BaseCatchTime = 199999, Exp = 330, FishPower = 120 });
            AllFish.Add(new Fish(Items.Spiketuna) { Rarity = 1, BaseCatchTime = 120000, Exp = 160, FishPower = 60 });
            AllFish.Add(new Fish(Items.RainbowFish) { Rarity = 4, BaseCatchTime = 150000, Exp = 220, FishPower = 75 });
            AllFish.Add(new Fish(Items.Anglerfish) { Rarity = 5, BaseCatchTime = 180000, Exp = 280, FishPower = 90 });
            AllFish.Add(new Fish(Items.Kraken) { Rarity = 20, BaseCatchTime = 240000, Exp = 600, FishPower = 150 });

        }
    }
}
