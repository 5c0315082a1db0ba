using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marching cubes: turns the eight corner values of one cube into triangles and keeps them in a chunk's VoxelMeshData.
///
/// A corner is solid when its value is at least targetValue. The triangles of each of the 256 corner cases are derived
/// once at class load: the surface crosses each face of the cube in short segments, which are chained into closed loops
/// and triangulated. A face with two diagonal solid corners always cuts each solid corner off on its own, so two
/// cubes sharing that face draw the same segments and the surface closes between them.
/// </summary>
public static class MarchingCubes
{
    /// <summary>
    /// The value of a completely filled voxel.
    /// </summary>
    public const byte maxValue = 255;

    /// <summary>
    /// The surface threshold: corners at or above it are solid, corners below it are empty.
    /// </summary>
    public const byte targetValue = 128;

    /// <summary>
    /// Vertex positions are keyed to this many decimal places, key = RoundToInt(position * 10^vertexPosAccuracy).
    /// </summary>
    public const int vertexPosAccuracy = 3;

    /// <summary>
    /// The eight corners of a cube, relative to its lowest corner; bit i of a cube's state is corner i.
    /// </summary>
    public static readonly int[,] vertexOffset =
    {
        {0, 0, 0}, {1, 0, 0}, {1, 0, 1}, {0, 0, 1},
        {0, 1, 0}, {1, 1, 0}, {1, 1, 1}, {0, 1, 1}
    };

    private static readonly float keyScale = Mathf.Pow(10, vertexPosAccuracy);

    // The twelve edges as (lower corner, upper corner), and the edge between two corners.
    private static readonly int[,] edgeCorners = new int[12, 2];
    private static readonly int[,] edgeOfCorners = new int[8, 8];
    // The faces each edge lies on, bit axis * 2 + side.
    private static readonly int[] edgeFaces = new int[12];

    // The triangles of each case, three edge indices each.
    private static readonly int[][] caseTriangles = new int[256][];

    static MarchingCubes()
    {
        int edgeCount = 0;
        for (int a = 0; a < 8; a++)
        {
            for (int b = 0; b < 8; b++)
            {
                edgeOfCorners[a, b] = -1;
            }
        }
        for (int a = 0; a < 8; a++)
        {
            for (int b = a + 1; b < 8; b++)
            {
                if (cornerDistance(a, b) != 1) continue;
                bool aIsLower = vertexOffset[a, 0] + vertexOffset[a, 1] + vertexOffset[a, 2] < vertexOffset[b, 0] + vertexOffset[b, 1] + vertexOffset[b, 2];
                edgeCorners[edgeCount, 0] = aIsLower ? a : b;
                edgeCorners[edgeCount, 1] = aIsLower ? b : a;
                edgeOfCorners[a, b] = edgeCount;
                edgeOfCorners[b, a] = edgeCount;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (vertexOffset[a, axis] == vertexOffset[b, axis]) edgeFaces[edgeCount] |= 1 << (axis * 2 + vertexOffset[a, axis]);
                }
                edgeCount++;
            }
        }

