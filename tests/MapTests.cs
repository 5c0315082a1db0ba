/*
 * Checks that the meshed terrain matches the generator's heights, that a heightmap and a walking
 * player bring in more chunks, and the index, depth and noise conversions. groundUnder casts a ray
 * down from y = 80 and requires a hit on a collider tagged MapChunk. generationHeight adds the
 * generator's fraction to its integer height before scaling by the voxel side length.
 */
using StandIn;
using UnityEngine;
using VoxelEngine.Persistence;
using Xunit;

public class MapTests
{
    static RaycastHit groundUnder(float x, float z)
    {
        // The ray is 200 long, so it reaches from 80 down to -120.
        Assert.True(Physics.Raycast(new Vector3(x, 80, z), Vector3.down, out RaycastHit hit, 200));
        Assert.Equal("MapChunk", hit.collider.tag);
        return hit;
    }

    static float generationHeight(float x, float z)
    {
        Vector3Int index = HelperFunctions.worldPointToGlobalIndexPoint(new Vector3(x, 0, z));
        int height = MapGenerator.instance.getGenerationHeight(index, out float fraction);
        // A height of 7 with a fraction of 0.4 and a side of 0.5 gives 3.7 world units.
        return (height + fraction) * MapGenerator.voxelSideLength;
    }

    [Fact]
    public void theStartMeshesNoiseTerrainInChunksColouredByDepth()
    {
        SceneBuilder scene = Play.start();
        foreach (Vector2 column in new[] { new Vector2(3.5f, 4f), new Vector2(-5f, 2.5f), new Vector2(6f, -7.5f) })
        {
            // The meshed ground must lie within half a unit of the generated height at each
            // column.
            Assert.InRange(groundUnder(column.x, column.y).point.y - generationHeight(column.x, column.y), -0.5f, 0.5f);
        }

        MapChunk chunk = MapGenerator.instance.chunksMap[Vector3Int.zero];
        Assert.True(chunk.GetComponent<MeshFilter>().sharedMesh.triangles.Length > 0);
        Assert.Equal(0.5f, chunk.GetComponent<Renderer>().material.GetFloatArray("_tileSize")[1]);
        // the red channel holds the material of each voxel, by its depth under the surface
        int surface = MapGenerator.instance.getGenerationHeight(new Vector3Int(6, 0, 6), out float fraction);
        Texture3D colors = chunk.voxelMesh.voxelData.voxelColors;
        // The red channel is scaled by 256 and rounded to recover the material byte; two voxels
        // under the surface must carry the depth-2 material.
        Assert.Equal(scene.mapProfile.getMaterialByDepth(2), Mathf.RoundToInt(colors.GetPixel(6, surface - 2, 6).r * 256));
        // One voxel above the surface carries the depth-0 material.
        Assert.Equal(scene.mapProfile.getMaterialByDepth(0), Mathf.RoundToInt(colors.GetPixel(6, surface + 1, 6).r * 256));
    }

    [Fact]
    public void aHeightmapRaisesTheGroundUnderItsBrightPart()
    {
        Play.start(GenerationType.heightMap, SceneBuilder.splitHeightmap());
        // the bright half reaches into the chunk layer above, which streams in
        for (int i = 0; i < 150 && !Physics.Raycast(new Vector3(1, 80, 8), Vector3.down, 60); i++)
        {
            Engine.Frame();
        }
        Assert.True(groundUnder(1, 8).point.y > groundUnder(12, 8).point.y + 10);
    }

    [Fact]
    public void chunksStreamInAroundTheWalkingPlayer()
    {
        SceneBuilder scene = Play.start();
        Vector3Int ahead = new Vector3Int(-3, 0, 0);
        // Before walking, the chunk at (-3, 0, 0) is either absent or not yet generated.
        Assert.False(MapGenerator.instance.chunksMap.TryGetValue(ahead, out MapChunk far) && far.hasBeenGenerated);
        // turn left and run towards -x
        Play.run("1 MouseX=-6", "200 Vertical=1 LeftShift");

        Vector3 position = scene.player.transform.position;
        Assert.True(position.x < -16);
        // Finds the chunk holding the ground under the player after the run.
        Vector3Int under = HelperFunctions.getChunkIDFromWorldPoint(groundUnder(position.x, position.z).point);
        Assert.True(MapGenerator.instance.chunksMap[under].hasBeenGenerated);
        Assert.True(MapGenerator.instance.chunksMap[ahead].hasBeenGenerated);
        Assert.True(scene.player.GetComponent<CharacterController>().isGrounded);
    }

