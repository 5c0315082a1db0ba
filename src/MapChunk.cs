using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.PlayerLoop;
using VoxelEngine;
using VoxelEngine.Persistence;
using Debug = UnityEngine.Debug;

/// <summary>
/// This class contains and handles all information about a single chunk of the map.
/// A map chunk is the chunk of voxels in the world.
/// It is an object which can be instantiated from a Prefab, requiring just very few values to be set.
///
/// In addition to just containing values, this script also handles mesh creation and geometry generation (based on stored values).
/// It also ensures transitions between voxel meshes and handles modifications of voxels inside the chunk.
/// </summary>
public class MapChunk : MonoBehaviour
{
    #region Variables

    [HideInInspector] public VoxelMesh voxelMesh;
    [HideInInspector] public MapChunkData data;
    [HideInInspector] public bool hasBeenGenerated = false;
    private BoxCollider _boxCollider;
    #endregion
    
    
    #region Initialization / Generation / Application / Destruction

    /// <summary>
    /// Initializes the MapChunk-object, setting a chunk ID, where it can load its coordinates from, and provides it with values if given.
    /// The chunk ID is a 3-dimensional integer point, which represents the name of the chunk.
    /// To convert a single index point into its chunk ID, use <c>HelperFunctions.getChunkIDFromIndexPoint</c>.
    /// </summary>
    /// <param name="ChunkID">A 3-dimensional integer point, also representing the name of this map chunk object.</param>
    /// <param name="mapChunkData">A pre-loaded container of values, which a chunk can be initialized with.</param>
    public void Initialize(Vector3Int ChunkID, MapChunkData mapChunkData)
    {
        // Create MapChunkData-container object, if none was given.
        if (mapChunkData == null)
        {
            data = new MapChunkData(ChunkID);
        }
        else
        {
            data = mapChunkData;
        }
        
        // Initialize colliderbox for raycasting.
        _boxCollider = GetComponent<BoxCollider>();
        // The collider spans one whole chunk with its origin at the chunk's corner, so the centre
        // sits at half the size; with 32 voxels of 0.5 the box is 16 units wide and centred at 8.
        _boxCollider.size = Vector3.one * MapGenerator.mapChunkSize;
        _boxCollider.center = Vector3.one * MapGenerator.mapChunkSize / 2f;
        
        // Register the generation-type if necessary.
        setGenerationType();
        
        // Initialize VoxelMesh.
        voxelMesh = gameObject.AddComponent<VoxelMesh>();
        // Initialize must run after the static config is applied, because the chunk size and voxel
        // quantity are read from MapGenerator statics at this moment.
        voxelMesh.Initialize(MapGenerator.mapChunkSize, MapGenerator.voxelQuantity);
    }

    /// <summary>
    /// Generates voxels from a bunch of given values, which link map coordinates to a VoxelValue (containing a material and a height value).
    /// This method will also upadate the geometry. It will also keep colors on the material-textures updated.
    /// </summary>
    /// <param name="mapValues"></param>
    public void generateFromMapValues(Dictionary<Vector3Int, VoxelValue> mapValues)
    {
        // The keys are copied first because generateVoxel reads map values through the generator,
        // which can add entries to dictionaries while this loop runs.
        Vector3Int[] keysArr = new Vector3Int[mapValues.Keys.Count];
        mapValues.Keys.CopyTo(keysArr, 0);
        foreach (Vector3Int key in keysArr)
        {
            generateVoxel(key);
            // The material byte is stored in the red channel as material/256, so material 128
            // becomes 0.5; the shader reads the material index back from this channel.
            voxelMesh.voxelData.voxelColors.SetPixel(key.x, key.y, key.z, new Color(mapValues[key].material / 256f, 0, 0, 1));
        }
        applyMapToMesh();
    }

    /// <summary>
    /// Will lead to the chunk applying the already calculated mesh to their renderer component, making it visible.
    /// </summary>
    public void applyMapToMesh()
    {
        voxelMesh.applyMesh();
        // The box collider is only needed until the mesh exists; once the mesh is applied the
        // collider is switched off.
        _boxCollider.enabled = false;
    }

