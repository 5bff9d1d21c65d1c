using System;
using UnityEngine;

/// <summary>
/// Starts the game at Scene_Logo and reads the player's commands, one a line, printing the screen
/// after each. Ends at the end of input, on "quit", or when the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Start();
        Console.Write(Game.Screen());
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            if (!Game.Do(line)) Console.WriteLine("commands: wait S, tap, click NAME [N], key escape, select R,C R,C R,C, show, quit");
            Console.Write(Game.Screen());
        }
        PlayerPrefs.Save();
    }
}
