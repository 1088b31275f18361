using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game the README's way, through the Player, and returns what it printed.</summary>
    public static class PlayerRun
    {
        public static string Run(string commands)
        {
            StringWriter output = new StringWriter();
            new Player.Player(output).Run(new StringReader(commands));
            return output.ToString();
        }
    }
}
