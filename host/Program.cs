// The host: does the engine's part for the game, as Unity would. Starts in MainMenu (or the scene
// named on the command line) and plays the commands read from standard input, one a line.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var game = new Game(args.Length > 0 ? args[0] : null);
        Console.Write(game.Started);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(game.Run(line));
        }
    }
}
