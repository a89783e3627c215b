// The host's part: opens the first scene (or the scene named by the argument), then runs the typed commands,
// one a line, until input ends or the game quits.
using System;
using UnityEngine;

Scenes.Open(args.Length > 0 ? args[0] : "FirstScene");
string line;
// Stops at the end of input, or as soon as a frame has called Application.Quit, which sets
// Player.quit.
while (!Player.quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Each command runs one frame unless it sets its own count. Show, the help text and rejected
    // input set 0, so nothing advances.
    int frames = 1;
    try
    {
        switch (words.Length > 0 ? words[0] : "")
        {
            case "frames":
                frames = int.Parse(words[1]);
                break;
            case "key":
                // The optional count both holds the key and runs that many frames. For example,
                // key Space 3 runs three frames with Space held, and Space is pressed down only in
                // the first.
                frames = words.Length > 2 ? int.Parse(words[2]) : 1;
                Input.Press(Enum.Parse<KeyCode>(words[1]), frames);
                break;
            case "scroll":
                Input.Scroll(float.Parse(words[1]));
                break;
            case "click":
                Player.Click(Scenes.Find(words[1]));
                break;
            case "hit":
                Player.Contact(Scenes.LiveSpike(), Scenes.Find(words[1]));
                break;
            case "show":
                Scenes.Show();
                frames = 0;
                break;
            default:
                Console.WriteLine("commands: frames N | key NAME [N] | scroll +1|-1 | click OBJECT | hit BALL | show");
                frames = 0;
                break;
        }
    }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
    {
        // A missing argument, a bad number, an unknown key name, an unknown object or no live
        // spike all land here. The message is printed and the loop goes on.
        Console.WriteLine(e.Message);
        frames = 0;
    }
    for (int i = 0; i < frames && !Player.quit; i++)
    {
        Player.Frame();
    }
}
