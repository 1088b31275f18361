using System.IO;
using System.Text;
using Assets.Scripts.Gui;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Holds the running game and the start settings, and saves and loads it. All layout is made
    /// for a 960 x 600 screen and scaled per axis by WidthMulti and HeightMulti.
    /// </summary>
    public static partial class App
    {
        public static GameState State;
        public static Platform CurrentPlatform;
        public static float WidthMulti = 1;
        public static float HeightMulti = 1;
        public static bool EnableOfflineCalc = true;
        public static bool SyncWithOnlineSave;

        public static CDouble PetFreeExpMulti = 1;
        public static CDouble PatreonDungeonExpMulti = 1;
        public static CDouble CraftingSpeedMulti = 1;
        public static CDouble BaalPowerMulti = 1;

        /// <summary>
        /// The save: the serialized game on the first line, its fingerprint on the second.
        /// </summary>
        public static string SavePath => Path.Combine(Application.persistentDataPath, "save.txt");

        public static void UpdateResolutionInfo()
        {
            WidthMulti = Screen.width / 960f;
            HeightMulti = Screen.height / 600f;
        }

        /// <summary>
        /// Asks the event server for the current event, then loads the save when asked to and
        /// there is one, else starts a new game.
        /// </summary>
        public static void Init(bool loadSave)
        {
            UpdateStats.LoadEvent();
            LoadTables();
            if (loadSave && File.Exists(SavePath))
            {
                LoadGameState();
            }
            else
            {
                State = new GameState();
                State.Init();
            }
        }

        private static bool tablesLoaded;

        /// <summary>
        /// Loads the game's tables once, items first: monsters carry item loot, and dungeons carry
        /// monsters and events.
        /// </summary>
        private static void LoadTables()
        {
            if (tablesLoaded)
            {
                return;
            }

            Item.InitAllItems();
            PetEquip.InitBaseEquip();
            DungeonMonster.InitAllMonsters();
            DungeonEvent.InitAllEvents();
            Dungeon.InitDungeons();
            Dungeon.InitChallengeDungeons();
            PetCard.InitAllCards();
            tablesLoaded = true;
        }

        public static void SaveGameState()
        {
            State.LastSaveTime = UpdateStats.CurrentTimeMillis();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(SavePath, new[] { State.Serialize(), Vertifier.GenerateVertifierFromGameState(State) });
        }

        /// <summary>
        /// Loads the save and checks it against its fingerprint; the part that no longer matches
        /// is logged. The time since the save counts as offline time, and with offline progress
        /// on the game is advanced by it.
        /// </summary>
        public static void LoadGameState()
        {
            string[] lines = File.ReadAllLines(SavePath);
            State = new GameState();
            State.Deserialize(lines[0]);
            State.Init();
            Vertifier saved = Vertifier.FromString(lines[1]);
            if (!saved.VertifyData(Vertifier.FromString(Vertifier.GenerateVertifierFromGameState(State))))
            {
                Log.Error("The save does not match its fingerprint.");
            }

            long offlineMs = UpdateStats.CurrentTimeMillis() - State.LastSaveTime;
            if (offlineMs > 0)
            {
                State.Statistic.TimeOffline += offlineMs / 1000;
                if (EnableOfflineCalc)
                {
                    StringBuilder offlineText = new StringBuilder();
                    State.Fishing.OfflineCalc(State, offlineMs, offlineText);
                    State.UpdateDuration(offlineMs, true);
                    if (offlineText.Length > 0)
                    {
                        GuiBase.ShowBigMessage(offlineText.ToString().Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new rebirth (isChallenge: one a challenge start makes). A running challenge
        /// counts it, and the day challenges that add up their rebirths keep what this one reached.
        /// The rebirth is counted; divinity, the creations and their gods, the monuments, mights,
        /// trainings, skills and fights, P.Baal of this rebirth, the lucky draw multipliers, the UBV4
        /// fights (from the first tier, a running fight ends), the multiverse level, the Space Dim
        /// tracks (the light clones stay; with Rebirth Spread on they are spread over the tracks)
        /// and the time since rebirth start again; all clones are freed and the shadow clones come
        /// back to their cap.
        /// </summary>
        public static void Rebirth(bool isChallenge)
        {
            Statistic stats = State.Statistic;
            if (stats.Challenge != ChallengeType.None)
            {
                stats.RebirthsAfterChallenge++;
                stats.RebirthsAfterUAC++;
                if (stats.Challenge == ChallengeType.DMVC)
                {
                    stats.LastMultiverseLevels.Add(State.Multiverse.Level.ToInt());
                }

                if (stats.Challenge == ChallengeType.DMC)
                {
                    stats.DMCMightGained += stats.TotalMightThisRebirth(State);
                }

                if (stats.Challenge == ChallengeType.DNDC)
                {
                    stats.DayNoDivChallengeMonuments += stats.DNDCMonumentPoints(State);
                }
            }

            State.PremiumBoni.Rebirth(State);
            Multiplier multi = State.Multiplier;
            multi.DrawMultiBattle = 1;
            multi.DrawMultiCreating = 1;
            multi.DrawMultiMystic = 1;
            multi.DrawMultiPhysical = 1;
            State.Divinity = 0;
            foreach (Creation creation in State.AllCreations)
            {
                creation.count = 0;
                creation.GodToDefeat.IsDefeated = false;
            }

            foreach (Monument monument in State.AllMonuments)
            {
                monument.Level = 0;
                monument.Upgrade.Level = 0;
                monument.CurrentDuration = 0;
            }

            foreach (Might might in State.AllMights)
            {
                might.Level = 0;
            }

            foreach (Training training in State.AllTrainings)
            {
                training.Level = 0;
                training.CurrentDuration = 0;
            }

            foreach (Skill skill in State.AllSkills)
            {
                skill.Level = 0;
                skill.CurrentDuration = 0;
            }

            foreach (Fight fight in State.AllFights)
            {
                fight.Level = 0;
                fight.CurrentDuration = 0;
            }

            State.PrinnyBaal.Level = 1;
            BattleUBV4 ubv4 = State.UBV4Battle;
            ubv4.CancelFighting();
            ubv4.ClonesTarget = 0;
            ubv4.LightClones = 0;
            ubv4.CurrentTier = 1;
            ubv4.UBHPLeft = 0;
            ubv4.AllBeaten = false;
            ubv4.Init(State);
            State.Multiverse.Level = 0;
            State.Multiverse.CurrentDuration = 0;
            State.Multiverse.IsPaid = false;
            State.Multiverse.ShouldUpdateText = true;
            State.RemoveAllClones(false);
            State.SpaceDim.RemoveLCs(State);
            foreach (SpaceDimElement element in State.SpaceDim.Elements)
            {
                element.Level = 0;
                element.CurrentDuration = 0;
                element.Init(State.SpaceDim, State);
            }

            if (State.GameSettings.SpaceDimSpread)
            {
                State.SpaceDim.SpreadLCs(State, true);
            }

            State.Clones.Count = State.Clones.MaxShadowClones;
            State.Clones.MaxShadowClonesRebirth = 0;
            stats.TotalRebirths++;
            State.RTI.Rebirth(State, State.Statistic.TimePlayedSinceRebirth / 60000);
            State.Statistic.TimePlayedSinceRebirth = 0;
        }

        public static void OpenWebsite(string url)
        {
            Application.OpenURL(url);
        }
    }
}
