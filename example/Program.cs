// The start: `dotnet run --project example`. Opens the menu and reads commands from standard input until
// it ends or the game quits; quitting writes PlayerPrefs, as Unity does.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var host = new Host(Console.Out);
        host.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            host.Execute(line);
        Application.Quit();
    }
}
