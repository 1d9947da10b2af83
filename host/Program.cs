// The start: registers the game's scenes with the engine stand-in, loads the first one, and plays the
// typed commands (one a line on standard input) as a player's taps, swipes, text and keys.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Printed for any command word that is not listed, and nothing else happens for that line.
    /// </summary>
    const string Help = "commands: tap X Y | tap NAME | swipe X1 Y1 X2 Y2 | type TEXT | back | wait SECONDS | pause | resume | screen | quit";

    /// <summary>
    /// Registers the scenes, loads the first one and steps one Engine.Frame before reading any
    /// input. It then reads lines until input ends, Application.QuitRequested is set or Play
    /// returns false. Blank lines and lines starting with '#' are skipped, and every other line is
    /// echoed with "&gt; " before it is played. Main returns 0 however the loop ends.
    /// </summary>
    public static int Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(Scenes.First);
        Engine.Frame();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Play(line)) break;
        }
        return 0;
    }

    /// <summary>Plays one command; false to stop.</summary>
    public static bool Play(string line)
    {
        string[] word = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (word[0])
        {
            case "tap":
                // Coordinates are used only when the second word parses as a number, as in "tap
                // 120 40". Otherwise the whole rest of the line after "tap " is the name, so "tap
                // Play Button" looks up "Play Button".
                if (word.Length == 3 && IsNumber(word[1])) Input.Tap(new Vector2(Number(word[1]), Number(word[2])));
                else
                {
                    Vector2? point = ScreenPrint.Find(line.Substring(4).Trim());
                    if (point == null) { Console.WriteLine("nothing named " + line.Substring(4).Trim() + " on the screen"); return true; }
                    Input.Tap(point.Value);
                }
                break;
            case "swipe":
                Input.Swipe(new Vector2(Number(word[1]), Number(word[2])), new Vector2(Number(word[3]), Number(word[4])), 0.15f);
                break;
            case "type": Input.Type(line.Length > 5 ? line.Substring(5) : ""); break;
            case "back": Input.PressKey(KeyCode.Escape); break;
            // Returns at once because RunFor has already stepped the frames, so the settling loop
            // below is skipped.
            case "wait": RunFor(Number(word[1])); return true;
            case "pause": Engine.SetPaused(true); break;
            case "resume": Engine.SetPaused(false); break;
            // Prints the screen without stepping any frame.
            case "screen": Console.Write(ScreenPrint.Print()); return true;
            case "quit": return false;
            default: Console.WriteLine(Help); return true;
        }
        while (Input.Busy && !Application.QuitRequested) Engine.Frame();
        Engine.Frame();
        return true;
    }

    static void RunFor(float seconds)
    {
        // Runs one frame per FrameTime until the seconds are covered. With a FrameTime of 0.25,
        // "wait 1" runs four frames (t = 0, 0.25, 0.5 and 0.75), and "wait 0" runs none.
        for (float t = 0; t < seconds && !Application.QuitRequested; t += Engine.FrameTime) Engine.Frame();
    }

    /// <summary>
    /// Both helpers use the invariant culture, so "1.5" parses the same whatever the machine's
    /// locale.
    /// </summary>
    static bool IsNumber(string s) { float f; return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
