// The example host: builds the game's scene and runs the frame loop on an input file.
// Usage: Example <input file> [--heightmap]   (--heightmap generates the terrain from a heightmap
// whose left half is white and right half black, plus noise)
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !File.Exists(args[0]))
        {
            Console.Error.WriteLine("usage: Example <input file> [--heightmap]");
            return 2;
        }
        if (Array.IndexOf(args, "--heightmap") > 0)
        {
            SceneBuilder.Build(GenerationType.heightMap, SceneBuilder.splitHeightmap());
        }
        else
        {
            SceneBuilder.Build();
        }
        Host.run(File.ReadLines(args[0]));
        return 0;
    }
}
