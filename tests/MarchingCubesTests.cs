/*
 * Checks the marching-cubes step on a single cube with one full corner. drawnTriangles, shared
 * with the editing tests, walks triangleList in threes and keeps only triangles with three
 * different vertex indices. The assembly attribute runs all test classes one at a time, since they
 * share static map state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MarchingCubesTests
{
    internal static List<int[]> drawnTriangles(VoxelMeshData data)
    {
        List<int[]> triangles = new List<int[]>();
        for (int i = 0; i < data.triangleList.Count; i += 3)
        {
            int[] triangle = { data.triangleList[i], data.triangleList[i + 1], data.triangleList[i + 2] };
            // A triple such as {4, 4, 7} is degenerate and is skipped.
            if (triangle.Distinct().Count() == 3)
            {
                triangles.Add(triangle);
            }
        }
        return triangles;
    }

    [Fact]
    public void oneFullCornerGivesOneTriangleAroundItThatGoesWhenTheCornerEmpties()
    {
        VoxelMeshData data = new VoxelMeshData(new List<Vector3>());
        byte[] values = new byte[8];
        values[0] = MarchingCubes.maxValue;
        MarchingCubes.GenerateVoxelMesh(Vector3Int.zero, data, values);

        int[] triangle = Assert.Single(drawnTriangles(data));
        Vector3 a = data.vertexList[triangle[0]], b = data.vertexList[triangle[1]], c = data.vertexList[triangle[2]];
        float side = MapGenerator.voxelSideLength;
        foreach (Vector3 vertex in new[] { a, b, c })
        {
            // each vertex lies on one of the three edges that leave corner 0
            Assert.Equal(2, new[] { vertex.x, vertex.y, vertex.z }.Count(v => v == 0));
            // Strictly between 0 and one side length, so each vertex lies inside its edge and not
            // on a corner.
            Assert.True(vertex.magnitude > 0 && vertex.magnitude < side);
        }
        // the face looks away from the full corner, to the empty side
        Assert.True(Vector3.Dot(Vector3.Cross(b - a, c - a), a) > 0);

        // The same data is reused with every corner empty, so the earlier triangle must be gone.
        MarchingCubes.GenerateVoxelMesh(Vector3Int.zero, data, new byte[8]);
        Assert.Empty(drawnTriangles(data));
    }
}
