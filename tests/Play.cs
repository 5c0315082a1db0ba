using StandIn;
using UnityEngine;
using VoxelEngine.Persistence;

/// <summary>
/// Starts the game as the example does, in a fresh scene, for the tests.
/// </summary>
public static class Play
{
    public static SceneBuilder start(GenerationType generateFrom = GenerationType.noise, Texture2D heightmap = null, int chunkCount = 1, int frames = 5)
    {
        // The game's statics outlive a scene, so they start afresh here, as in a new run of the program.
        MapGenerator.isMapBusy = false;
        MapGenerator.isMapLoaded = false;
        PersistenceManager.saveObjects.Clear();
        SceneBuilder scene = SceneBuilder.Build(generateFrom, heightmap, chunkCount);
        Engine.Run(frames);
        return scene;
    }

    /// <summary>
    /// Runs lines of an input file, as the example reads them.
    /// </summary>
    public static void run(params string[] lines)
    {
        Host.run(lines);
    }
}