    [Fact]
    public void chunksOfAFractionalSizeSitSideBySide()
    {
        Play.start();
        // a map whose configuration has 31 voxels of 0.5 to a chunk
        PersistenceManager.saveObjects.Clear();
        // The new object is not stored here; loadMap reads PersistenceManager.saveObjects on the
        // next line, which the test expects this object to have entered.
        new MapGeneratorData(GenerationType.noise) { voxelQuantityOption = 31 };
        MapGenerator.instance.loadMap(PersistenceManager.saveObjects);
        Play.run("40");
        Assert.True(MapGenerator.instance.chunksMap.Count > 1);
        // 31 voxels × 0.5 gives 15.5 per chunk: key (1, 0, -2) must sit at (15.5, 0, -31).
        Assert.All(MapGenerator.instance.chunksMap, pair => Assert.Equal((Vector3)pair.Key * 15.5f, pair.Value.transform.position));
    }

    [Fact]
    public void indexPointsChunksAndDepthsConvert()
    {
        // These statics are set directly; these conversions need no scene.
        MapGenerator.voxelQuantity = 32;
        MapGenerator.voxelSideLength = 0.5f;
        MapGenerator.mapChunkSize = 16;
        // Floor division by 32 turns -1 into chunk -1, 31 into 0 and 32 into 1.
        Assert.Equal(new Vector3Int(-1, 0, 1), HelperFunctions.getChunkIDFromIndexPoint(new Vector3Int(-1, 31, 32)));
        // The local index is the remainder in 0..31: -1 becomes 31 and 32 becomes 0.
        Assert.Equal(new Vector3Int(31, 31, 0), HelperFunctions.globalToLocalIndexPoint(new Vector3Int(-1, 31, 32)));
        // With 16 world units to a chunk, -0.1 falls in chunk -1 and 15.9 in chunk 0.
        Assert.Equal(new Vector3Int(-1, 0, 0), HelperFunctions.getChunkIDFromWorldPoint(new Vector3(-0.1f, 15.9f, 0)));
        // Local 1 in chunk 1 gives 32 + 1 = 33.
        Assert.Equal(new Vector3Int(33, 0, 0), HelperFunctions.localToGlobalIndexPoint(new Vector3Int(1, 0, 0), new Vector3Int(1, 0, 0)));
        // Dividing by 0.5 gives 2.8, -2.2 and 0.4, which round to 3, -2 and 0.
        Assert.Equal(new Vector3Int(3, -2, 0), HelperFunctions.worldPointToGlobalIndexPoint(new Vector3(1.4f, -1.1f, 0.2f)));

        MapProfile profile = ScriptableObject.CreateInstance<MapProfile>();
        profile.voxelMaterial.AddRange(new byte[] { 4, 5, 6 });
        profile.materialThickness.AddRange(new[] { 2, 5, 1 });
        // The thicknesses of 2, 5 and 1 cover depths 0 to 1, 2 to 6 and 7. A negative depth gives
        // the first material, and any depth past 7 keeps the last.
        Assert.Equal(new byte[] { 4, 4, 5, 5, 6, 6 }, new[] { profile.getMaterialByDepth(-3), profile.getMaterialByDepth(1),
            profile.getMaterialByDepth(2), profile.getMaterialByDepth(6), profile.getMaterialByDepth(7), profile.getMaterialByDepth(50) });

        for (int x = -200; x < 200; x += 7)
        {
            Assert.InRange(Noise.LandscapeNoise(x, x * 3, 50, 25), 0, 27.5f);
        }
    }
}
