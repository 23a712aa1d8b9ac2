// The start: does the Unity player's part. Builds the scenes, loads Home, then runs typed commands
// one a line until quit, the end of input or Application.Quit.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            string[] size = args[0].Split('x');
            Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), false);
        }
        Scenes.Register();
        SceneManager.LoadScene("Home");
        Host.Step();
        Console.WriteLine(Player.Show());
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Player.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        // A normal quit writes PlayerPrefs, as Unity does.
        Host.Quit();
    }
}
