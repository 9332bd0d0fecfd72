// Starts the game as the engine would: registers its two scenes, loads the menu, runs the frame
// loop and takes typed commands from standard input.
using System;
using UnityEngine;

class Program
{
    static void Main()
    {
        Scenes.Register();
        Host.SetPrefsFile("savanna.prefs.json");
        Host.Start();
        Host.Step();
        Console.WriteLine("African Savanna. Type help for the commands.");
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Commands.Execute(line)) break;
        Application.Quit();
    }
}