    /// <summary>
    /// This method checks if the generation-type (which is a static value), can be applied to this chunk.
    /// Because the mechanics behind noise and data generation differ so greatly, the generation has to be chosen before-hand.
    /// This method will ensure, that the chunk can properly generate itself depending the *with the static value* choosen generation-type.
    /// </summary>
    private void setGenerationType()
    {
        // With no global generation type the chunk keeps whatever it already had in its data, such
        // as a type loaded from a save.
        if (MapGenerator.generationType == GenerationType.none) return;
        
        data.generatedAs = MapGenerator.generationType;
    }

    /// <summary>
    /// The method of the MapChunk, which automatically designes the shape of the mesh.
    /// The MapChunk script will communicate with the <c>MarchingCubes</c> static class, taking advantage of its various static methods.
    ///
    /// The method will be slow, if processInstantly is set to true, so please, use the optional parameter, when you have an alternative, delayed rendering method in place.
    /// </summary>
    /// <param name="processInstantly">If you are creating an enormous amount of chunks (endless terrain?) in one frame, you probably should use this parameter and set it to false to avoid extreme lag.</param>
    /// <returns>Will return true, if the chunk is yet to be generated and will then execute the method. Will return false, if the chunk has already been generated and do nothing.</returns>
    public bool generateGeometry(bool processInstantly = true)
    {
        if (hasBeenGenerated) return false;
        
        // The flag is set before the type check, so a chunk without a generation type is also
        // marked as generated and is never tried again.
        hasBeenGenerated = true;
        // Validate, that the chunk knows how to generate terrain.
        if (data.generatedAs == GenerationType.none)
        {
            return false;
        }
        
        // Generate links to adjacent existing chunks, to allow a smoother transition.
        foreach (Vector3Int adjacentChunkID in HelperFunctions.getAdjacentChunks(data.ChunkID))
        {
            // Neighbours are created, but not generated, so that the corner values read across
            // chunk borders have a chunk to live in; createNewChunk returns false for ones that
            // already exist.
            MapGenerator.instance.createNewChunk(adjacentChunkID);
        }
        
        // Get the voxels that need to be generated first.
        HashSet<Vector3Int> cubesForGeneration = getCubesForGeneration();

        if (processInstantly)
        {
            generateCubeSet(cubesForGeneration);
        }
        else
        {
            // maxTimePerFrame is compared with elapsed milliseconds, so 3 means roughly 3 ms of
            // voxel work before yielding a frame.
            StartCoroutine(generateCubeSetDelayed(cubesForGeneration, 3f)); // Split the generation across several frames.
        }

        return true;
    }

    private void generateCubeSet(HashSet<Vector3Int> cubeSet)
    {
        // now actually generate the geometry.
        foreach (Vector3Int localIndexPoint in cubeSet)
        {
            generateVoxel(localIndexPoint);
        }
        
        applyMapToMesh();
    }

    /// <summary>
    /// Generates the geometry delayed, making it performant, if necessary.
    /// Be aware, that this will slow down coverage of the meshes area, so use with care.
    /// </summary>
    /// <param name="cubeSet"></param>
    /// <param name="maxTimePerFrame"></param>
    /// <returns></returns>
    private IEnumerator generateCubeSetDelayed(HashSet<Vector3Int> cubeSet, float maxTimePerFrame)
    {
        // track the time it takes us to process the chunks
        Stopwatch stopwatch = Stopwatch.StartNew();
        
        // now actually generate the geometry.
        foreach (Vector3Int localIndexPoint in cubeSet)
        {
            generateVoxel(localIndexPoint);
            // check how long its been.
            if (stopwatch.ElapsedMilliseconds > maxTimePerFrame)
            {
                yield return null;
                // The stopwatch restarts only after the yield, so the time spent waiting for the
                // next frame is not counted against the budget.
                stopwatch.Reset();
                stopwatch.Start();
            }
        }
        // The mesh is applied once after all voxels are done, so the chunk stays invisible while
        // the coroutine is still running.
        applyMapToMesh();
    }

