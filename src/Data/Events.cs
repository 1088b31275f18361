/*
 * Runs an event mini-game of resource generators. Each GameElement adds elapsed milliseconds
 * toward a cycle, and each finished cycle adds GeneratorLevel items per cycle to its Count, capped
 * by type; some types also feed pet stones, the free exp pool, event items or pet growth in
 * GameState. EventGame owns the element list, limits each tick to one day and passes it to every
 * element. It also answers the count queries and deductions that the upgrade methods use. Both
 * classes save to keyed base64 strings, and loading ends with Init, which rebuilds the data that
 * depends on the type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Data
{
    public class GameElement : Serializer
    {
        /// <summary>
        /// Drives the image, name, description, base duration, caps, upgrade costs and side
        /// effects; it is saved as an int.
        /// </summary>
        public ElementType Type;
        public Texture2D Image;
        /// <summary>
        /// Amount produced so far, and also the pool that upgrades of other generators spend from.
        /// </summary>
        public CDouble Count = 0;
        public CDouble GeneratorLevel = 0;
        /// <summary>
        /// Number of speed upgrades; each one multiplies the cycle length by 0.8 in TotalDuration.
        /// </summary>
        public CDouble GeneratorSpeed = 0;
        /// <summary>
        /// Milliseconds gathered toward the current cycle; the part left after whole cycles carries
        /// over to the next tick.
        /// </summary>
        public CDouble CurrentDuration = 0;
        /// <summary>
        /// Not saved: Init overwrites this starting value from Type, so a loaded element gets its
        /// duration from its type.
        /// </summary>
        public CDouble TotalDurationBase = 3600*1000;

        public string Name = "";
        public string Description = "";

        public GameElement()
        {

        }

        public GameElement(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Saves only keys a to e; Image, Name, Description and TotalDurationBase come back through
        /// Init after loading. Deserialize reads with the same "Statue" tag.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", Count.Serialize());
            sb.AppendValue("b", (int)Type);
            sb.AppendValue("c", GeneratorLevel.Serialize());
            sb.AppendValue("d", GeneratorSpeed.Serialize());
            sb.AppendValue("e", CurrentDuration.Serialize());

            return sb.ToString().ToBase64("Statue");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Statue.Deserialize with empty value!");
            }
            string[] parts = base64String.StringPartsFromBase64("Statue");

            Count = parts.getCDoubleFromParts("a");
            Type = (ElementType)parts.getIntFromParts("b", 0);
            GeneratorLevel = parts.getCDoubleFromParts("c");
            GeneratorSpeed = parts.getCDoubleFromParts("d");
            CurrentDuration = parts.getCDoubleFromParts("e");
            // Must run after Type is assigned, because Init derives the duration, name and image
            // from it.
            Init();
        }

        /// <summary>
        /// Base times 0.8 to the power of the speed level. With base 1,800,000 ms and speed 5:
        /// 0.8^5 = 0.32768, so a cycle lasts 589,824 ms.
        /// </summary>
        public CDouble TotalDuration
        {
            get
            {
                return TotalDurationBase*global::System.Math.Pow(.8d, GeneratorSpeed.Double);
            }
        }

        /// <summary>
        /// Items per hour = (3,600,000 / TotalDuration) × level × multi. The Growth and FreeExp
        /// multipliers match the conversions in UpdateDuration. Example: TotalDuration 589,824,
        /// level 5, multi 1 gives about 6.1 cycles per hour × 5 ≈ 30.5.
        /// </summary>
        public CDouble EPH
        {
            get
            {
                if (App.State == null)
                    return 0;

                CDouble multi = 1;
                if (Type == ElementType.Growth)
                {
                    multi = App.State.Statistic.UnlockedPets/100.0;
                }
                if (Type == ElementType.FreeExp)
                {
                    multi = (500 + App.State.Statistic.TotalPetDungeonLevels) / 5;
                }
                return ((1000L*3600)/TotalDuration)*GeneratorLevel*multi;
            }
        }

        /// <summary>
        /// Estimates the Count at the end of the event. It projects the remaining event time over
        /// the cycle length, adds the current Count, then clamps the total to the same caps that
        /// UpdateDuration uses.
        /// </summary>
        public CDouble EPE
        {
            get
            {
                if (App.State == null)
                    return 0;

                CDouble multi = 1; 
                if (Type == ElementType.Growth)
                {
                    multi = App.State.Statistic.UnlockedPets/100.0;
                }
                if (Type == ElementType.FreeExp)
                {
                    multi = (500 + App.State.Statistic.TotalPetDungeonLevels) / 5;
                }

                // The factor 1000 puts TimeLeftForEvent on the millisecond scale of TotalDuration;
                // UpdateDuration scales it by 1000 in the same way.
                var epe = ((((CDouble)UpdateStats.TimeLeftForEvent / TotalDuration) * GeneratorLevel * 1000) * multi) + Count;

                // With no event time left nothing more can be produced, so the estimate is just
                // the current Count.
                if (UpdateStats.TimeLeftForEvent < 0)
                {
                    epe = Count;
                }

                // These caps match maxAmount in UpdateDuration. Here only EventCurrency gets the
                // 10,000 cap, not Colorful.
                if (Type == ElementType.Growth && epe > App.State.Statistic.UnlockedPets * 3000)
                {
                    return App.State.Statistic.UnlockedPets * 3000;
                }
                if (Type == ElementType.FreeExp && epe > 1000000000)
                {
                    return 1000000000;
                }
                if(Type == ElementType.PetStones && epe > 500000)
                {
                    return 500000;
                }
                if(Type == ElementType.EventCurrency && epe > 10000)
                {
                    return 10000;
                }
                return epe;
            }
        }

        /// <summary>
        /// Shows the remaining milliseconds of the cycle, the full cycle and the percent complete.
        /// Example: TotalDuration 1000 and CurrentDuration 250 show the time for 750 ms, the time
        /// for 1000 ms, and 25%.
        /// </summary>
        public string ProgressText
        {
            get
            {
                return "Time left: "+(TotalDuration - CurrentDuration).MsToGuiText(true)+" / "+
                    TotalDuration.MsToGuiText(true) + " = " +((CurrentDuration / TotalDuration)*100).ToGuiText(false,2) + "%";
            }
        }

        /// <summary>
        /// The raw yield per cycle, before the Growth or FreeExp conversion that UpdateDuration
        /// applies.
        /// </summary>
        public CDouble CountPerDuration
        {
            get { return GeneratorLevel; }
        }

        /// <summary>
        /// Resets the fields that depend on Type. The image path is a fixed prefix plus the enum
        /// name. The default base is 3000 ms, which the switch overrides: 1000 for White and
        /// seaweed, 1,800,000 for FreeExp and Growth, 1,200,000 for PetStones and 10,000,000 for
        /// Colorful and EventCurrency. Plain colors keep the default.
        /// </summary>
        public void Init()
        {
            Image = (Texture2D)Resources.Load("Gui/events/Summer24" + Type.ToString(), typeof(Texture2D));
            Name = Type.ToString().SpaceBeforeUppercase(false);
            Description = "A nice egg. It has not much use, but it has a nice, "+Name.ToLower()+" color.";
            TotalDurationBase = 3000;
            switch (Type)
            {
                case ElementType.White:
                    TotalDurationBase = 1000;
                    Description = "A basic white egg from ???. Some people said from bunnies, but you don't believe them.\nThey are tasty but you can just use them to upgrade other eggenerators.";
                    break;
                case ElementType.GreenSeaweed:
                case ElementType.BlueSeaweed:
                    TotalDurationBase = 1000;
                    Description = "A nicely colored seaweed. It has many uses. Like feeding shells or starfish.";
                    break;
                case ElementType.BrownShell:
                    Description = "A brown-ish colored shell. If you are lucky you can find a yellow pearl in it.";
                    break;
                case ElementType.BlueShell:
                    Description = "A blue-ish colored shell. If you are lucky you can find a blue pearl in it.";
                    break;
                case ElementType.GreenStarfish:
                    Description = "I green starfish! Not too useful itself, but the green corals might like it.";
                    break;
                case ElementType.PurpleStarfish:
                    Description = "I purple starfish! Not too useful itself, but the blue corals might like it.";
                    break;
                case ElementType.FreeExp:
                    TotalDurationBase = 1000 * 1800;
                    Description = "Gives free dungeon exp. The amount you get is Level * (500 + Pet Dungeon Levels top 50) / 5.";
                    break;
                case ElementType.Growth:
                    TotalDurationBase = 1000*1800;
                    Description = "Will increase the base growth of your lowest growth pet by level * pets you own / 100 per cycle.";
                    break;
                case ElementType.PetStones:
                    TotalDurationBase = 1000*1200;
                    Description = "Nice yellowish pearls. Will give you 1 pet stone per level per cycle.";
                    break;
                case ElementType.Blue:
                case ElementType.Red:
                case ElementType.Green:
                case ElementType.Yellow:
                    break;
                case ElementType.Colorful:
                case ElementType.EventCurrency:
                    TotalDurationBase = 1000 * 10000;
                    Description = "You can trade them in the event page for various things. You can earn at most 10,000 total until the event ends.";
                    break;
            }
        }

        public void UpdateDuration(CDouble ms, GameState state)
        {
            // Generators below level 1 and any event other than Summer produce nothing and gather
            // no time.
            if (GeneratorLevel < 1 || UpdateStats.CurrentEvent != Events.Summer)
                return;

            // Maximum amount of time that can be produced before the event ends
            var timeLeftMs = 1382400000L - UpdateStats.TimeLeftForEvent*1000;
            // The tick is clamped only while timeLeftMs is positive; if it is zero or negative,
            // the full ms is added.
            if (ms > timeLeftMs && timeLeftMs > 0)
            {
                ms = timeLeftMs;
            }
            CurrentDuration += ms;
            if (CurrentDuration >= TotalDuration)
            {
                // The cap defaults to a very large value. PetStones are capped at 500,000,
                // Colorful and EventCurrency at 10,000, Growth at 3000 × unlocked pets, and
                // FreeExp at 1e9.
                CDouble maxAmount = new CDouble("99999999999999999999999999");
                if (Type == ElementType.PetStones)
                    maxAmount = 500000;
                else if (Type == ElementType.Colorful || Type == ElementType.EventCurrency)
                    maxAmount = 10000;
                
                if (Type == ElementType.Growth)
                    maxAmount = 3000 * state.Statistic.UnlockedPets;
                if (Type == ElementType.FreeExp)
                    maxAmount = 1000000000;


                // Once at the cap, the method returns before cycles are subtracted, so the added
                // milliseconds stay in CurrentDuration.
                if (Count >= maxAmount)
                    return;

                // Only whole cycles count, and a fractional level is floored. Example:
                // TotalDuration 1000, CurrentDuration 2500, level 5 gives 2 cycles and newCount
                // 10; CurrentDuration then drops to 500.
                CDouble cycles = (CurrentDuration/TotalDuration).Floored;
                CDouble newCount = cycles*GeneratorLevel.Floored;

                // Trims the yield so that Count lands exactly on the cap. Example: Count 9,995,
                // cap 10,000, newCount 10 gives newCount 5.
                if (newCount + Count > maxAmount)
                    newCount = maxAmount - Count;

                // Pet stones reach GameState before any conversion; the same newCount is also
                // added to Count below.
                if (Type == ElementType.PetStones)
                {
                    state.Ext.PetStones += newCount;
                }

                // For FreeExp and Growth, newCount is converted before it is added to Count, so
                // Count holds converted units even though the cap was checked against the value
                // before conversion. Example: newCount 10 with 1000 dungeon levels gives 10 × 1500
                // / 5 = 3000.
                if (Type == ElementType.FreeExp)
                {
                    newCount = newCount*(state.Statistic.TotalPetDungeonLevels + 500)/5;
                    state.Ext.FreeExpPool += newCount;
                }
                else if (Type == ElementType.Colorful || Type == ElementType.EventCurrency)
                {
                    state.Statistic.EvenItems += newCount;
                }
                else if(Type == ElementType.Growth)
                {
                    // Example: newCount 10 with 200 unlocked pets gives 10 × 200 / 100 = 20 base
                    // growth for the pet with the lowest growth.
                    newCount = newCount*state.Statistic.UnlockedPets/100.0d;
                    state.GetPetWithLowestGrowth().AddBaseGrowth(newCount,true,true);
                }

                // Removes only the time used by whole cycles, which keeps the leftover for the
                // next tick.
                CurrentDuration = CurrentDuration - cycles*TotalDuration;

                Count += newCount;
            }
        }

        /// <summary>
        /// Builds cost entries that carry only Type and Count; Init is not called on them. The base
        /// cost is 100 + (level + 1)³ × 300 and is doubled for speed. Example at level 5: 6³ = 216,
        /// × 300 = 64,800, + 100 = 64,900, or 129,800 for speed. Each type then scales this base
        /// and picks which resources to charge. Types without a case return an empty list.
        /// </summary>
        public List<GameElement> GetUpgradeCost(CDouble level,bool isSpeed = false)
        {
            var cost = new List<GameElement>();

            CDouble cheapCost = (100 + (global::System.Math.Pow((level + 1).Double, 3)*300.0));

            if (isSpeed)
                cheapCost = cheapCost*2;
            switch (Type)
            {
                case ElementType.GreenSeaweed:
                    cost.Add(new GameElement { Type = ElementType.GreenSeaweed, Count = cheapCost*0.8});
                    break;
                case ElementType.BlueSeaweed:
                    cost.Add(new GameElement { Type = ElementType.GreenSeaweed, Count = cheapCost});
                    break;
                case ElementType.BrownShell:
                    cost.Add(new GameElement { Type = ElementType.GreenSeaweed, Count = cheapCost});
                    break;
                case ElementType.PetStones:
                    cost.Add(new GameElement { Type = ElementType.GreenSeaweed, Count = cheapCost});
                    cost.Add(new GameElement { Type = ElementType.BlueSeaweed, Count = cheapCost * 0.8 });
                    cost.Add(new GameElement { Type = ElementType.BrownShell, Count = cheapCost * 0.6 });
                    break;
                case ElementType.GreenStarfish:
                    cost.Add(new GameElement { Type = ElementType.GreenSeaweed, Count = cheapCost});
                    break;
                case ElementType.EventCurrency:
                    cost.Add(new GameElement { Type = ElementType.GreenStarfish, Count = cheapCost * 0.8});
                    break;
                case ElementType.BlueShell:
                    cost.Add(new GameElement { Type = ElementType.BlueSeaweed, Count = cheapCost });
                    break;
                case ElementType.FreeExp:
                    cost.Add(new GameElement { Type = ElementType.BlueShell, Count = cheapCost * 2.5 });
                    break;
                case ElementType.PurpleStarfish:
                    cost.Add(new GameElement { Type = ElementType.BlueSeaweed, Count = cheapCost });
                    break;
                case ElementType.Growth:
                    cost.Add(new GameElement { Type = ElementType.GreenSeaweed, Count = cheapCost*1.8 });
                    cost.Add(new GameElement { Type = ElementType.BlueSeaweed, Count = cheapCost * 1.2 });
                    cost.Add(new GameElement { Type = ElementType.PurpleStarfish, Count = cheapCost});
                    break;
            }
            return cost;
        }

        /// <summary>
        /// Checks every cost before deducting any, so a failed upgrade removes nothing. The price
        /// uses the current GeneratorLevel, and GetElementCount returns a truncated int that is
        /// compared against the fractional cost.
        /// </summary>
        public void UpgradeLevel(EventGame game,GameState state)
        {
            var hasAll = true;
            var cost = GetUpgradeCost(GeneratorLevel);
            foreach (var gameElement in cost)
            {
                if (game.GetElementCount(gameElement.Type, state) < gameElement.Count)
                {
                    hasAll = false;
                    break;
                }
            }
            if (hasAll)
            {
                foreach (var gameElement in cost)
                {
                    game.RemoveElementCount(gameElement.Type, state, gameElement.Count);
                }

                GeneratorLevel ++;
                GuiBase.ShowToast("Your generator produces now 1 " + Name + " more per cycle!");
            }
            else
            {
                GuiBase.ShowToast("You don't have enough prerequirements!");
            }
        }

        /// <summary>
        /// Works like UpgradeLevel but uses the doubled speed cost. Each success cuts the cycle
        /// length to 80% through TotalDuration.
        /// </summary>
        public void UpgradeSpeed(EventGame game,GameState state)
        {

            var hasAll = true;
            var cost = GetUpgradeCost(GeneratorSpeed,true);
            foreach (var gameElement in cost)
            {
                if (game.GetElementCount(gameElement.Type, state) < gameElement.Count)
                {
                    hasAll = false;
                    break;
                }
            }
            if (hasAll)
            {
                foreach (var gameElement in cost)
                {
                    game.RemoveElementCount(gameElement.Type, state, gameElement.Count);
                }

                GeneratorSpeed ++;
                GuiBase.ShowToast("The cycle progress speed is now 20% faster!");
            }
            else
            {
                GuiBase.ShowToast("You don't have enough prerequisites!");
            }
        }
    }

    public class EventGame : Serializer
    {
        /// <summary>
        /// Lookups use FirstOrDefault, so if a type appears more than once, only its first entry is
        /// read or changed.
        /// </summary>
        public List<GameElement> Elements = new List<GameElement>();
        /// <summary>
        /// Sum of the ticks after the one-day limit, not of the raw elapsed time.
        /// </summary>
        public CDouble TotalEventTimeAdded = 0;
        public EventGame()
        {

        }

        public EventGame(string base64String)
        {
            Deserialize(base64String);
        }
        
        public string Serialize()
        {
            var sb = new StringBuilder();
            // The list is stored under key a; Deserialize splits it on '&' into one saved
            // GameElement per part.
            sb.AppendList(Elements, "a");
            sb.AppendValue("b", TotalEventTimeAdded.Serialize());
            return sb.ToString().ToBase64("EventGame");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("EventGame.Deserialize with empty value!");
            }
            string[] parts = base64String.StringPartsFromBase64("EventGame");

            // Empty parts are skipped. Elements are added to the existing list rather than
            // replacing it.
            foreach (string part in (parts.getStringFromParts("a")).Split('&'))
            {
                if (string.IsNullOrEmpty(part))
                    continue;
                Elements.Add(new GameElement(part));
            }

            TotalEventTimeAdded = parts.getCDoubleFromParts("b");
            // Runs after the elements are loaded, so a save without GreenSeaweed gets the default
            // set.
            Init();
        }

        /// <summary>
        /// Seeds ten generators at level 5 and speed 5 when the list is empty or has no
        /// GreenSeaweed. Elements already present are kept, so a list that lacks only GreenSeaweed
        /// gets the defaults added next to its entries. Each seeded element runs Init to get its
        /// duration.
        /// </summary>
        public void Init()
        {
            var item = Elements.FirstOrDefault(x => x.Type == ElementType.GreenSeaweed);
            if (Elements.Count == 0 || item == null)
            {
                Elements.Add(new GameElement{Type = ElementType.GreenSeaweed});
                Elements.Add(new GameElement { Type = ElementType.BlueSeaweed });
                Elements.Add(new GameElement { Type = ElementType.GreenStarfish });
                Elements.Add(new GameElement { Type = ElementType.PurpleStarfish });
                Elements.Add(new GameElement { Type = ElementType.BrownShell });
                Elements.Add(new GameElement { Type = ElementType.BlueShell });
                Elements.Add(new GameElement { Type = ElementType.Growth });
                Elements.Add(new GameElement { Type = ElementType.PetStones });
                Elements.Add(new GameElement { Type = ElementType.EventCurrency });
                Elements.Add(new GameElement { Type = ElementType.FreeExp });
                foreach (var element in Elements)
                {
                    element.GeneratorLevel = 5;
                    element.GeneratorSpeed = 5;
                    element.Init();
                }
            }
        }

        public void UpdateDuration(CDouble ms,GameState state)
        {
            // Caps a single tick at 86,400,000 ms; any elapsed time beyond that is dropped.
            if(ms > 24*60*60*1000)
                ms = 24*60*60*1000;

            TotalEventTimeAdded += ms;
            // Every element gets the same clamped tick; each applies its own level and event
            // checks.
            foreach (var element in Elements)
            {
                element.UpdateDuration(ms,state);
            }
        }

        public GameElement GetElement(ElementType type)
        {
            return Elements.FirstOrDefault(x => x.Type == type);
        }

        public int GetElementCount(ElementType type,GameState state)
        {
            // Colorful is counted from the statistic EvenItems rather than from the list. The
            // result is truncated to int by ToInt.
            if (type == ElementType.Colorful)
                return state.Statistic.EvenItems.ToInt();
            var item = Elements.FirstOrDefault(x => x.Type == type);
            if (item != null)
                return item.Count.ToInt();
            return 0;
        }

        public void RemoveElementCount(ElementType type, GameState state,CDouble countToRemove)
        {
            // Colorful is taken from EvenItems. If a Colorful element is also in the list, the
            // following lookup reduces its Count as well.
            if (type == ElementType.Colorful)
                state.Statistic.EvenItems -= countToRemove;
            var item = Elements.FirstOrDefault(x => x.Type == type);
            if (item != null)
                item.Count -= countToRemove;
        }
    }
}
