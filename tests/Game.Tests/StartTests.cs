/*
 * Runs the start screen through the scripted player and checks its texts, the two setting toggles,
 * the two banner links and the path from Play into the main scene through quit.
 */
using Assets.Scripts.Data;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartScreenShowsAdviceNotesPlayAndToggles()
        {
            string output = PlayerRun.Run("screen\n");

            Assert.Contains("Label \"This game offers an online save", output);
            Assert.Contains("<b>Version notes</b>", output);
            Assert.Contains("- \"Play\" continues your saved game.", output);
            Assert.Contains("Button \"Play\"", output);
            Assert.Contains("Toggle \"Enable Offline progress\"", output);
            Assert.Contains("Toggle \"Sync with online save\"", output);
        }

        [Fact]
        public void TogglesFlipTheirSettings()
        {
            // Each setting is given the opposite of what the assert expects, so a single click on
            // each is shown to flip it.
            App.EnableOfflineCalc = true;
            App.SyncWithOnlineSave = false;

            PlayerRun.Run("click Enable Offline progress\nclick Sync with online save\n");

            Assert.False(App.EnableOfflineCalc);
            Assert.True(App.SyncWithOnlineSave);
        }

        [Fact]
        public void BannersOpenTheirAddresses()
        {
            string output = PlayerRun.Run("click 6\nclick 8\n");

            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=de.zenrenix.itrtg", output);
            Assert.Contains("OpenURL https://discord.gg/r2u6VNU", output);
        }

        [Fact]
        public void PlayStartsAGameInTheMainSceneAndQuitEndsThere()
        {
            // With no game in memory, the assert shows that Play creates one.
            App.State = null;

            string output = PlayerRun.Run("click Play\nscreen\nquit\n");

            Assert.NotNull(App.State);
            Assert.Contains("scene 1 loaded: Assets.Scripts.Gui.MainUi", output);
            // The output's line endings are normalised first, so that "quit" is checked as the
            // last echoed command on either line-ending style.
            Assert.EndsWith("> quit\n", output.Replace("\r", ""));
            Assert.True(System.IO.File.Exists(App.SavePath));
        }
    }
}
