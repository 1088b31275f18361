// The host example's entry: reads commands, one a line, from standard input or from the file given as argument.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using TextReader commands = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            new Player(Console.Out).Run(commands);
            return 0;
        }
    }
}
