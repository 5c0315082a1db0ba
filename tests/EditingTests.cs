/*
 * Drives the voxel editor through input lines and direct calls on the map's drawer, then reads
 * voxel values and chunk meshes back to check what each edit changed. The three static helpers
 * form a chain: one turns a world point into a global voxel index, one reads the map value there,
 * and one fetches a chunk's triangle array by chunk id. Most tests start a scene and let frames
 * run before drawing, so the chunks exist first. Triangle arrays are captured before an edit, so a
 * changed list shows that the chunk was remeshed.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class EditingTests
{
    /// <summary>
    /// Divides by the voxel side length and rounds to the nearest voxel: with a side of 0.5, the
    /// point (1.2, 0, 0) gives 2.4 and so index 2 on x.
    /// </summary>
    static Vector3Int index(Vector3 point) => Vector3Int.RoundToInt(point / MapGenerator.voxelSideLength);
    static VoxelValue at(Vector3Int point) => MapGenerator.instance.getGlobalMapValue(point, false);
    /// <summary>
    /// The dictionary indexer throws for a chunk id that is not in chunksMap, so callers ask only
    /// for chunks the started scene has made.
    /// </summary>
    static int[] trianglesOf(int x, int y, int z) => MapGenerator.instance.chunksMap[new Vector3Int(x, y, z)].GetComponent<MeshFilter>().sharedMesh.triangles;

    [Fact]
    public void inEditModeAFire1ClickAddsASphereAndAFire2ClickDigsItAway()
    {
        SceneBuilder scene = Play.start();
        Transform camera = scene.player.transform.GetChild(0);
        // The brush is set up here: Tab, then Alpha3, then Ctrl with scroll up.
        Play.run("20", "1 Tab", "1 Alpha3", "1 LeftControl Scroll=1", "1");
        string screen = TextScreen.Render();
        Assert.Contains("State: Modify in Air", screen);
        Assert.Contains("Amount: 255", screen); // Ctrl+scroll up stops at the top
        // Taken before the click, so the fill and the later dig are checked at the same voxel,
        // four units along the camera's forward.
        Vector3Int brush = index(camera.position + camera.forward * 4);
        // Mesh.triangles hands back a copy, so this array keeps the mesh as it was before the
        // edit.
        int[] before = trianglesOf(0, 0, 0);
        Play.run("1 Fire1", "5");
        // Expects the brush voxel full, with material 3, matching the Alpha3 key pressed earlier.
        Assert.Equal((MarchingCubes.maxValue, 3), (at(brush).getValue(), (int)at(brush).material));
        Assert.NotEqual(before, trianglesOf(0, 0, 0));
        Play.run("1 Fire2", "5");
        Assert.Equal(0, at(brush).getValue());
    }

    [Fact]
    public void theShapeDrawersCuboidFillsItsBoxAndFinishedDrawingFiresOnce()
    {
        // With no frames run yet, the listener is attached before drawing starts, so the one
        // finishedDrawing call is counted.
        SceneBuilder scene = Play.start(frames: 0);
        int finished = 0;
        scene.shapeDrawer.finishedDrawing.AddListener(() => finished++);
        Play.run("30");
        Assert.Equal(1, finished);
        Vector3 center = scene.shapeDrawer.transform.position, half = scene.shapeDrawer.dimensions / 2;
        // 0.9 of the half extent lands just inside the box, near its upper corner; the next check
        // uses the opposite corner.
        Assert.Equal(MarchingCubes.maxValue, at(index(center + half * 0.9f)).getValue());
        Assert.Equal(2, at(index(center - half * 0.9f)).material);
        // Half a unit past the +x face is outside the box and must stay empty.
        Assert.Equal(0, at(index(center + new Vector3(half.x + 0.5f, 0, 0))).getValue());
    }

    [Fact]
    public void drawsAcrossAChunkBorderRemeshBothChunksAndLandWhereAsked()
    {
        Play.start(frames: 20);
        VoxelDrawing drawer = MapGenerator.voxelDrawer;
        int[] left = trianglesOf(0, 0, 0), right = trianglesOf(1, 0, 0);
        List<Vector3Int> emptied = new List<Vector3Int>();
        drawer.cubeChangedToZero.AddListener((point, material) => emptied.Add(point));
        // Makes the drawer fill totalChangedMapCubes, which is read after the sphere lands.
        drawer.collectAllChanges = true;
        // x = 16 is the seam between the two chunks checked, and the point is one unit below the
        // floored ground height, so it starts filled.
        Vector3 border = new Vector3(16, Mathf.Floor(SceneBuilder.groundHeight(16, 8)) - 1, 8);
        // The configuration with call is what raises cubeChangedToZero for voxels the sphere
        // empties.
        drawer.DrawSphere(VoxelDrawing.drawConfigurationWithCall, border, 2, 0);
        Play.run("3");
        Assert.NotEqual(left, trianglesOf(0, 0, 0));
        Assert.NotEqual(right, trianglesOf(1, 0, 0));
        Assert.Contains(index(border), emptied);
        Assert.Equal(0, drawer.totalChangedMapCubes[index(border)].getValue());
        // Without the zero event configured, nothing is reported; single voxels land at their world point.
        emptied.Clear();
        drawer.DrawSingleVoxel(VoxelDrawing.standardDrawConfiguration, border, MarchingCubes.maxValue, 1);
        // The corners are given high then low, and the box spans 2 to 3 units above the border
        // point, so the point 2.5 above it lies inside.
        drawer.DrawCuboid(VoxelDrawing.standardDrawConfiguration, border + new Vector3(1, 3, 1), border + new Vector3(-1, 2, -1), 100, 2);
        Play.run("3");
        Assert.Empty(emptied);
        Assert.Equal(MarchingCubes.maxValue, at(index(border)).getValue());
        Assert.Equal(100, at(index(border + Vector3.up * 2.5f)).getValue());
    }

    [Fact]
    public void theRulesTheDrawingRestsOn()
    {
        // Stencils: a circle keeps the points strictly inside its radius, a rectangle spans -length..length.
        Stencil circle = new Stencil(2f);
        // Only the integer points with x² + y² < 4 remain: the centre, four neighbours and four
        // diagonals, which makes 9, while (±2, 0) fall out at exactly 4.
        Assert.Equal(9, circle.area.Count);
        Assert.Equal(1, circle.area.First(p => p.position == Vector3.zero).influence);
        // With the third argument the rectangle is centred: -2 to 2 on both axes gives 5 × 5 = 25
        // points.
        Assert.Equal(25, new Stencil(2, 2, true).area.Count);
        // Without it, the rectangle starts at y = 0 instead of being centred.
        Assert.Equal(0, new Stencil(2, 2).area.Min(p => p.position.y));
        Assert.Equal(9, new Stencil(0, 0, true).area.Count);
        // A rectangle's outline, the bounds of its loops, cuts at half strength.
        Stencil rectangle = new Stencil(2, 2);
        // (-2, 0) and (1, 4) lie on the outline and get 0.5; the inner point (0, 1) gets 1.
        Assert.Equal((0.5f, 0.5f, 1f), (rectangle.area.First(p => p.position == new Vector3(-2, 0)).influence, rectangle.area.First(p => p.position == new Vector3(1, 4)).influence, rectangle.area.First(p => p.position == new Vector3(0, 1)).influence));

        // Points on a chunk's lower faces are shared with the chunks below them.
        MapGenerator.voxelQuantity = 32;
        // No coordinate is 0, so the point lies on no lower face and no other chunk holds it.
        Assert.Empty(HelperFunctions.getSamePointInDifferentChunks(Vector3Int.zero, new Vector3Int(3, 4, 5)));
        // The key is the neighbour's offset, and in that chunk the same point has local x =
        // voxelQuantity.
        Assert.Equal(new Vector3Int(32, 4, 5), HelperFunctions.getSamePointInDifferentChunks(Vector3Int.zero, new Vector3Int(0, 4, 5))[new Vector3Int(-1, 0, 0)]);
        // All three coordinates sit on a face, so every combination of the three axes gives 2³ − 1
        // = 7 other chunks.
        Assert.Equal(7, HelperFunctions.getSamePointInDifferentChunks(Vector3Int.one, new Vector3Int(32, 32, 32)).Count);
    }

    [Fact]
    public void sphereFillingNeverLowersAValue()
    {
        Play.start(frames: 20);
        Vector3 ground = new Vector3(4, Mathf.Floor(SceneBuilder.groundHeight(4, 4)) - 1, 4);
        // Draws value 200 with material 1 over a voxel already full; the value stays at maxValue,
        // while the material becomes 1.
        MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.standardDrawConfiguration, ground, 2, 200, 1);
        Play.run("3");
        Assert.Equal((MarchingCubes.maxValue, 1), (at(index(ground)).getValue(), (int)at(index(ground)).material));
    }

    [Fact]
    public void theBenchsClickEmptiesTheFirstChunkAndKeepsOnlyTheTrianglesAlongItsFarBorders()
    {
        Play.start();
        // This is the first chunk in the dictionary's enumeration order.
        MapChunk chunk = MapGenerator.instance.chunksMap.Values.First();
        Play.run("bench", "1", "1 Fire1", "2");
        Assert.All(chunk.data.mapValues.Values, value => Assert.Equal(0, value.getValue()));
        // The cubes along the far borders read the neighbours' values; the screen counts the drawn triangles only.
        VoxelMeshData data = chunk.voxelMesh.voxelData;
        // With 32 voxels of 0.5, this is 15.5, the chunk's last voxel plane.
        float farBorder = (MapGenerator.voxelQuantity - 1) * MapGenerator.voxelSideLength;
        List<int[]> drawn = MarchingCubesTests.drawnTriangles(data);
        Assert.NotEmpty(drawn);
        foreach (int[] triangle in drawn)
        {
            // Each triangle has all three vertices on or past the far border on one axis; the
            // 0.001 absorbs float error.
            Assert.Contains(new[] { 0, 1, 2 }, axis => triangle.All(vertex => data.vertexList[vertex][axis] >= farBorder - 0.001f));
        }
        // drawnTriangles has already dropped repeated-vertex triangles, so the count compared with
        // the screen is of visible faces.
        Assert.Contains(" " + drawn.Count + " triangles", TextScreen.Render().Split('\n').First(line => line.Contains(chunk.name + " at ")));
    }
}
