/*
 * Holds a chunk's mesh. VoxelMesh links the chunk's MeshFilter, MeshRenderer and MeshCollider to
 * one dynamic Mesh, and VoxelMeshData keeps the vertex and triangle lists plus lookup maps that
 * other code fills in. Initialize must run first, because it caches the components and creates
 * voxelData and its 3D colour texture. applyMesh then uploads the lists, recalculates normals,
 * binds the texture to the material and gives the collider the new mesh. The small serializable
 * classes record which triangles, in which cubes, use a vertex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TriangleIdentifier
{
    public int indexInTriangleList;

    public Vector3Int cubeID;
    public TriangleIdentifier (int indexInTriangleList, Vector3Int cubeID) {
        this.indexInTriangleList = indexInTriangleList;
        this.cubeID = cubeID;
    }
}
[System.Serializable]
public class VertexUserList
        {
    public int firstIndexInVertexList;
            /// <summary>
            /// The constructor adds the first user, so the list is never empty after construction.
            /// </summary>
            public List<TriangleIdentifier> triangleList;
            public VertexUserList(int firstIndexInVertexList,int indexInTriangleList, Vector3Int cubeID) {
                this.firstIndexInVertexList = firstIndexInVertexList;
                triangleList = new List<TriangleIdentifier>();
                Add(indexInTriangleList, cubeID);
            }

            public void Add(int indexInTriangleList, Vector3Int cubeID) {
                triangleList.Add(new TriangleIdentifier(indexInTriangleList, cubeID));
            }
        }
public class VoxelMesh : MonoBehaviour
{
    private Mesh mesh;
    private MeshCollider _meshCollider;
    private MeshFilter _meshFilter;
    
    private MeshRenderer  _meshRenderer;
    public VoxelMeshData voxelData;
    

    
    public void Initialize(float volumeSize, int voxelQuantity) {
        _meshRenderer =  GetComponent<MeshRenderer>();
        _meshFilter = GetComponent<MeshFilter>();
        // Reading .mesh gives this filter its own mesh instance, so edits do not touch the shared
        // asset; sharedMesh below then returns that same instance.
        mesh = _meshFilter.mesh;
        mesh.MarkDynamic();
        _meshCollider = GetComponent<MeshCollider>();
        _meshCollider.sharedMesh = _meshFilter.sharedMesh;
        _meshCollider.sharedMesh.MarkDynamic();
        // The vertex list's initial capacity is voxelQuantity squared × 3.5, taken from the static
        // MapGenerator.voxelQuantity rather than the parameter; 16 gives 896.
        voxelData = new VoxelMeshData(new List<Vector3>(Mathf.RoundToInt(MapGenerator.voxelQuantity * MapGenerator.voxelQuantity *3.5f)));
        initializeColors(volumeSize, voxelQuantity);
    }

    public void initializeColors(float volumeSize, int voxelQuantity) {
        voxelData.voxelColors = new Texture3D(voxelQuantity, voxelQuantity,voxelQuantity, UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_SRGB, UnityEngine.Experimental.Rendering.TextureCreationFlags.None);
        // This replaces the texture created on the line before, so only the Texture3DCreator
        // result is kept; the replaced one is destroyed, so it does not leak.
        Destroy(voxelData.voxelColors);
        voxelData.voxelColors = Texture3DCreator.CreateTexture3D(voxelQuantity);
        _meshRenderer.material.SetFloat("_chunkSize", volumeSize);
        _meshRenderer.material.SetFloat("voxelQuantity", voxelQuantity);
    }

    

    public void applyMesh() {
        // Sends pending pixel changes to the GPU before the texture is bound again below.
        voxelData.voxelColors.Apply();
        // Clearing first stops the old triangle indices from pointing past the end of a shorter
        // new vertex list.
        mesh.Clear();
        mesh.SetVertices(voxelData.vertexList);
        mesh.triangles = voxelData.triangleList.ToArray();
        makeMeshPretty();
        // Assigning the mesh again makes the collider rebuild from the new geometry.
        _meshCollider.sharedMesh = _meshFilter.sharedMesh;
    }

    public void makeMeshPretty() {
        mesh.RecalculateNormals();
        setColorsInShader();
    }

    public void setColorsInShader() {
        _meshRenderer.material.SetTexture("_MaterialPosition", voxelData.voxelColors);
    }
}


public class VoxelMeshData {
    public List<Vector3> vertexList;

    public List<int> triangleList = new List<int>(2048);

    public Dictionary<Vector3Int, VertexUserList> vertexUseMap = new Dictionary<Vector3Int, VertexUserList>();

    public Dictionary<Vector3Int, VoxelGeometry> mapVoxels = new Dictionary<Vector3Int, VoxelGeometry>();

    public Dictionary<int, Vector3Int> vertexRecycleBin = new Dictionary<int, Vector3Int>();

    public HashSet<Vector3Int> triangleRecycleBin = new HashSet<Vector3Int>();

    public Texture3D voxelColors;

    public VoxelMeshData(List<Vector3> vertexList) {
        this.vertexList = vertexList;
    }
}
[System.Serializable]
public class VoxelGeometry {
    public List<Vector3> triangles = new List<Vector3>(12);
    
    public int cubeGeometryState;
};
