/*
 * Models a game item as a type plus a CDouble count, used both as an inventory stack and as a cost
 * that can be checked against and taken from the inventory. A shared static catalog, AllItems, is
 * built lazily from a tab-separated text resource by InitAllItems. Each instance's Init copies its
 * name and description from that catalog, then applies fixed overrides, some of which depend on
 * progress read from App.State. Serialize and Deserialize round-trip only the type and count, and
 * Deserialize ends with Init, so display text is always rebuilt from the catalog after loading.
 * Fixed type lists drive the element, tier, upgrade, continuation and sort-order answers, and
 * Image loads a texture from Resources on first use.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    /// <summary>
    /// Instances are created with the type-only constructor, from a serialized string, or bare by
    /// InitAllItems, which then fills the fields itself.
    /// </summary>
    public class Item : Serializer
    {
        /// <summary>
        /// Key for every lookup here: catalog match in Init, element, sort order, image path and
        /// the serialized "a" value.
        /// </summary>
        public Items Type;
        /// <summary>
        /// Amount held for an inventory stack, or amount required when the item stands for a cost;
        /// it is the only quantity that Serialize stores.
        /// </summary>
        public CDouble Count = 0;
        /// <summary>
        /// Texture cache behind Image; it stays null until the first get, and again whenever that
        /// load finds nothing.
        /// </summary>
        private Texture2D image;
        /// <summary>
        /// Empty until Init or InitAllItems fills it; ShowTooLittleMessage prints it as is.
        /// </summary>
        public string Name = "";
        public string Description = "";
        /// <summary>
        /// Shared catalog for all instances, replaced as a whole at the end of InitAllItems; Init
        /// treats an empty list as the sign to build it.
        /// </summary>
        public static List<Item> AllItems = new List<Item>();
        /// <summary>
        /// Rebuilt from scratch by each InitAllItems call, holding a subset of the catalog ordered
        /// by SortId.
        /// </summary>
        public static List<Item> CraftableItems = new List<Item>();
        public CDouble MaxCreateable = 0;
        public CDouble CountAvailable = 0;
        /// <summary>
        /// The dungeon a stack belongs to; None for the shared inventory.
        /// </summary>
        public DungeonTypes DungeonType = DungeonTypes.None;

        /// <summary>
        /// True when the inventory holds fewer of this item than Count, the cost it stands for.
        /// </summary>
        public bool IsTooLittle(GameState state)
        {
            // The comparison is strict, so holding exactly Count is enough: with 5 in the
            // inventory and Count 5 this returns false.
            return state.Ext.GetItemCount(Type) < Count;
        }

        /// <summary>
        /// The text uses Count's GuiText and the current Name, so an item whose Init never ran
        /// shows an empty name in the toast.
        /// </summary>
        public void ShowTooLittleMessage()
        {
            Gui.GuiBase.ShowToast("You need " + Count.GuiText + " " + Name + ".");
        }

        /// <summary>
        /// Pays this cost: takes Count of the item from the inventory.
        /// </summary>
        public void CalcAllInventories(GameState state)
        {
            // Removal is handed to state.Ext.RemoveItem together with this item and Count; no
            // IsTooLittle check is made here first.
            state.Ext.RemoveItem(this, Count);
        }

        /// <summary>
        /// Leaves Type at its default and Name and Description empty; InitAllItems relies on this
        /// and assigns the fields directly.
        /// </summary>
        public Item() { }

        /// <summary>
        /// Type has to be set before Init, because Init looks the type up in the catalog and in its
        /// override list.
        /// </summary>
        public Item(Items type)
        {
            Type = type;
            Init();
        }

        /// <summary>
        /// All setup, Init included, happens inside Deserialize.
        /// </summary>
        public Item(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Only Type, under key "a", and Count, under key "b", are written; Name, Description,
        /// DungeonType, the image and the other counters are not stored and come back at their
        /// defaults or from Init.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendValue("a", (int)Type);
            sb.AppendValue("b", Count.Serialize());

            // The "Item" label has to match the one Deserialize passes to StringPartsFromBase64
            // for the parts to be read back.
            return sb.ToString().ToBase64("Item");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
                Log.Error("Item.Deserialize with empty value!");

            var p = base64String.StringPartsFromBase64("Item");

            // The enum is stored as its integer value, so the numeric values of Items must stay
            // the same for saved items to keep their meaning.
            Type = (Items)p.getIntFromParts("a");
            Count = p.getCDoubleFromParts("b");

            // Init runs after Type is restored so that Name and Description match the loaded type
            // and the current game state.
            Init();
        }

        /// <summary>
        /// The branches are tested in order Water, Earth, Wind, Fire, Light, Dark, and the first
        /// list that holds the type wins; any type in none of them, IronOre for example, is
        /// Neutral. Ale, for example, is found in the first list and returns Water.
        /// </summary>
        public Elements Element
        {
            get
            {
                if (Type == Items.NevermeltingIce ||
                    Type == Items.IceBlock ||
                    Type == Items.MagicIce ||
                    Type == Items.HealthPotion ||
                    Type == Items.HealthPotionS ||
                    Type == Items.HealthPotionX ||
                    Type == Items.Elixir ||
                    Type == Items.HolyWater ||
                    Type == Items.TsunamiBar ||
                    Type == Items.OceanStone ||
                    Type == Items.SoulOfUndine ||
                    Type == Items.MagicSoulOfUndine ||
                    Type == Items.FreezingBomb ||
                    Type == Items.Ale ||
                    Type == Items.FrostKey ||
                    Type == Items.FrozenAlloy)
                    return Elements.Water;
                else if (Type == Items.SpecialWood ||
                    Type == Items.Wood ||
                    Type == Items.MagicWood ||
                    Type == Items.Herb ||
                    Type == Items.MagicHerb ||
                    Type == Items.Antidote ||
                    Type == Items.Ginger ||
                    Type == Items.Vaccine ||
                    Type == Items.ForestBar ||
                    Type == Items.JungleStone ||
                    Type == Items.SoulOfGnome ||
                    Type == Items.MagicSoulOfGnome || 
                    Type == Items.TransparentStone ||
                    Type == Items.MysticKey)
                    return Elements.Earth;
                else if (Type == Items.BoundFeathers ||
                    Type == Items.Feather ||
                    Type == Items.MagicFeather ||
                    Type == Items.PhoenixFeather ||
                    Type == Items.FlyingBoots ||
                    Type == Items.Cure ||
                    Type == Items.HurricaneBar ||
                    Type == Items.SkyStone ||
                    Type == Items.WhispersOfTheWind ||
                    Type == Items.SecretsOfTheWind ||
                    Type == Items.MysteriesOfTheWind ||
                    Type == Items.SoulOfSylph ||
                    Type == Items.MagicSoulOfSylph ||
                    Type == Items.RainbowKey ||
                    Type == Items.RainbowOre)
                    return Elements.Wind;
                else if (Type == Items.FireStone ||
                    Type == Items.HotStone ||
                    Type == Items.MagicFireStone ||
                    Type == Items.Torch ||
                    Type == Items.SacredStone ||
                    Type == Items.MeltingBomb ||
                    Type == Items.RebirthBacon ||
                    Type == Items.InfernoBar ||
                    Type == Items.SunStone ||
                    Type == Items.GlowingEmbers ||
                    Type == Items.LivingFlame ||
                    Type == Items.PliableMagma ||
                    Type == Items.IgneousBones ||
                    Type == Items.SalamanderSkin ||
                    Type == Items.SalamanderSoul ||
                    Type == Items.MagicSoulOfSalamander ||
                    Type == Items.MagmaStone ||
                    Type == Items.MagmaKey)
                    return Elements.Fire;
                else if (Type == Items.AngelWing ||
                    Type == Items.HolyRune)
                    return Elements.Light;
                else if (Type == Items.DarkMatter ||
                    Type == Items.DemonicRune)
                    return Elements.Dark;
                else
                    return Elements.Neutral;
            }
        }

        /// <summary>
        /// True only for the five Magic* base materials listed below; MagicHerb and the Magic soul
        /// items are not part of this set.
        /// </summary>
        public bool IsT3Material
        {
            get
            {
                if (Type == Items.MagicFeather||
                    Type == Items.MagicFireStone ||
                    Type == Items.MagicIce ||
                    Type == Items.MagicOre ||
                    Type == Items.MagicWood)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Static and keyed by the enum, so it can be asked without an instance. The list contains
        /// all five IsT3Material types plus the other upgrade items named here.
        /// </summary>
        public static bool IsUpgradeMaterial(Items Type)
        {
            if (Type == Items.IronBar ||
                Type == Items.NevermeltingIce ||
                Type == Items.FireStone ||
                Type == Items.BoundFeathers ||
                Type == Items.SpecialWood ||
                Type == Items.MagicFeather ||
                Type == Items.MagicFireStone ||
                Type == Items.MagicIce ||
                Type == Items.MagicOre ||
                Type == Items.MagicWood ||
                Type == Items.SkyStone ||
                Type == Items.JungleStone ||
                Type == Items.OceanStone ||
                Type == Items.SunStone ||
                Type == Items.Mythril ||
                Type == Items.SacredStone || 
                Type == Items.MagicHerb)
                    return true;

            return false;
        }

        /// <summary>
        /// Works as an exclusion list: the listed pet, soul and essence types return false, and
        /// every other type, including any added to Items later, returns true.
        /// </summary>
        public static bool IsContinuable(Items Type)
        {
            return 
                !(Type == Items.Undine ||
                Type == Items.Body ||
                Type == Items.MechaArm ||
                Type == Items.WaterSoul ||
                Type == Items.PurifiedWater ||
                Type == Items.ImprovedWaterSoul ||
                Type == Items.SoullessSoul ||
                Type == Items.SoulOfUndine ||
                Type == Items.MagicSoulOfUndine ||
                Type == Items.ShadowEssence ||
                Type == Items.MagicShadowEssence ||
                Type == Items.MagicSoil ||
                Type == Items.SoulOfGnome ||
                Type == Items.MagicSoulOfGnome ||
                Type == Items.IgneousBones ||
                Type == Items.PliableMagma ||
                Type == Items.WeirdGlowingRock ||
                Type == Items.SalamanderSkin ||
                Type == Items.ProstheticTail ||
                Type == Items.LivingFlame ||
                Type == Items.SalamanderSoul ||
                Type == Items.MagicSoulOfSalamander ||
                Type == Items.MysteriesOfTheWind ||
                Type == Items.SecretsOfTheWind ||
                Type == Items.WhispersOfTheWind ||
                Type == Items.SoulOfSylph ||
                Type == Items.MagicSoulOfSylph);
        }

        public override string ToString()
        {
            // The null-conditional on Count means a null count prints as the type followed by ": "
            // and nothing after it.
            return Type.ToString() + ": " + Count?.ToString();
        }

        /// <summary>
        /// Sort key for CraftableItems. Types that no case names keep 0 and sort before everything
        /// else. Several types share a key (121, 901, 999, and 100 for Ale and StrategyBook), and
        /// because OrderBy is stable those ties keep the order the catalog file gave them. Scales
        /// (950) and the shiny stones (980, 981) fall between the 901 group and the 999 group.
        /// </summary>
        public int SortId
        {
            get
            {
                int sortid = 0;

                switch (Type)
                {
                    case Items.IronOre: sortid = 1; break;
                    case Items.IceBlock: sortid = 2; break;
                    case Items.HotStone: sortid = 3; break;
                    case Items.Feather: sortid = 4; break;
                    case Items.Wood: sortid = 5; break;
                    case Items.IronBar: sortid = 6; break;
                    case Items.NevermeltingIce: sortid = 7; break;
                    case Items.FireStone: sortid = 8; break;
                    case Items.BoundFeathers: sortid = 9; break;
                    case Items.SpecialWood: sortid = 10; break;
                    case Items.MagicOre: sortid = 11; break;
                    case Items.MagicIce: sortid = 12; break;
                    case Items.MagicFireStone: sortid = 13; break;
                    case Items.MagicFeather: sortid = 14; break;
                    case Items.MagicWood: sortid = 15; break;
                    case Items.Mythril: sortid = 16; break;
                    case Items.OceanStone: sortid = 17; break;
                    case Items.SunStone: sortid = 18; break;
                    case Items.SkyStone: sortid = 19; break;
                    case Items.JungleStone: sortid = 20; break;
                    case Items.DarkMatter: sortid = 21; break;
                    case Items.AngelWing: sortid = 22; break;
                    case Items.TitaniumBar: sortid = 31; break;
                    case Items.TsunamiBar: sortid = 32; break;
                    case Items.InfernoBar: sortid = 33; break;
                    case Items.HurricaneBar: sortid = 34; break;
                    case Items.ForestBar: sortid = 35; break;
                    case Items.Herb: sortid = 90; break;
                    case Items.MagicHerb: sortid = 91; break;
                    case Items.Whetstone: sortid = 92; break;
                    case Items.SacredStone: sortid = 93; break;
                    case Items.GoldenStone: sortid = 94; break;
                    case Items.FrozenAlloy: sortid = 95; break;
                    case Items.MagmaStone: sortid = 96; break;
                    case Items.RainbowOre: sortid = 97; break;
                    case Items.TransparentStone: sortid = 98; break;
                    case Items.Ale: 
                    case Items.StrategyBook: 
                        sortid = 100; break;
                    case Items.Antidote: sortid = 101; break;
                    case Items.HealthPotion: sortid = 102; break;
                    case Items.HealthPotionX: sortid = 103; break;
                    case Items.HealthPotionS: sortid = 104; break;
                    case Items.Elixir: sortid = 105; break;
                    case Items.PhoenixFeather: sortid = 106; break;
                    case Items.MeltingBomb: sortid = 120; break;
                    case Items.Nanotrap: sortid = 121; break;
                    case Items.FreezingBomb: sortid = 121; break;
                    case Items.FlyingBoots: sortid = 130; break;
                    case Items.Torch: sortid = 131; break;
                    case Items.Ginger: sortid = 132; break;
                    case Items.HolyWater: sortid = 133; break;
                    case Items.HolyRune: sortid = 134; break;
                    case Items.DemonicRune: sortid = 135; break;
                    case Items.LuckyTalisman: sortid = 140; break;
                    case Items.WiseTalisman: sortid = 141; break;
                    case Items.GoldenKey: sortid = 150; break;
                    case Items.FrostKey: sortid = 151; break;
                    case Items.MagmaKey: sortid = 152; break;
                    case Items.RainbowKey: sortid = 153; break;
                    case Items.MysticKey: sortid = 154; break;
                    case Items.RebirthBacon: sortid = 160; break;
                    case Items.Cure: sortid = 170; break;
                    case Items.Vaccine: sortid = 171; break;
                    case Items.Nothing: sortid = 172; break;
                    case Items.NotNothing: sortid = 173; break;
                    case Items.AbsolutelyNothing: sortid = 174; break;
                    case Items.Craziness: sortid = 175; break;
                    case Items.MonsterBlood: sortid = 180; break;
                    case Items.BloodPotion: sortid = 181; break;
                    case Items.Honey: sortid = 185; break;
                    case Items.WeirdGlowingRock: sortid = 999; break;
                    case Items.Scales: sortid = 950; break;
                    case Items.PetFood: sortid = 999; break;
                    case Items.PunyFood: sortid = 999; break;
                    case Items.StrongFood: sortid = 999; break;
                    case Items.MightyFood: sortid = 999; break;
                    case Items.Chocolate: sortid = 999; break;
                    case Items.Undine: sortid = 999; break;
                    case Items.Body:
                        sortid = 999; break;
                    case Items.MechaArm: sortid = 999; break;
                    case Items.WaterSoul: sortid = 999; break;
                    case Items.PurifiedWater: sortid = 999; break;
                    case Items.ImprovedWaterSoul: sortid = 999; break;
                    case Items.SoullessSoul: sortid = 999; break;
                    case Items.SoulOfUndine: sortid = 999; break;
                    case Items.MagicSoulOfUndine: sortid = 999; break;
                    case Items.ShadowEssence: sortid = 999; break;
                    case Items.MagicShadowEssence: sortid = 999; break;
                    case Items.Ant: sortid = 999; break;
                    case Items.ShinyStone: sortid = 980; break;
                    case Items.ShinierStone: sortid = 981; break;
                    case Items.HornOfBalrog: sortid = 999; break;
                    case Items.AFCoin: sortid = 999; break;
                    case Items.Runestone: sortid = 999; break;
                    case Items.CoreShardOfGnome: sortid = 999; break;
                    case Items.MagicSoil: sortid = 999; break;
                    case Items.SoulOfGnome: sortid = 999; break;
                    case Items.MagicSoulOfGnome: sortid = 999; break;
                    case Items.AetherRing: sortid = 999; break;
                    case Items.GlowingEmbers: sortid = 999; break;
                    case Items.IgneousBones: sortid = 999; break;
                    case Items.PliableMagma: sortid = 999; break;
                    case Items.LivingFlame: sortid = 999; break;
                    case Items.SalamanderSoul: sortid = 999; break;
                    case Items.MagicSoulOfSalamander: sortid = 999; break;
                    case Items.SalamanderSkin: sortid = 999; break;
                    case Items.ProstheticTail: sortid = 999; break;
                    case Items.WhispersOfTheWind: sortid = 999; break;
                    case Items.SecretsOfTheWind: sortid = 999; break;
                    case Items.MysteriesOfTheWind: sortid = 999; break;
                    case Items.SoulOfSylph: sortid = 999; break;
                    case Items.MagicSoulOfSylph: sortid = 999; break;
                    case Items.FoolsCoin: sortid = 999; break;
                    case Items.ShiftingScroll: sortid = 901; break;
                    case Items.ScrollOfBeginnings: sortid = 901; break;
                    case Items.ScrollOfTrialsInfinite: sortid = 901; break;
                    case Items.ScrollOfTrialsHelp: sortid = 901; break;
                    case Items.ScrollKey: sortid = 901; break;
                    case Items.SparkOfPassion:
                    case Items.SparkOfGenius:
                    case Items.SparkOfEmpathy:
                        sortid = 901; break;
                }

                return sortid;
            }
        }

        /// <summary>
        /// Sets both fields only for the four food types and leaves every other item unchanged;
        /// Init does not call it, so any text it writes stays only until Init runs again.
        /// </summary>
        public void SetFoodDescription()
        {
            if (Type == Items.PunyFood)
            {
                Name = "Puny Food";
                Description = "Cheap food used to feed your pets. But maybe it has other uses?";
            }
            else if (Type == Items.StrongFood)
            {
                Name = "Strong Food";
                Description = "Average food used to feed your pets. But maybe it has other uses?";
            }
            else if (Type == Items.MightyFood)
            {
                Name = "Mighty Food";
                Description = "Good food used to feed your pets. But maybe it has other uses?";
            }
            else if (Type == Items.Chocolate)
            {
                Name = "Chocolate";
                Description = "Premium food used to feed your pets. But maybe it has other uses?";
            }
        }

        /// <summary>
        /// Loaded lazily and cached per instance. The food types and Undine come from fixed
        /// Gui/pets paths, Fish and FishingTool instances from Gui/Items/Fishing/, and every other
        /// type from Gui/Items/ plus the lowercased enum name, so IronOre loads
        /// "Gui/Items/ironore".
        /// </summary>
        public Texture2D Image
        {

            get
            {
                // Resources.Load returns null when no asset exists at the path, and the as-cast
                // gives null for a non-texture asset, so a failed load leaves the cache null and
                // the next get tries again.
                if (image == null)
                {
                    if (Type == Items.PunyFood)
                        image = Resources.Load("Gui/pets/food_puny", typeof(Texture2D)) as Texture2D;
                    else if (Type == Items.StrongFood)
                        image = Resources.Load("Gui/pets/food_strong", typeof(Texture2D)) as Texture2D;
                    else if (Type == Items.MightyFood)
                        image = Resources.Load("Gui/pets/food_mighty", typeof(Texture2D)) as Texture2D;
                    else if (Type == Items.Chocolate)
                        image = Resources.Load("Gui/pets/food_choco", typeof(Texture2D)) as Texture2D;
                    else if (Type == Items.Undine)
                        image = Resources.Load("Gui/pets/undine", typeof(Texture2D)) as Texture2D;
                    else if (this is Fish || this is FishingTool)
                        image = Resources.Load("Gui/Items/Fishing/" + Type.ToString().ToLower(), typeof(Texture2D)) as Texture2D;
                    else
                        image = Resources.Load("Gui/Items/" + Type.ToString().ToLower(), typeof(Texture2D)) as Texture2D;
                }
                return image;
            }

            set
            {
                // Assigning null clears the cache so that the next get loads from Resources again.
                image = value;
            }
        }

        /// <summary>
        /// Fills Name and Description in two stages: first a copy from the catalog entry for this
        /// Type, then fixed per-type overrides. Because the overrides come later they always win
        /// over the catalog text, and they apply even when the catalog has no entry for the type.
        /// Several branches read App.State; while it is null they fall back to the default text.
        /// </summary>
        public void Init()
        {
            // The first Init anywhere triggers the resource read; after that, later calls reuse
            // the list until InitAllItems replaces it.
            if (AllItems.Count == 0)
                InitAllItems();

            // Only the first catalog entry for a type is used. With no match, Name and Description
            // keep whatever they held before, which is empty for a newly constructed item.
            var existing = AllItems.FirstOrDefault(x => x.Type == Type);
            if (existing != null)
            {
                Name = existing.Name;
                Description = existing.Description;

                // Replaces the catalog description only while Statistic.AnythingStep is exactly 1;
                // any other step keeps the catalog text.
                if (App.State != null && Type == Items.Nothing && App.State.Statistic.AnythingStep == 1)
                {
                    Description = "Please don't scrap me! I hate hot things.";
                }
            }

            // From here on, each type gets hard-coded text whatever the catalog says, so editing
            // the resource file has no effect on these types.
            if (Type == Items.Scales)
            {
                Name = "Scales";
                Description = "Scales from some fish. Mermaid likes them.";
            }

            if (Type == Items.AbsolutelyNothing)
            {
                Name = "Absolutely Nothing";
                Description = "Yes that is ab so lu te ly NOTHING. That is not even the least you can do, it is even less, so little that it is not even visible.\nIt wouldn't even be visible if you did it over 9000 times!";
            }

            if (Type == Items.Craziness)
            {
                Name = "Craziness";
                Description = "There is a nice song which say: Don't be lazy, just be crazy. Being crazy is better than doing absolutely nothing, right? Especially not over 9000 times, RIGHT? At least fool is happy about it.";
            }

            if (Type == Items.SparkOfPassion)
            {
                Name = "Spark of Passion";
                Description = "A physical embodiment of passion.";
            }

            if (Type == Items.SparkOfGenius)
            {
                Name = "Spark of Genius";
                Description = "A physical embodiment of genius.";
            }

            if (Type == Items.SparkOfEmpathy)
            {
                Name = "Spark of Empathy";
                Description = "A physical embodiment of empathy.";
            }

            if (Type == Items.AFCoin)
            {
                Name = "A.F.";
                Description = "A coin with the initials AF. What could that mean? On the backside there is written: Most valuable coin in the universe!\nYou earned the right to become my servant. Please meet me in the Newbie Ground.";
            }

            if (Type == Items.FoolsCoin)
            {
                Name = "Fools Coin";
                Description = "The only true coin of the fool. Don't get fooled with the A.F. coin! At least if you don't want to serve the fool.\nTake it to the Newbie Ground to let the fool serve you! But only if he accepts you...";
            }

            if (Type == Items.ScrollKey)
            {
                Name = "Scroll Key";

                // The && operators short-circuit, so the pet lookup runs only when state exists
                // and BasiliskStep is below 9. First then throws if AllPets holds no pet of type
                // Basilisk. With BasiliskStep at 9 or above, or an unevolved Basilisk, the second
                // text is used.
                if (App.State != null &&
                    App.State.Statistic.BasiliskStep < 9 &&
                    App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Basilisk).IsEvolved)
                {
                    Description = "The Path of Explosion only requires the one with the power of a million suns. As long as they have the Key to victory, they will surely succeed against the strongest challenge.";
                }
                else
                {
                    Description = "\"If you’ve found this, then perhaps you feel it necessary to unlock my creation’s true power. However, you are too late. The corruption has overtaken me and only someone who believes they can do Anything can free me from my curse. Bring the Space Entity that devours all to break these chains and bring Basilisk. If you manage to free me… then I will assist you. You may find me in the…\" The message trails off, but sense corrupted fairy magic on the end of the message. With this key and the correct team, you’re sure you can free the Creator and unlock Basilisk’s power.\nOnly one with the power of a million explosives deserves true power.";
                }
            }

            if (Type == Items.ScrollOfBeginnings)
            {
                Name = "Scroll of Beginnings";
                // Any BasiliskStep above 0 switches to the longer text; step 0, or no state at
                // all, keeps the hint version.
                if(App.State != null &&
                    App.State.Statistic.BasiliskStep > 0)
                {
                    Description = "This is a record of a creature that I have to leave behind. A creature that should remain in the ruins located in the Grounds that many power entities, “bosses,” can be found. The creature is one capable of destruction of unparalleled proportions. Should the need for it to be awakened, note my following instructions. Use the strongest metal possible and craft the hatching device. 80 layers thick should suffice. Next you’ll need a massive source of life energy. One the equivalent of the 126 strongest trees in the universe. Lastly, you need the power of 106 suns. Enough to warm the egg to hatching. Anyway, even when hatched, you’ll still need to find me to unlock its true potential.However, if you do hatch it and it's not because it's necessary, I shall destroy you my power as the Creator. I promise you that.” -The Creator";
                }
                else
                {
                    Description = "There is a set of ruins located deep within the grounds where all bosses lay. There lies an egg with a legendary creature. One created by a mysterious being known as the Creator. I have no idea how to access it, but I was given one hint. ‘Reach the strongest enemy of a god like yourself to receive the answer you seek. One located at the end of a great climb’. Anyway, I wish whoever finds this scroll good luck in their quest to find the egg.";
                }
            }

            if (Type == Items.ScrollOfTrialsHelp)
            {
                Name = "Scroll of Trials - Help";
                Description = "Some people will give Anything to get assistance. However, those who help people out of the goodness of their heart shall be rewarded the second half of the key. Plus, the path to find me will only be open to those who have helped Yruj and Vanril. Not just anyone can help them though.";
            }

            if (Type == Items.ScrollOfTrialsInfinite)
            {
                Name = "Scroll of Trials - Infinite";
                Description = "The first trial is one of power. You must gather courage and push your God Limits. If you manage to complete this Challenge, you will see clarity and understand the first thing you will need to do. After all, this Road is one that many need to follow one day to reach Infinity.";
            }

            if (Type == Items.ShiftingScroll)
            {
                Name = "Shifting Scroll";
                // Default text that is replaced only while Statistic.OwlStep is exactly 4.
                Description = "455 health 31 attack 45 defense 59 speed at birth";
                if(App.State != null && App.State.Statistic.OwlStep == 4)
                {
                    Description = "Despite his wisdom and knowledge the one thing he lacked was patience. It is said that he once FAILED the ULTIMATE trial of patience.";
                }
            }

            // Only the name changes, and only once AetherFights is above 0; the count is appended
            // through its GuiText, and a zero count leaves the catalog name.
            if (App.State != null && Type == Items.AetherRing && App.State.Statistic.AetherFights > 0)
                Name = "Aether Ring +" + App.State.Statistic.AetherFights.GuiText;
        }

        /// <summary>
        /// Rebuilds both static lists from the text asset. The asset must exist, because .text is
        /// read directly from the result of the as-cast. Carriage returns are stripped before
        /// splitting on '\n', so files with either line ending parse the same way.
        /// </summary>
        public static void InitAllItems()
        {
            CraftableItems = new List<Item>();
            List<Item> alles = new List<Item>();
            var str = (Resources.Load("ITRTG Pet Evolutions - Items") as TextAsset).text.Replace("\r", "").Split('\n');
            int i = 0;
            bool unlocked = false;
            // Read once for each build, so a later change to HasBeatenD4_2Boss affects
            // CraftableItems only after InitAllItems runs again.
            if (App.State != null && App.State.Statistic.HasBeatenD4_2Boss)
                unlocked = true;

            foreach (var line in str)
            {
                i++;
                if (i < 4)
                    continue;

                // Column 0 holds the enum name and column 1 the description; other columns are
                // ignored, and empty cells are skipped, so a blank line produces an item with the
                // default type and empty text.
                var values = line.Split('\t');

                Item item = new Item();
                for (int j = 0; j < values.Length; j++)
                {
                    var value = values[j];
                    if (string.IsNullOrEmpty(value))
                        continue;

                    if (j == 0)
                    {
                        // Matching ignores case, but Enum.Parse throws for a name that is not in
                        // Items, which aborts the whole build.
                        item.Type = (Items)Enum.Parse(typeof(Items), value, true);
                        // The display name comes from the enum name through
                        // Conv.SpaceBeforeUppercase; Init's overrides later replace it for some
                        // types.
                        item.Name = Assets.Scripts.Helper.Conv.SpaceBeforeUppercase(item.Type.ToString());
                    }
                    else if (j == 1)
                        item.Description = value;
                }
                // Every parsed line goes into the catalog, including blank lines and the items
                // filtered out below; the filter only decides CraftableItems.
                alles.Add(item);

                // The first test keeps default-type entries, such as those from blank lines, out
                // of CraftableItems. The remaining tests exclude raw materials, pet and soul
                // items, scrolls, sparks and similar types by a fixed list.
                if (
                    item.Type != 0 &&
                    item.Type != Items.Herb &&
                    item.Type != Items.IronOre &&
                    item.Type != Items.HotStone &&
                    item.Type != Items.IceBlock &&
                    item.Type != Items.Wood &&
                    item.Type != Items.Feather &&
                    item.Type != Items.Whetstone &&
                    item.Type != Items.MagicFeather &&
                    item.Type != Items.MagicFireStone &&
                    item.Type != Items.MagicIce &&
                    item.Type != Items.MagicOre &&
                    item.Type != Items.MagicWood &&
                    item.Type != Items.Body &&
                    item.Type != Items.MechaArm &&
                    item.Type != Items.WaterSoul &&
                    item.Type != Items.PurifiedWater &&
                    item.Type != Items.HornOfBalrog &&
                    item.Type != Items.ImprovedWaterSoul &&
                    item.Type != Items.SoullessSoul &&
                    item.Type != Items.SoulOfUndine &&
                    item.Type != Items.ShinyStone &&
                    item.Type != Items.MagicSoulOfUndine &&
                    item.Type != Items.ShadowEssence &&
                    item.Type != Items.MagicShadowEssence &&
                    item.Type != Items.Vaccine &&
                    item.Type != Items.Runestone &&
                    item.Type != Items.Ant &&
                    item.Type != Items.AetherRing &&
                    item.Type != Items.CoreShardOfGnome &&
                    item.Type != Items.MagicSoil &&
                    item.Type != Items.SoulOfGnome &&
                    item.Type != Items.MagicSoulOfGnome &&
                    item.Type != Items.SunStone &&
                    item.Type != Items.JungleStone &&
                    item.Type != Items.SkyStone &&
                    item.Type != Items.Mythril &&
                    item.Type != Items.OceanStone &&
                    item.Type != Items.SalamanderSkin &&
                    item.Type != Items.SalamanderSoul &&
                    item.Type != Items.MagicSoulOfSalamander &&
                    item.Type != Items.SalamanderSkin &&
                    item.Type != Items.ProstheticTail &&
                    item.Type != Items.PliableMagma &&
                    item.Type != Items.IgneousBones &&
                    item.Type != Items.ShinierStone &&
                    item.Type != Items.LivingFlame &&
                    item.Type != Items.GlowingEmbers &&
                    item.Type != Items.WhispersOfTheWind &&
                    item.Type != Items.SecretsOfTheWind &&
                    item.Type != Items.MysteriesOfTheWind &&
                    item.Type != Items.SoulOfSylph &&
                    item.Type != Items.MagicSoulOfSylph && 
                    item.Type != Items.MonsterBlood &&
                    item.Type != Items.BloodPotion &&
                    item.Type != Items.AngelWing && 
                    item.Type != Items.DarkMatter && 
                    item.Type != Items.WeirdGlowingRock &&
                    item.Type != Items.GoldenStone &&
                    item.Type != Items.FrozenAlloy &&
                    item.Type != Items.MagmaStone &&
                    item.Type != Items.RainbowOre &&
                    item.Type != Items.TransparentStone &&
                    item.Type != Items.ScrollKey &&
                    item.Type != Items.ScrollOfBeginnings &&
                    item.Type != Items.ScrollOfTrialsHelp &&
                    item.Type != Items.ScrollOfTrialsInfinite &&
                    item.Type != Items.SparkOfEmpathy &&
                    item.Type != Items.SparkOfGenius &&
                    item.Type != Items.SparkOfPassion &&
                    item.Type != Items.Honey)
                {
                    // The two runes count as craftable only once the D4_2 boss is beaten; continue
                    // skips just the craftable add, because the item was already added to the
                    // catalog.
                    if (!unlocked &&
                        (item.Type == Items.DemonicRune ||
                        item.Type == Items.HolyRune))
                        continue;

                    CraftableItems.Add(item);
                }
            }

            // Sorting happens once, after all lines are read; types without a SortId case sort to
            // the front with key 0.
            CraftableItems = CraftableItems.OrderBy(x => x.SortId).ToList();

            // AllItems is swapped in only at the end, so while the loop runs, readers still see
            // the previous catalog or an empty one.
            AllItems = alles;
            // Chocolate is appended with a type and name but no description, and it is not added
            // to CraftableItems. If the file also lists Chocolate, Init's FirstOrDefault finds the
            // parsed entry first and this one is never used.
            AllItems.Add(new Item() { Type = Items.Chocolate, Name = "Chocolate" });

        }
    }
}