    /// <summary>
    /// Get a set of all voxels, that need to be generated.
    /// </summary>
    /// <returns></returns>
    private HashSet<Vector3Int> getCubesForGeneration()
    {
        HashSet<Vector3Int> cubeSet = new HashSet<Vector3Int>();

        // iterate through all the border voxels.
        // This time we only have to iterate through a singular line, as we are only interested in the voxels on the top surface. ("LocalIndexPoint is local")
        // This loops also starts at 1, as non-generated chunks can't have further data available to them, we have to have this edge case covered in a simpler way.
        for (int x = 1; x < MapGenerator.voxelQuantity; x++)
        {
            for (int z = 1; z < MapGenerator.voxelQuantity; z++)
            {
                // Only x and z matter for the height lookup; the top row is used as y just to get
                // a valid point for converting to global coordinates.
                Vector3Int globalIndexPoint = HelperFunctions.localToGlobalIndexPoint(new Vector3Int(x, MapGenerator.voxelQuantity - 1, z), data.ChunkID);
                float heightFraction;
                int height = MapGenerator.instance.getGenerationHeight(globalIndexPoint, out heightFraction);
                Vector3Int surfaceVoxel = new Vector3Int(globalIndexPoint.x, height, globalIndexPoint.z);
                
                // adjust the surfaceVoxel to fit the chunk, only continue, if it does (otherwise, we're not looking at a surface)
                if (HelperFunctions.getChunkIDFromIndexPoint(surfaceVoxel) != data.ChunkID) continue;
                Vector3Int surfaceVoxelLocalIndexPoint = HelperFunctions.globalToLocalIndexPoint(surfaceVoxel);


                addSurroundingCubes(ref cubeSet, surfaceVoxelLocalIndexPoint);
            }
        }
        return cubeSet;
    }

    /// <summary>
    /// Adds all cubes to the cubeSet, which are part of the mesh lying on the surface at the IndexPoint.
    ///
    /// The localIndexPoints in the cubeSet are *upper-left coordinates*, most likely looking like (-1, -1, -1), (-1, -1, 0), (0, -1, 0), (0, -1, -1).
    /// </summary>
    /// <param name="cubeSet"></param>
    /// <param name="localIndexPoint"></param>
    private static void addSurroundingCubes(ref HashSet<Vector3Int> cubeSet, Vector3Int localIndexPoint)
    {
        int x = localIndexPoint.x;
        int y = localIndexPoint.y;
        int z = localIndexPoint.z;
        
        // yDif runs from -1 to 2, so the four cubes around the point are added at y+1, y, y-1 and
        // y-2, which is 16 cubes for each surface point.
        for (int yDif = -1; yDif < 3; yDif++)
        {
            cubeSet.Add(new Vector3Int(x, y - yDif, z));
            cubeSet.Add(new Vector3Int(x, y - yDif, z - 1));
            cubeSet.Add(new Vector3Int(x - 1, y - yDif, z - 1));
            cubeSet.Add(new Vector3Int(x - 1, y - yDif, z));
        }
    }

    /// <summary>
    /// This method uses the chunks GenerationType and returns a default generated Voxel for a given globalIndexPoint.
    /// As a bonus, this method can override existing map value at a globalIndexPoint, just be aware of the consequences.
    ///
    /// This method is pretty convenient to use, but also hides code from other classes.
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <param name="setValue">This is the *only* method which can set new values for a given point. (this is usually an normal act!)</param>
    /// <returns></returns>
    public VoxelValue getNewValue(Vector3Int globalIndexPoint, bool setValue = true)
    {
        // This uses data.generatedAs, so a chunk loaded with its own type still generates its
        // missing points when the global setting is none.
        if (data.generatedAs == GenerationType.none)
        {
            VoxelValue defaultValue = new VoxelValue (data.fillingMaterial.material, data.fillingMaterial.getValue());
            // Storing the value makes later reads of the same point return this value instead of
            // generating it again.
            if(setValue) MapGenerator.instance.setMapValue(defaultValue, globalIndexPoint);
            return defaultValue;
        }
        VoxelValue generatedValue = generateValue(globalIndexPoint);
        if(setValue) MapGenerator.instance.setMapValue(generatedValue, globalIndexPoint);
        return generatedValue;
    }

