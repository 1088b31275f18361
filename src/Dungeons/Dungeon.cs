/*
 * Holds one dungeon run's settings, progress and display text, and saves a fixed subset of them as
 * keyed values converted to base64. Serialize writes twelve values under the keys "a" to "l", and
 * Deserialize reads the same keys back, clamping the four difficulties to 0–10 and a negative
 * party index to 0. UpdateDuration adds elapsed milliseconds and rebuilds DescriptionWithTime each
 * time it runs, setting an overtime reward multiplier once the run has outlasted TotalDuration.
 * TargetRooms turns TotalDuration into a room count, with a separate formula for the tower types.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Text;

namespace Assets.Scripts.Dungeons
{
    public partial class Dungeon : Serializer
    {
        /// <summary>
        /// Elapsed milliseconds, grown by UpdateDuration and compared against TotalDuration to
        /// decide whether the run is finished.
        /// </summary>
        public CDouble CurrentDuration = 0;
        public CDouble TotalDuration = 1;
        public string Name = "";
        public string Description = "";
        public CDouble Rooms = 0;
        public CDouble MaxMonsters = 0;
        public DungeonTypes Type = DungeonTypes.NewbieGround;
        public int TargetDepth;
        public int Depth = 1;
        public int DurationFloors = 1;
        public int DurationRooms = 1;
        /// <summary>
        /// Zero means no seed has been chosen yet; Serialize replaces zero with a fresh value
        /// before writing.
        /// </summary>
        public int RandomState;
        public int PartyIndex;
        /// <summary>
        /// Per-depth difficulties read by GetDifficulty for depths 1 to 4; clamped to 0–10 on load.
        /// </summary>
        public int DifficultyD1;
        public int DifficultyD2;
        public int DifficultyD3;
        public int DifficultyD4;
        public int RandomStateEvents;
        public int Floor;
        public Elements Element;
        private Dungeon CurrentDungeon;
        public string DungeonLog = "";
        public string RewardText = "";
        public string DescriptionWithTime = "";
        public List<ElementWithChance<DungeonMonster>> Monsters = new List<ElementWithChance<DungeonMonster>>();
        public List<ElementWithChance<DungeonMonster>> BossMonsters = new List<ElementWithChance<DungeonMonster>>();
        public List<ElementWithChance<Trap>> Traps = new List<ElementWithChance<Trap>>();
        public List<ElementWithChance<DungeonEvent>> Events = new List<ElementWithChance<DungeonEvent>>();
        public DungeonResult Result = new DungeonResult();
        public List<DungeonResult> AllResults = new List<DungeonResult>();
        /// <summary>
        /// Reset to 1 on every UpdateDuration call and raised only while the run is overtime,
        /// within 1 to 2.
        /// </summary>
        public CDouble OverTimeDurationMulti = 1;
        public int LeftOverRoomsAfterDied;
        public SpecialBosses SpecialBoss;
        public static bool FoolRightName;
        public string TotalSummary = "";
        public string SpecialBossInfo = "";
        public DungeonMonster BossMonster;
        private CDouble SupporterDamageMulti = 1;
        public string SupporterBarrierText = "";
        public static List<Dungeon> Newbie;
        public static List<Dungeon> Scrapyard;
        public static List<Dungeon> WaterTemple;
        public static List<Dungeon> Volcano;
        public static List<Dungeon> Forest;
        public static List<Dungeon> Mountain;
        public static List<Dungeon> ChallengeDungeons;

        public Dungeon()
        {
        }

        /// <summary>
        /// Only the twelve serialized fields are filled from the string; all other fields keep
        /// their initial values.
        /// </summary>
        public Dungeon(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            // Fixing the seeds at save time means a later load restores the same seeds instead of
            // drawing new ones.
            if (RandomState == 0)
            {
                RandomState = Helper.Conv.GetRandomState();
            }

            if (RandomStateEvents == 0)
            {
                RandomStateEvents = Helper.Conv.GetRandomState();
            }

            var result = new StringBuilder();

            // The one-letter keys must match those read in Deserialize; changing a key or its
            // value type breaks loading of saved strings.
            Helper.Conv.AppendValue(result, "a", (int)Type);
            Helper.Conv.AppendValue(result, "b", CurrentDuration.Serialize());
            Helper.Conv.AppendValue(result, "c", TotalDuration.Serialize());
            Helper.Conv.AppendValue(result, "d", TargetDepth);
            Helper.Conv.AppendValue(result, "e", RandomState);
            Helper.Conv.AppendValue(result, "f", PartyIndex);
            Helper.Conv.AppendValue(result, "g", DifficultyD1);
            Helper.Conv.AppendValue(result, "h", DifficultyD2);
            Helper.Conv.AppendValue(result, "i", DifficultyD3);
            Helper.Conv.AppendValue(result, "j", RandomStateEvents);
            Helper.Conv.AppendValue(result, "k", Floor);
            Helper.Conv.AppendValue(result, "l", DifficultyD4);

            return Helper.Conv.ToBase64(result.ToString(), "Dungeon");
        }

        public void Deserialize(string base64String)
        {
            // Empty input is only logged; parsing still goes ahead.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Dungeon.Deserialize with empty value!");
            }

            var stringParts = Helper.Conv.StringPartsFromBase64(base64String, "Dungeon");

            Type = (DungeonTypes)Helper.Conv.getIntFromParts(stringParts, "a");
            CurrentDuration = Helper.Conv.getCDoubleFromParts(stringParts, "b");
            TotalDuration = Helper.Conv.getCDoubleFromParts(stringParts, "c");
            TargetDepth = Helper.Conv.getIntFromParts(stringParts, "d");
            RandomState = Helper.Conv.getIntFromParts(stringParts, "e");
            PartyIndex = Helper.Conv.getIntFromParts(stringParts, "f");
            DifficultyD1 = Helper.Conv.getIntFromParts(stringParts, "g");
            DifficultyD2 = Helper.Conv.getIntFromParts(stringParts, "h");
            DifficultyD3 = Helper.Conv.getIntFromParts(stringParts, "i");
            RandomStateEvents = Helper.Conv.getIntFromParts(stringParts, "j");
            Floor = Helper.Conv.getIntFromParts(stringParts, "k");
            DifficultyD4 = Helper.Conv.getIntFromParts(stringParts, "l");
            // Stored difficulties outside 0–10 are pulled back into range, so GetDifficulty and
            // the description never show larger values.
            DifficultyD1 = Check.MinMax(DifficultyD1, 0, 10);
            DifficultyD2 = Check.MinMax(DifficultyD2, 0, 10);
            DifficultyD3 = Check.MinMax(DifficultyD3, 0, 10);
            DifficultyD4 = Check.MinMax(DifficultyD4, 0, 10);

            if (PartyIndex < 0)
            {
                PartyIndex = 0;
            }
        }

        public override string ToString()
        {
            return Name + ", Rooms: " + Rooms + ", MaxMonsters: " + MaxMonsters;
        }

        public int TargetRooms(GameState state)
        {
            if (IsInfinityTower())
            {
                // Tower room count: with TotalDuration 3,610,000 and the statistic at 0, this is
                // 3,600,000 / 3,600,000 = 1 before ToNextInt; each point of the statistic shortens
                // the divisor by 1000 ms, giving more rooms for the same duration.
                return ((TotalDuration - 10000) / ((CDouble)3600000 - state.Statistic.HighestGodDayNoRebirthChallenge * (CDouble)1000)).ToNextInt();
            }

            // With 3000 ms per room, a TotalDuration of 60,000 gives 20 rooms.
            return ((TotalDuration) / (TimeForOneRoom(state))).ToInt();
        }

        public bool IsInfinityTower()
        {
            return Type == DungeonTypes.ElementalTower
                   || Type == DungeonTypes.WaterTower
                   || Type == DungeonTypes.FireTower
                   || Type == DungeonTypes.EarthTower
                   || Type == DungeonTypes.WindTower
                   || Type == DungeonTypes.NeutralTower;
        }

        /// <summary>
        /// Any depth other than 1 to 4 yields difficulty 0.
        /// </summary>
        public int GetDifficulty(int depth)
        {
            int difficulty = 0;
            if (depth == 1)
            {
                difficulty = DifficultyD1;
            }

            if (depth == 2)
            {
                difficulty = DifficultyD2;
            }

            if (depth == 3)
            {
                difficulty = DifficultyD3;
            }

            if (depth == 4)
            {
                difficulty = DifficultyD4;
            }

            // Clamped again because the fields are public and may change after loading.
            difficulty = Check.MinMax(difficulty, 0, 10);

            return difficulty;
        }

        /// <summary>
        /// Passes the drop multiplier to every normal and boss monster so their stat descriptions
        /// reflect it.
        /// </summary>
        public void Init(double dropMulti)
        {
            for (int i = 0; i < Monsters.Count; i++)
            {
                Monsters[i].Element.SetStatsDescription(dropMulti);
            }

            for (int i = 0; i < BossMonsters.Count; i++)
            {
                BossMonsters[i].Element.SetStatsDescription(dropMulti);
            }
        }

        public void UpdateDuration(CDouble ms)
        {
            CurrentDuration += ms;
            // Resetting first means the multiplier only exceeds 1 while the overtime branch below
            // sets it.
            OverTimeDurationMulti = 1;
            if (IsInfinityTower())
            {
                // Tower runs describe their starting floor; other runs list target depth and the
                // four difficulties.
                DescriptionWithTime = Description + "\n" + "Your team starts in floor " + Floor + ".\n";
            }
            else
            {
                DescriptionWithTime = Description + "\n" + "Your team goes into depth " + TargetDepth + ", difficulties: " + DifficultyD1 + "/" + DifficultyD2 + "/" + DifficultyD3 + "/" + DifficultyD4 + ".\n";
            }

            if (TotalDuration < CurrentDuration)
            {
                DescriptionWithTime += "The dungeon was finished " + Helper.Conv.MsToGuiText((CurrentDuration - TotalDuration).ToLong()) + " ago.";

                // Overtime counted toward the bonus is capped at TotalDuration, so the ratio below
                // never exceeds 1.
                var until = CurrentDuration - TotalDuration;
                if (TotalDuration < until)
                {
                    until = TotalDuration;
                }

                // Example: TotalDuration 10,000 and CurrentDuration 15,000 give until 5,000 and a
                // ratio of 0.5; with ChpDungeonTime 40, multi is 120, so OverTimeDurationMulti
                // becomes 1.2.
                var multi = 100 + (until / TotalDuration) * (App.State.Ext.ChpDungeonTime);
                // Under the NRDC challenge no overtime bonus is applied or shown.
                if (multi > 0 && App.State.Statistic.Challenge != ChallengeType.NRDC)
                {
                    OverTimeDurationMulti = Check.MinMax(multi * (CDouble)0.01, 1, 2);
                    DescriptionWithTime += "\nFinishing now would give " + multi.ToGuiText(false, 2) + "% of the rewards and consume " + multi.ToGuiText(false, 2) + "% consumables.";
                }
            }
            else
            {
                // Not yet finished: the text shows the remaining time, TotalDuration minus
                // CurrentDuration.
                if (IsInfinityTower())
                {
                    DescriptionWithTime += "The dungeon is finished in " + Helper.Conv.MsToGuiText((TotalDuration - CurrentDuration).ToLong());
                }
                else
                {
                    DescriptionWithTime += "The dungeon is finished in " + Helper.Conv.MsToGuiText((TotalDuration - CurrentDuration).ToLong());
                }
            }
        }

        public static CDouble TimeForOneRoom(GameState state)
        {
            // Every room takes a fixed 3000 ms; the state argument is not read.
            return 3000;
        }
    }
}
