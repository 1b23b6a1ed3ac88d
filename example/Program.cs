using System;
using UnityEngine;

/// <summary>
/// The game's start: loads the menu and plays it from the commands on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScenes.Register();
        CommandRunner runner = new CommandRunner();
        runner.Load("MainMenuScene");

        string line;

        while (!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            runner.Execute(line);
        }
    }
}
