/*
 * The start: builds the game as Unity would load it, then reads commands from standard input, one a line
 * (see GameHost), e.g.  printf 'show\ntap OnClickPlay\nwait 2\nshow\nquit\n' | dotnet run --project example
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameHost.Build();
        for (string line; !Engine.HasQuit && (line = Console.ReadLine()) != null;) GameHost.Run(line);
        if (!Engine.HasQuit) GameHost.Run("quit");
    }
}
