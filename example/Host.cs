// Does Unity's part for the example: feeds the input file to the frame loop, a line at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;

public static class Host
{
    /// <summary>
    /// Runs one line of an input file: "show" prints the text screen, "bench" adds the test bench
    /// (VoxelTesting) to the running scene, "#" starts a comment, and any other line is a frame count
    /// followed by what is held during those frames: key and button names (Tab, LeftShift, Fire1,
    /// Interact, ...), axes as Name=value (Horizontal, Vertical, MouseX, MouseY) and Scroll=value.
    /// </summary>
    public static void runLine(string line)
    {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "show")
        {
            Console.Write(TextScreen.Render());
            return;
        }
        if (words[0] == "bench")
        {
            new UnityEngine.GameObject("Test bench").AddComponent<VoxelTesting>();
            return;
        }
        List<string> held = new List<string>();
        Dictionary<string, float> axes = new Dictionary<string, float>();
        float scroll = 0;
        for (int i = 1; i < words.Length; i++)
        {
            string[] pair = words[i].Split('=');
            if (pair.Length == 1)
            {
                held.Add(pair[0]);
                continue;
            }
            float value = float.Parse(pair[1], CultureInfo.InvariantCulture);
            if (pair[0] == "Scroll")
            {
                scroll = value;
            }
            else
            {
                axes[pair[0].Replace("Mouse", "Mouse ")] = value;
            }
        }
        InputState.Set(held, axes, scroll);
        Engine.Run(int.Parse(words[0]));
    }

    public static void run(IEnumerable<string> lines)
    {
        foreach (string line in lines)
        {
            runLine(line);
        }
        InputState.Set(new string[0], new Dictionary<string, float>(), 0);
    }
}
