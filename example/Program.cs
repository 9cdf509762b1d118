/*
 * Starts the scenes at a screen size taken from --width and --height (750 by 1334 if absent), then
 * feeds each standard-input line to Commands until a command returns false or input ends.
 */
using System;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int width = 750;
            int height = 1334;
            // The bound i + 1 < args.Length skips a flag given last with no value after it.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--width") width = int.Parse(args[i + 1]);
                if (args[i] == "--height") height = int.Parse(args[i + 1]);
            }
            Scenes.Start(width, height, Array.IndexOf(args, "--show-old-objects") >= 0);
            Commands commands = new Commands(Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!commands.Run(line))
                {
                    return;
                }
            }
            // Sent at end of input so the engine is quit there too.
            commands.Run("quit");
        }
    }
}
