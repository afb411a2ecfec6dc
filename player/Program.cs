// The console player: `Player [--data DIR] [--seed N] [--debug] [COMMAND-FILE]`; commands come from the
// file or, without one, from standard input, one a line.
using System;
using System.Collections.Generic;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        List<string> rest = new List<string>();
        PlayerOptions options = PlayerOptions.Parse(args, rest);
        GamePlayer player = new GamePlayer(options);
        player.Echo = Console.WriteLine;
        player.Start();
        if (rest.Count > 0)
        {
            using (StreamReader reader = new StreamReader(rest[0]))
            {
                player.RunAll(reader);
            }
        }
        else
        {
            player.RunAll(Console.In);
        }
        return 0;
    }
}
