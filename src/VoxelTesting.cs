/*
 * On each left click, calls setValue(0) on every stored value of the first chunk in the
 * generator's map, regenerates the voxels its mesh tracks and applies the mesh; each frame it
 * mirrors recycle-bin sizes into inspector fields and draws recycled vertices as gizmos.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// A bit messy, but this serves as a central point for testing features, real-life based.
/// </summary>
public class VoxelTesting : MonoBehaviour
{
    private MapGenerator _mapGenerator;
    private MapChunk _mapChunk;

    /// <summary>
    /// Starts as an empty dictionary's values so OnDrawGizmos draws nothing until Update assigns
    /// the vertex recycle bin's values.
    /// </summary>
    private Dictionary<int, Vector3Int>.ValueCollection recycledVertices = new Dictionary<int, Vector3Int>().Values;
    [SerializeField] private int recycledTriangles;
    [SerializeField] private int recycledVerticesCount;
    void Start()
    {
        _mapGenerator = GameObject.FindGameObjectWithTag("VoxelMapHandler").GetComponent<MapGenerator>();
        if (_mapGenerator.chunksMap.Count > 0)
        {
            // The first key of the map; Current is read after MoveNext.
            var keys = _mapGenerator.chunksMap.Keys.GetEnumerator();
            keys.MoveNext();
            _mapChunk = _mapGenerator.chunksMap[keys.Current];
        }
    }


    void Update()
    {
        regenerateVoxels();
    }

    private void regenerateVoxels()
    {
        if (Input.GetMouseButtonDown(0))
        {
            foreach (Vector3Int key in _mapChunk.data.mapValues.Keys)
            {
                _mapChunk.data.mapValues[key].setValue(0);
            }

            // Each tracked voxel rereads its eight corners through getGlobalMapValue, so the
            // changed values shape the rebuilt mesh.
            foreach (Vector3Int localIndexPoint in _mapChunk.voxelMesh.voxelData.mapVoxels.Keys)
            {
                
                _mapChunk.generateVoxel(localIndexPoint);
            }
            _mapChunk.applyMapToMesh();
        }
        recycledTriangles = _mapChunk.voxelMesh.voxelData.triangleRecycleBin.Count;
        recycledVertices = _mapChunk.voxelMesh.voxelData.vertexRecycleBin.Values;
        recycledVerticesCount = _mapChunk.voxelMesh.voxelData.vertexRecycleBin.Count;
    }

    void OnDrawGizmos()
    {
        // Stored integer points times 0.1 to the power vertexPosAccuracy give the drawn positions.
        foreach (Vector3Int vertex in recycledVertices)
        {
            // Draw cube at index point, always.
            Gizmos.DrawWireSphere(new Vector3(vertex.x, vertex.y, vertex.z) * Mathf.Pow(0.1f, MarchingCubes.vertexPosAccuracy), 0.02f);
        }
    }
}
