using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The host's part: builds scene "Main", runs the frames and turns typed commands into touches and button presses.
if (args.Length > 0)
{
    UnityEngine.Random.InitState(int.Parse(args[0]));
}
MainScene.Load();
PlayerLoop.Frame();
Console.WriteLine(MainScene.Describe());
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.FirstOrDefault())
    {
        case "start":
            GameManager.instance.pressedStartBTN();
            break;
        case "tap":
            Input.touchCount = 1;
            break;
        case "wait" when words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds):
            for (int i = 1; i < MathF.Round(seconds * 60); i++)
            {
                PlayerLoop.Frame();
            }
            break;
        case "restart":
            // The scene is built again at the end of this frame; its scripts start on the next.
            GameManager.instance.restartGame();
            PlayerLoop.Frame();
            break;
        default:
            Console.WriteLine("unknown command; use start, tap, wait S or restart");
            continue;
    }
    PlayerLoop.Frame();
    Console.WriteLine(MainScene.Describe());
}