    /// <summary>
    /// When a given index cannot be retrieved from the collection of voxels, this method handles the default generation of new voxels.
    /// It builds upon the methods <c>getGenerationHeight</c> and <c>getMaterialByDepth</c> inside the MapGenerator.
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <returns></returns>
    private VoxelValue generateValue(Vector3Int globalIndexPoint)
    {
        float heightFraction;
        int height = MapGenerator.instance.getGenerationHeight(globalIndexPoint, out heightFraction);
        
        VoxelValue voxelValue = new VoxelValue(0, 0);
        
        // Looking at a voxel below the surface
        int depth = height - globalIndexPoint.y;
        voxelValue.material = MapGenerator.instance.mapProfile.getMaterialByDepth(depth);
        
        // Points above the surface keep a value of 0, so they are empty; only points at or below
        // the surface get a fill value.
        if (globalIndexPoint.y < height)
        {
            // is underneath the surface, so just return max value
            voxelValue.setValue(MarchingCubes.maxValue);
        }
        else if(globalIndexPoint.y == height)
        {
            // is on the surface, so calculate the value to fill, using the heightFraction.
            voxelValue.setValue(Mathf.RoundToInt(MarchingCubes.maxValue * heightFraction));
        }
        return voxelValue;
    }
    #endregion

    #region VoxelMesh stuff
    /// <summary>
    /// This method handles the generation of a SINGLE voxel with a localIndexPoint into the chunk's voxelMesh 
    /// </summary>
    /// <param name="localIndexPoint"></param>
    public void generateVoxel(Vector3Int localIndexPoint)
    {
        // call the MarchingCubes class to generate the mesh of this voxel for us.
        byte[] cubeValues = getCubeValues(localIndexPoint);
        MarchingCubes.GenerateVoxelMesh(localIndexPoint, voxelMesh.voxelData, cubeValues);
    }

    /// <summary>
    /// Returns the 8 byte values for a given voxel, given with its localIndexPoint.
    /// (the localIndexPoint is the upper-left coordinate of the voxels cube, so the byte[8] ranges from localIndexPoint to localIndexPoint+1)
    /// </summary>
    /// <param name="localIndexPoint"></param>
    /// <returns></returns>
    private byte[] getCubeValues(Vector3Int localIndexPoint)
    {
        byte[] values = new byte[8];
        for (int i = 0; i < 8; i++)
        {
            // vertexOffset gives the eight corner offsets of a cube, so each corner is a point
            // between localIndexPoint and localIndexPoint+1.
            Vector3Int vec = new Vector3Int(localIndexPoint.x + MarchingCubes.vertexOffset[i, 0],
                localIndexPoint.y + MarchingCubes.vertexOffset[i, 1],
                localIndexPoint.z + MarchingCubes.vertexOffset[i, 2]);
            vec = HelperFunctions.localToGlobalIndexPoint(vec, data.ChunkID);
            // Reading a missing point creates and stores it as a side effect, because
            // getGlobalMapValue defaults setValue to true.
            VoxelValue val = MapGenerator.instance.getGlobalMapValue(vec);
            values[i] = val.getValue();
        }
        return values;
    }

    /// <summary>
    /// Correctly sets / updates the color encoded in the voxelColors Texture3D (grayscale values).
    /// </summary>
    /// <param name="localIndexPoint"></param>
    private void setMapColor(Vector3Int localIndexPoint)
    {
        Vector3Int globalIndexPoint = HelperFunctions.localToGlobalIndexPoint(localIndexPoint, data.ChunkID);
        VoxelValue voxelValue = MapGenerator.instance.getGlobalMapValue(globalIndexPoint);
        MapGenerator.instance.setPixelInMapColors(voxelValue, globalIndexPoint);
    }
    #endregion

    private void OnDrawGizmosSelected()
    {
        // The gizmo marks the chunk's bounds, which start at the transform and extend one chunk
        // size along each axis.
        Gizmos.DrawWireCube(transform.position + Vector3.one*MapGenerator.mapChunkSize*0.5f, Vector3.one * MapGenerator.mapChunkSize);
    }
}
