/*
 * Checks saving and loading through the F5 and F9 keys, and through PersistenceManager's resource,
 * save and load calls. freshFolders points Paths at a new temporary folder and returns the save
 * file path expected under it, so no earlier save is found. logOf swaps Console.Out for a
 * StringWriter while lines or an action run, and restores it in finally even if the action throws.
 * The tests search the captured text for the save, load and error messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using StandIn;
using UnityEngine;
using VoxelEngine.Persistence;
using Xunit;

public class PersistenceTests
{
    static string freshFolders()
    {
        // A new Guid for each call keeps every test's folder apart.
        string folder = Path.Combine(Path.GetTempPath(), "persistence-" + Guid.NewGuid());
        Paths.persistentDataPath = Path.Combine(folder, "data");
        Paths.resources = Path.Combine(folder, "Resources");
        Directory.CreateDirectory(Paths.resources);
        return Path.Combine(Paths.persistentDataPath, "Data.map");
    }

    static Vector3 underGround(float x, float z)
    {
        // One unit below the floored ground height, so the point starts filled.
        return new Vector3(x, Mathf.Floor(SceneBuilder.groundHeight(x, z)) - 1, z);
    }

    static int valueAt(Vector3 point)
    {
        return MapGenerator.instance.getGlobalMapValue(Vector3Int.RoundToInt(point / MapGenerator.voxelSideLength)).getValue();
    }

    static string logOf(params string[] lines)
    {
        return logOf(() => Play.run(lines));
    }

    static string logOf(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void aDigBeforeSavingIsBackAfterLoadingAndOneAfterIsGone()
    {
        string file = freshFolders();
        Play.start();
        Vector3 before = underGround(8, 12), after = underGround(4, 12);
        MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.standardDrawConfiguration, before, 2, 0);
        // Three frames let the first dig land before F5 saves.
        Assert.Contains("File Saved at " + file, logOf("3", "1 F5", "1"));
        MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.standardDrawConfiguration, after, 2, 0);
        Play.run("3");
        Assert.Equal(0, valueAt(after));
        MapChunk oldChunk = MapGenerator.instance.chunksMap[Vector3Int.zero];
        Assert.Contains("File Loaded from " + file, logOf("1 F9", "1"));
        // Unity's overloaded == reports a destroyed object as null, so loading must have replaced
        // the old chunk object.
        Assert.True(oldChunk == null);
        // The dig made before saving is back, and the one after it is undone.
        Assert.Equal(0, valueAt(before));
        Assert.Equal(MarchingCubes.maxValue, valueAt(after));
        Assert.True(MapGenerator.instance.chunksMap[Vector3Int.zero].GetComponent<MeshFilter>().sharedMesh.vertexCount > 0);
    }

    // Play.start begins as a new run of the program would: a chunk's save key follows its chunk id, so a later run's
    // chunk can't take the key of a loaded one.
    [Fact]
    public void aNewRunLoadsTheEarlierMapWalksOnSavesAndAThirdRunHasAllOfIt()
    {
        freshFolders();
        Play.start();
        Play.run("1 F5");
        int firstCount = MapGenerator.instance.chunksMap.Count;
        Play.start();
        string log = logOf("1 F9", "1");
        // Moves the player 40 units along -z so new chunks stream in before the second save.
        GameObject.FindGameObjectWithTag("Player").transform.position += new Vector3(0, 0, -40);
        log += logOf("30", "1 F5", "1");
        List<Vector3Int> saved = MapGenerator.instance.chunksMap.Keys.ToList();
        Assert.True(saved.Count > firstCount);
        // Every chunk entry must be keyed "MapChunk" followed by its ChunkID.
        Assert.All(PersistenceManager.saveObjects, pair => Assert.True(!(pair.Value is MapChunkData chunk) || pair.Key == "MapChunk" + chunk.ChunkID));
        Play.start();
        log += logOf("1 F9", "1");
        // The third run's loaded chunks must all be among those saved.
        Assert.Subset(MapGenerator.instance.chunksMap.Keys.ToHashSet(), saved.ToHashSet());
        GameObject.FindGameObjectWithTag("Player").transform.position += new Vector3(40, 0, 0);
        log += logOf("30");
        // Walking further after the third load must log no exception.
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void loadingWithoutASaveKeepsTheMapResourcesLoadByNameAndNoOtherTypeLoads()
    {
        string file = freshFolders();
        Play.start();
        MapChunk chunk = MapGenerator.instance.chunksMap[Vector3Int.zero];
        int count = MapGenerator.instance.chunksMap.Count;
        // Without a save file, F9 logs an error and the map keeps its chunk object and count.
        Assert.Contains("[error] No file at path: " + file, logOf("1 F9", "1"));
        Assert.True(chunk != null && MapGenerator.instance.chunksMap[Vector3Int.zero] == chunk);
        Assert.Equal(count, MapGenerator.instance.chunksMap.Count);
        Play.run("1 F5", "1");
        // The save is copied into Resources as a .bytes file and loaded by its name without the
        // extension.
        File.Copy(file, Path.Combine(Paths.resources, "shipped.bytes"));
        var shipped = (Dictionary<string, persistentData>)PersistenceManager.loadResource("shipped");
        Assert.IsType<MapGeneratorData>(shipped["MapGenerator"]);
        // The save holds one MapChunkData for each chunk in the map.
        Assert.Equal(count, shipped.Values.OfType<MapChunkData>().Count());
        object missing = null;
        Assert.Contains("[error] No file called missing was found.", logOf(() => missing = PersistenceManager.loadResource("missing")));
        Assert.Null(missing);
        // a file that holds another type than a save's is refused
        PersistenceManager.save(new System.Collections.ArrayList(), file);
        // A file holding an ArrayList instead of a save's dictionary is refused by throwing.
        Assert.Throws<SerializationException>(() => PersistenceManager.load(file));
    }
}