        for (int cubeCase = 0; cubeCase < 256; cubeCase++)
        {
            caseTriangles[cubeCase] = buildCase(cubeCase);
        }
    }

    #region Case table

    private static int cornerDistance(int a, int b)
    {
        return Mathf.Abs(vertexOffset[a, 0] - vertexOffset[b, 0]) + Mathf.Abs(vertexOffset[a, 1] - vertexOffset[b, 1]) + Mathf.Abs(vertexOffset[a, 2] - vertexOffset[b, 2]);
    }

    private static Vector3 cornerPosition(int corner)
    {
        return new Vector3(vertexOffset[corner, 0], vertexOffset[corner, 1], vertexOffset[corner, 2]);
    }

    private static Vector3 edgeMidpoint(int edge)
    {
        return (cornerPosition(edgeCorners[edge, 0]) + cornerPosition(edgeCorners[edge, 1])) * 0.5f;
    }

    /// <summary>
    /// Traces the surface segments on the six faces of the cube for one case, chains them into loops and splits each
    /// loop into triangles whose normal Cross(b-a, c-a) points from solid to empty.
    /// </summary>
    private static int[] buildCase(int cubeCase)
    {
        // next[e] is the edge the surface boundary runs to from edge e.
        int[] next = new int[12];
        for (int i = 0; i < 12; i++) next[i] = -1;

        for (int axis = 0; axis < 3; axis++)
        {
            for (int side = 0; side < 2; side++)
            {
                // The four corners of the face in order around it.
                List<int> face = new List<int>();
                for (int c = 0; c < 8; c++)
                {
                    if (vertexOffset[c, axis] == side) face.Add(c);
                }
                int[] ring = new int[4];
                ring[0] = face[0];
                face.RemoveAt(0);
                for (int i = 1; i < 4; i++)
                {
                    int found = face.Find(c => cornerDistance(c, ring[i - 1]) == 1);
                    ring[i] = found;
                    face.Remove(found);
                }

                Vector3 outward = Vector3.zero;
                outward[axis] = side == 1 ? 1 : -1;

                int solidCount = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (isSolid(cubeCase, ring[i])) solidCount++;
                }
                if (solidCount == 0 || solidCount == 4) continue;

                for (int i = 0; i < 4; i++)
                {
                    int corner = ring[i];
                    int before = ring[(i + 3) % 4];
                    int after = ring[(i + 1) % 4];
                    if (!isSolid(cubeCase, corner)) continue;
                    if (solidCount == 2 && !isSolid(cubeCase, before) && !isSolid(cubeCase, after))
                    {
                        // Two diagonal solid corners: each is cut off on its own.
                        addSegment(next, edgeOfCorners[before, corner], edgeOfCorners[corner, after], corner, outward);
                    }
                    else if (!isSolid(cubeCase, before))
                    {
                        // The solid corners form one run on this face, starting at this corner; the segment runs from
                        // its first to its last crossing.
                        int last = i;
                        while (isSolid(cubeCase, ring[(last + 1) % 4])) last = (last + 1) % 4;
                        addSegment(next, edgeOfCorners[before, corner], edgeOfCorners[ring[last], ring[(last + 1) % 4]], corner, outward);
                    }
                }
            }
        }

        List<int> triangles = new List<int>();
        bool[] used = new bool[12];
        for (int start = 0; start < 12; start++)
        {
            if (next[start] == -1 || used[start]) continue;
            List<int> loop = new List<int>();
            for (int e = start; !used[e]; e = next[e])
            {
                used[e] = true;
                loop.Add(e);
            }
            triangulateLoop(loop, triangles);
        }
        return triangles.ToArray();
    }

    /// <summary>
    /// Splits a loop into triangles (keeping its winding) so that as few inner edges as possible join two points on
    /// the same face of the cube, and no triangle lies flat in a face, where it would double the neighbouring cube's
    /// surface. Found by the usual cheapest-triangulation search over the loop, which has at most twelve points.
    /// </summary>
    private static void triangulateLoop(List<int> loop, List<int> triangles)
    {
        int n = loop.Count;
        int[,] cost = new int[n, n];
        int[,] split = new int[n, n];
        for (int length = 2; length < n; length++)
        {
            for (int i = 0; i + length < n; i++)
            {
                int j = i + length;
                cost[i, j] = int.MaxValue;
                for (int k = i + 1; k < j; k++)
                {
                    if ((edgeFaces[loop[i]] & edgeFaces[loop[k]] & edgeFaces[loop[j]]) != 0) continue;
                    if (cost[i, k] == int.MaxValue || cost[k, j] == int.MaxValue) continue;
                    int total = cost[i, k] + cost[k, j] + innerEdgeCost(loop, i, k) + innerEdgeCost(loop, k, j);
                    if (total < cost[i, j])
                    {
                        cost[i, j] = total;
                        split[i, j] = k;
                    }
                }
            }
        }
        addTriangles(loop, split, 0, n - 1, triangles);
    }

    private static int innerEdgeCost(List<int> loop, int i, int j)
    {
        if (j == i + 1) return 0;
        return (edgeFaces[loop[i]] & edgeFaces[loop[j]]) != 0 ? 1 : 0;
    }

    private static void addTriangles(List<int> loop, int[,] split, int i, int j, List<int> triangles)
    {
        if (j - i < 2) return;
        int k = split[i, j];
        addTriangles(loop, split, i, k, triangles);
        triangles.Add(loop[i]);
        triangles.Add(loop[k]);
        triangles.Add(loop[j]);
        addTriangles(loop, split, k, j, triangles);
    }

    /// <summary>
    /// Adds the face segment between two edges, directed so that outward x direction points to the empty side of the
    /// face; the loops then wind so that the normals of their triangles point from solid to empty.
    /// </summary>
    private static void addSegment(int[] next, int edgeA, int edgeB, int solidCorner, Vector3 outward)
    {
        Vector3 p = edgeMidpoint(edgeA);
        Vector3 q = edgeMidpoint(edgeB);
        if (Vector3.Dot(cornerPosition(solidCorner) - p, Vector3.Cross(outward, q - p)) > 0)
        {
            int swap = edgeA;
            edgeA = edgeB;
            edgeB = swap;
        }
        next[edgeA] = edgeB;
    }

    private static bool isSolid(int cubeCase, int corner)
    {
        return (cubeCase & (1 << corner)) != 0;
    }

    #endregion

    #region Mesh generation

    /// <summary>
    /// Generates the triangles of the one cube whose lowest corner is localIndexPoint from its eight corner values
    /// (in vertexOffset order), replacing the triangles it had before.
    /// Removed triangle slots become degenerate (all three indices the same vertex) and go to triangleRecycleBin, keyed
    /// Vector3Int(start, start + 1, start + 2) with start their first index in triangleList; vertices no triangle uses any
    /// more go to vertexRecycleBin (index -> key). New triangles and vertices take recycled slots first.
    /// </summary>
    public static void GenerateVoxelMesh(Vector3Int localIndexPoint, VoxelMeshData voxelData, byte[] cubeValues)
    {
        int cubeCase = 0;
        for (int i = 0; i < 8; i++)
        {
            if (cubeValues[i] >= targetValue) cubeCase |= 1 << i;
        }
        int[] triangles = caseTriangles[cubeCase];

        // The entry of a cube is kept once made and changed in place, so callers may regenerate the cubes while
        // iterating over mapVoxels.
        VoxelGeometry geometry;
        if (voxelData.mapVoxels.TryGetValue(localIndexPoint, out geometry))
        {
            removeCubeTriangles(localIndexPoint, voxelData, geometry);
        }
        else
        {
            if (triangles.Length == 0) return;
            geometry = new VoxelGeometry();
            voxelData.mapVoxels.Add(localIndexPoint, geometry);
        }
        geometry.cubeGeometryState = cubeCase;

        Vector3[] positions = new Vector3[3];
        Vector3Int[] keys = new Vector3Int[3];
        for (int t = 0; t < triangles.Length; t += 3)
        {
            for (int j = 0; j < 3; j++)
            {
                positions[j] = edgeVertex(localIndexPoint, triangles[t + j], cubeValues);
                keys[j] = getVertexKey(positions[j]);
            }
            // Vertices that fall on the same key would make a triangle without area.
            if (keys[0] == keys[1] || keys[1] == keys[2] || keys[0] == keys[2]) continue;

            int slot = takeTriangleSlot(voxelData);
            for (int j = 0; j < 3; j++)
            {
                voxelData.triangleList[slot + j] = addVertexUser(voxelData, positions[j], keys[j], slot, localIndexPoint);
                geometry.triangles.Add(positions[j]);
            }
        }
    }

    /// <summary>
    /// The vertex where the surface crosses an edge of the cube, interpolated by the corner values, in chunk-local units.
    /// It is computed from the edge's lower corner, so every cube sharing the edge gets the very same position.
    /// </summary>
    private static Vector3 edgeVertex(Vector3Int localIndexPoint, int edge, byte[] cubeValues)
    {
        int low = edgeCorners[edge, 0];
        int high = edgeCorners[edge, 1];
        // Kept off the corners themselves, so a corner exactly at targetValue does not pinch the surfaces of the cubes
        // around it into one point.
        float t = Mathf.Clamp((float)(targetValue - cubeValues[low]) / (cubeValues[high] - cubeValues[low]), 0.01f, 0.99f);
        Vector3 position = new Vector3(
            localIndexPoint.x + vertexOffset[low, 0] + t * (vertexOffset[high, 0] - vertexOffset[low, 0]),
            localIndexPoint.y + vertexOffset[low, 1] + t * (vertexOffset[high, 1] - vertexOffset[low, 1]),
            localIndexPoint.z + vertexOffset[low, 2] + t * (vertexOffset[high, 2] - vertexOffset[low, 2]));
        return position * MapGenerator.voxelSideLength;
    }

    private static Vector3Int getVertexKey(Vector3 position)
    {
        return Vector3Int.RoundToInt(position * keyScale);
    }

    /// <summary>
    /// Takes a recycled triangle slot or appends a new one; returns its first index in triangleList.
    /// </summary>
    private static int takeTriangleSlot(VoxelMeshData voxelData)
    {
        foreach (Vector3Int recycled in voxelData.triangleRecycleBin)
        {
            voxelData.triangleRecycleBin.Remove(recycled);
            return recycled.x;
        }
        int start = voxelData.triangleList.Count;
        voxelData.triangleList.Add(0);
        voxelData.triangleList.Add(0);
        voxelData.triangleList.Add(0);
        return start;
    }

    /// <summary>
    /// Registers the triangle at slot as a user of the vertex with this key, creating the vertex (in a recycled slot
    /// first) if no triangle uses it yet; returns the vertex's index in vertexList.
    /// </summary>
    private static int addVertexUser(VoxelMeshData voxelData, Vector3 position, Vector3Int key, int slot, Vector3Int cubeID)
    {
        VertexUserList users;
        if (voxelData.vertexUseMap.TryGetValue(key, out users))
        {
            users.Add(slot, cubeID);
            return users.firstIndexInVertexList;
        }

        int index = -1;
        foreach (KeyValuePair<int, Vector3Int> recycled in voxelData.vertexRecycleBin)
        {
            index = recycled.Key;
            break;
        }
        if (index != -1)
        {
            voxelData.vertexRecycleBin.Remove(index);
            voxelData.vertexList[index] = position;
        }
        else
        {
            index = voxelData.vertexList.Count;
            voxelData.vertexList.Add(position);
        }
        voxelData.vertexUseMap.Add(key, new VertexUserList(index, slot, cubeID));
        return index;
    }

    /// <summary>
    /// Removes every triangle the cube has in the mesh: the slots turn degenerate and go to the recycle bin, and the
    /// vertices left without users go to theirs.
    /// </summary>
    private static void removeCubeTriangles(Vector3Int cubeID, VoxelMeshData voxelData, VoxelGeometry geometry)
    {
        // Find the cube's triangle slots through the user lists of its vertices.
        HashSet<int> slots = new HashSet<int>();
        foreach (Vector3 position in geometry.triangles)
        {
            VertexUserList users;
            if (!voxelData.vertexUseMap.TryGetValue(getVertexKey(position), out users)) continue;
            foreach (TriangleIdentifier triangle in users.triangleList)
            {
                if (triangle.cubeID == cubeID) slots.Add(triangle.indexInTriangleList);
            }
        }

        foreach (int slot in slots)
        {
            for (int j = 0; j < 3; j++)
            {
                int vertexIndex = voxelData.triangleList[slot + j];
                Vector3Int key = getVertexKey(voxelData.vertexList[vertexIndex]);
                VertexUserList users = voxelData.vertexUseMap[key];
                users.triangleList.RemoveAll(triangle => triangle.indexInTriangleList == slot);
                if (users.triangleList.Count == 0)
                {
                    voxelData.vertexUseMap.Remove(key);
                    voxelData.vertexRecycleBin[vertexIndex] = key;
                }
            }
            int first = voxelData.triangleList[slot];
            voxelData.triangleList[slot + 1] = first;
            voxelData.triangleList[slot + 2] = first;
            voxelData.triangleRecycleBin.Add(new Vector3Int(slot, slot + 1, slot + 2));
        }
        geometry.triangles.Clear();
    }

    #endregion
}
