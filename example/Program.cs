// The start: does the host's part for the game's scripts. Registers the scenes, opens the Menu, then reads
// commands from standard input, one a line, runs frames, feeds input and clicks, and prints what the game does.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        EngineHost.LoadScene("Menu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            if (!Host.Run(line))
            {
                break;
            }
        }
    }
}
