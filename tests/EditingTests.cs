using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class EditingTests
{
    static Vector3Int index(Vector3 point) => Vector3Int.RoundToInt(point / MapGenerator.voxelSideLength);
    static VoxelValue at(Vector3Int point) => MapGenerator.instance.getGlobalMapValue(point, false);
    static int[] trianglesOf(int x, int y, int z) => MapGenerator.instance.chunksMap[new Vector3Int(x, y, z)].GetComponent<MeshFilter>().sharedMesh.triangles;

    [Fact]
    public void inEditModeAFire1ClickAddsASphereAndAFire2ClickDigsItAway()
    {
        SceneBuilder scene = Play.start();
        Transform camera = scene.player.transform.GetChild(0);
        Play.run("20", "1 Tab", "1 Alpha3", "1");
        Assert.Contains("State: Modify in Air", TextScreen.Render());
        Vector3Int brush = index(camera.position + camera.forward * 4);
        int[] before = trianglesOf(0, 0, 0);
        Play.run("1 Fire1", "5");
        Assert.Equal((MarchingCubes.maxValue, 3), (at(brush).getValue(), (int)at(brush).material));
        Assert.NotEqual(before, trianglesOf(0, 0, 0));
        Play.run("1 Fire2", "5");
        Assert.Equal(0, at(brush).getValue());
    }

    [Fact]
    public void theShapeDrawersCuboidFillsItsBoxAndFinishedDrawingFiresOnce()
    {
        SceneBuilder scene = Play.start(frames: 0);
        int finished = 0;
        scene.shapeDrawer.finishedDrawing.AddListener(() => finished++);
        Play.run("30");
        Assert.Equal(1, finished);
        Vector3 center = scene.shapeDrawer.transform.position, half = scene.shapeDrawer.dimensions / 2;
        Assert.Equal(MarchingCubes.maxValue, at(index(center + half * 0.9f)).getValue());
        Assert.Equal(2, at(index(center - half * 0.9f)).material);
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
        drawer.collectAllChanges = true;
        Vector3 border = new Vector3(16, Mathf.Floor(SceneBuilder.groundHeight(16, 8)) - 1, 8);
        drawer.DrawSphere(VoxelDrawing.drawConfigurationWithCall, border, 2, 0);
        Play.run("3");
        Assert.NotEqual(left, trianglesOf(0, 0, 0));
        Assert.NotEqual(right, trianglesOf(1, 0, 0));
        Assert.Contains(index(border), emptied);
        Assert.Equal(0, drawer.totalChangedMapCubes[index(border)].getValue());
        // Without the zero event configured, nothing is reported; single voxels land at their world point.
        emptied.Clear();
        drawer.DrawSingleVoxel(VoxelDrawing.standardDrawConfiguration, border, MarchingCubes.maxValue, 1);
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
        Assert.Equal(9, circle.area.Count);
        Assert.Equal(1, circle.area.First(p => p.position == Vector3.zero).influence);
        Assert.Equal(25, new Stencil(2, 2, true).area.Count);
        Assert.Equal(0, new Stencil(2, 2).area.Min(p => p.position.y));
        Assert.Equal(9, new Stencil(0, 0, true).area.Count);
        Assert.Equal((255, 0), (new VoxelValue(0, 300).getValue(), new VoxelValue(0, -5).getValue()));

        // Points on a chunk's lower faces are shared with the chunks below them.
        MapGenerator.voxelQuantity = 32;
        Assert.Empty(HelperFunctions.getSamePointInDifferentChunks(Vector3Int.zero, new Vector3Int(3, 4, 5)));
        Assert.Equal(new Vector3Int(32, 4, 5), HelperFunctions.getSamePointInDifferentChunks(Vector3Int.zero, new Vector3Int(0, 4, 5))[new Vector3Int(-1, 0, 0)]);
        Assert.Equal(7, HelperFunctions.getSamePointInDifferentChunks(Vector3Int.one, new Vector3Int(32, 32, 32)).Count);
    }

    [Fact]
    public void sphereFillingNeverLowersAndDiggingEmpties()
    {
        Play.start(frames: 20);
        Vector3 ground = new Vector3(4, Mathf.Floor(SceneBuilder.groundHeight(4, 4)) - 1, 4);
        MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.standardDrawConfiguration, ground, 2, 200, 1);
        Play.run("3");
        Assert.Equal((MarchingCubes.maxValue, 1), (at(index(ground)).getValue(), (int)at(index(ground)).material));
        MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.standardDrawConfiguration, ground, 2, 0);
        Play.run("3");
        Assert.Equal(0, at(index(ground)).getValue());
    }

    [Fact]
    public void marchingCubesSharesVerticesAndFacesTheEmptySide()
    {
        VoxelMeshData data = new VoxelMeshData(new List<Vector3>());
        MarchingCubes.GenerateVoxelMesh(Vector3Int.zero, data, Enumerable.Repeat(MarchingCubes.maxValue, 8).ToArray());
        MarchingCubes.GenerateVoxelMesh(Vector3Int.one, data, new byte[8]);
        Assert.Empty(data.triangleList);
        // The lower half full: a flat surface facing up, whose vertices the neighbour along x reuses.
        byte[] half = { 255, 255, 255, 255, 0, 0, 0, 0 };
        MarchingCubes.GenerateVoxelMesh(Vector3Int.zero, data, half);
        Assert.Equal(2, data.triangleList.Count / 3);
        List<Vector3> v = data.vertexList;
        for (int t = 0; t < 6; t += 3)
        {
            Vector3 a = v[data.triangleList[t]], b = v[data.triangleList[t + 1]], c = v[data.triangleList[t + 2]];
            Assert.True(Vector3.Cross(b - a, c - a).y > 0);
        }
        MarchingCubes.GenerateVoxelMesh(Vector3Int.right, data, half);
        Assert.Equal(6, data.vertexList.Count);
    }
}
