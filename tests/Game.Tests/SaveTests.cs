/*
 * Checks that a game survives quitting and loading, that offline time advances a loaded game only
 * when the switch is on, and that an edited save still loads while the log names the mismatch.
 * Each test instance points the game's data folder at its own temporary directory. Dispose puts
 * the shared folder back and deletes the instance's own.
 */
using System;
using System.IO;
using Assets.Scripts.Data;
using Xunit;

namespace Game.Tests
{
    public class SaveTests : IDisposable
    {
        /// <summary>
        /// A new folder for each instance, so a save written by one test is never loaded by
        /// another.
        /// </summary>
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

        public SaveTests()
        {
            Environment.SetEnvironmentVariable("GAME_DATA", dataPath);
            App.EnableOfflineCalc = true;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_DATA", PlayerRun.DataPath);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        /// <summary>Rewrites the game line of the save with the saved state changed, keeping its fingerprint.</summary>
        private static void EditSave(Action<GameState> edit)
        {
            // Only the first line is rewritten; the rest, including the fingerprint, stay as they
            // were.
            string[] lines = File.ReadAllLines(App.SavePath);
            GameState state = new GameState();
            state.Deserialize(lines[0]);
            edit(state);
            lines[0] = state.Serialize();
            File.WriteAllLines(App.SavePath, lines);
        }

        [Fact]
        public void QuitSavesAndPlayLoadsTheSameGame()
        {
            PlayerRun.Run("click Play\nwait 90\nquit\n");

            string output = PlayerRun.Run("click Play\nscreen\n");

            // The 90 seconds waited before quitting come back as play time after loading.
            Assert.Contains("Time played: 00:01:30", output);
        }

        [Fact]
        public void OfflineProgressAdvancesTheLoadedGameOnlyWhenOn()
        {
            App.Init(false);
            App.SaveGameState();
            EditSave(state => state.LastSaveTime -= 3600000);

            App.EnableOfflineCalc = false;
            App.Init(true);
            // With the switch off, the hour is recorded in TimeOffline, at least 3600, but none of
            // it is played.
            Assert.Equal(0, App.State.Statistic.TimePlayedSinceRebirth.ToInt());
            Assert.True(App.State.Statistic.TimeOffline >= 3600);

            App.EnableOfflineCalc = true;
            App.Init(true);
            // With it on, the hour, 3600000, is played into TimePlayedSinceRebirth while
            // TimePlayed stays 0.
            Assert.True(App.State.Statistic.TimePlayedSinceRebirth >= 3600000);
            Assert.Equal(0, App.State.Statistic.TimePlayed.ToInt());
        }

        [Fact]
        public void AnEditedSaveLoadsAndTheLogNamesThePartThatNoLongerMatches()
        {
            App.Init(false);
            App.SaveGameState();
            EditSave(state => state.Divinity = 1000);

            string output = PlayerRun.Run("click Play\n");

            // The saved 0 and the new 1000 are both reported, yet the edited value is the one
            // loaded.
            Assert.Contains("Clones are invalid! Saved:0,", output);
            Assert.Contains("new: 1000,", output);
            Assert.Equal(1000, App.State.Divinity.ToInt());
        }
    }
}
