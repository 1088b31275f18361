/*
 * Holds the adventure state of a save (the player character, the owned equipment, the chosen area
 * and its enemies) and turns the persisted part into a Base64 string and back. Only the area type,
 * the player and the owned equips are saved. Deserialize rebuilds those three, then Init restores
 * derived state such as the area list and CurrentArea. CreateNewEquip and SetId take new ids from
 * the owned list, and GetAvailableEquip and GetEquippedItem query that same list by slot.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.Adv
{
    public class Adventure : Serializer
    {
        /// <summary>
        /// Saved as an integer; CurrentArea is looked up from it in Init and SetArea.
        /// </summary>
        public Areas CurrentAreaType;
        /// <summary>
        /// Not saved, and null while CurrentAreaType is Areas.None, because Init never creates an
        /// area for None.
        /// </summary>
        public AdventureArea CurrentArea;
        public AdvBattleCharacter Player = new AdvBattleCharacter();
        /// <summary>
        /// The one list that ids, slot queries and saving all work from; after Deserialize the
        /// equipped items in Player.Equips are these same objects.
        /// </summary>
        public List<AdvEquip> OwnedEquips = new List<AdvEquip>();
        /// <summary>
        /// Replaced by an empty list whenever SetArea switches area.
        /// </summary>
        public List<AdvBattleCharacter> CurrentEnemies = new List<AdvBattleCharacter>();
        public List<AdventureArea> AllAreas = new List<AdventureArea>();
        public List<BattleAnim> DamageTexts = new List<BattleAnim>();
        public bool ShouldShowFirstLossMsg;

        public Adventure()
        {
            Init();
        }

        /// <summary>
        /// A null or empty string takes the new-player branch of Deserialize instead of being
        /// parsed.
        /// </summary>
        public Adventure(string base64String)
        {
            Deserialize(base64String);
        }


        public string Serialize()
        {
            var b = new StringBuilder();
            // Keys a, b and c must match the keys read in Deserialize.
            Conv.AppendValue(b, "a", (int)CurrentAreaType);
            Conv.AppendValue(b, "b", Player.Serialize());
            Conv.AppendList(b, OwnedEquips, "c");
            return Conv.ToBase64(b.ToString(), "Adventure");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                // new player
                Log.Error("Adventure.FromString with empty value!");
                CurrentAreaType = Areas.None;
                Player = new AdvBattleCharacter(AdvCharacterType.Player, 1);
                Init();
                return;
            }
            var parts = Conv.StringPartsFromBase64(base64String, "Adventure");
            CurrentAreaType = (Areas)Conv.getIntFromParts(parts, "a");
            Player = new AdvBattleCharacter(Conv.getStringFromParts(parts, "b"));
            // Pieces are split on '&' and empty ones are skipped, so an empty value or a trailing
            // separator adds no equips.
            var equips = Conv.getStringFromParts(parts, "c").Split('&');
            OwnedEquips = new List<AdvEquip>();
            foreach (var e in equips)
            {
                if (!string.IsNullOrEmpty(e))
                    OwnedEquips.Add(new AdvEquip(e));
            }
            // The player wears the owned equips themselves, not the copies saved with the player.
            Player.Equips = OwnedEquips.Where(x => x.EquippedSlot != AdvEquipSlot.None).ToList();
            // init everything!
            Init();
        }

        /// <summary>
        /// The area list is built only while it is empty, so calling Init again keeps the existing
        /// AdventureArea objects and only re-points CurrentArea.
        /// </summary>
        public void Init()
        {
            Player.Type = AdvCharacterType.Player;
            // A level below 1, such as 0, is raised to 1 before Player.Init runs.
            if (Player.Level < 1)
                Player.Level = 1;
            Player.Init();
            if (AllAreas.Count == 0)
            {
                // Adds one AdventureArea per enum value except None, in enum order.
                foreach (Areas area in Enum.GetValues(typeof(Areas)).Cast<Areas>().ToList())
                {
                    if (area != Areas.None)
                        AllAreas.Add(new AdventureArea(area));
                }

            }
            CurrentArea = AllAreas.FirstOrDefault(x => x.Type == CurrentAreaType);
        }

        public AdvEquip CreateNewEquip(AdvEquips type, AdvPrefixes quality, AdvBattleStats baseStats)
        {
            var e = new AdvEquip();
            e.Type = type;
            e.Quality = quality;
            e.BaseStats = baseStats;
            // The id must be set before e.Init runs; the new equip is returned but not added to
            // OwnedEquips.
            SetId(e);
            e.Init();
            return e;
        }

        /// <summary>
        /// The new id is one more than the highest owned id, not the count. With owned ids 1, 2 and
        /// 5 the new id is 6, and with no owned equips it is 1. The equip is not added here, so two
        /// calls before adding give the same id.
        /// </summary>
        public void SetId(AdvEquip equip)
        {
            if (OwnedEquips.Count == 0)
            {
                equip.EquipId = 1;
                return;
            }
            var sorted = OwnedEquips.OrderBy(x => x.EquipId).ToList();
            int last = sorted.Last().EquipId;
            equip.EquipId = last + 1;
        }

        /// <summary>
        /// return a list of all owned equips that fit the given slot
        /// if AdvEquipSlot.None
        ///     => return all owned equips
        /// if AdvEquipSlot.MainHand or AdvEquipSlot.OffHand
        ///     => also return equips of AdvEquipSlot.Weapon
        /// if AdvEquipSlot.Accessory1 or AdvEquipSlot.Accessory2
        ///     => also return equips of AdvEquipSlot.Accessory
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        public List<AdvEquip> GetAvailableEquip(AdvEquipSlot slot)
        {
            var list = new List<AdvEquip>();
            foreach (var e in OwnedEquips)
            {
                // Exact slot matches always pass. A MainHand request also gets Weapon equips,
                // while an OffHand equip is returned only for OffHand or None.
                if (slot == AdvEquipSlot.None || e.Slot == slot)
                    list.Add(e);
                else
                {
                    if (slot == AdvEquipSlot.MainHand || slot == AdvEquipSlot.OffHand)
                    {
                        if (e.Slot == AdvEquipSlot.Weapon)
                        {
                            list.Add(e);
                            continue;
                        }
                    }
                    if (slot == AdvEquipSlot.Accessory1 || slot == AdvEquipSlot.Accessory2)
                    {
                        if (e.Slot == AdvEquipSlot.Accessory)
                            list.Add(e);
                    }
                }
            }
            return list;
        }

        public AdvEquip GetEquippedItem(AdvEquipSlot slot)
        {
            // Returns the first owned equip worn in that slot, or null when nothing is worn there.
            return OwnedEquips.FirstOrDefault(x => x.EquippedSlot == slot);
        }

        public void SetArea(Areas type)
        {
            CurrentEnemies = new List<AdvBattleCharacter>();
            CurrentAreaType = type;
            // First throws when no area has this type, so Areas.None is not a valid argument here.
            CurrentArea = AllAreas.First(x => x.Type == type);
        }

        public void UpdateDuration(long ms, GameState state)
        {

        }
    }



}
