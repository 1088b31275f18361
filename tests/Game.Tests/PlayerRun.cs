using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game the README's way, through the Player, and returns what it printed.</summary>
    public static class PlayerRun
    {
        /// <summary>Where the tests' saves go, unless a test sets its own.</summary>
        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseTestDataPath()
        {
            Environment.SetEnvironmentVariable("GAME_DATA", DataPath);
        }

        /// <summary>Runs the commands, then lets the test drive the same Player before it quits.</summary>
        public static string Run(string commands, Action<Player.Player> then = null)
        {
            StringWriter output = new StringWriter();
            Player.Player player = new Player.Player(output);
            player.Run(new StringReader(commands), then == null);
            if (then != null)
            {
                then(player);
                player.Execute("quit");
            }

            return output.ToString();
        }
    }
}
