using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using VoxelEngine;
using VoxelEngine.Persistence;
using Debug = UnityEngine.Debug;

/// <summary>
/// This class is the main-brains of the mapGenerator. This script manages methods for any other class to access,
/// manage and generate geometry based upon values stored in the extensive data-object.
///
/// After manipulation operations of voxels inside these data-objects, it will also handle the automatic regeneration of geometry.
///
/// This class also manages chunk relations and connections. This is important for smooth shifts between chunks. It also handles creation and destruction
/// of new chunks.
/// </summary>
public class MapGenerator : MonoBehaviour
{
    #region Variables

    
    // The MapGenerator controls nearly everything aside the scenes idnetity, hence the 'static' keyword robbing a spot inside his variables might be not that over the top.
    public static MapGenerator instance;

    
    
    // Containers for configurable values of the mapgenerator
    public static MapGeneratorData data;
    
    /// <summary>
    /// Contains a material and texture resource for the generation of the voxel terrain.
    /// </summary>
    public TextureBundle textureBundle;
    /// <summary>
    /// Contains voxel material sequence used to "spread" the terrain with.
    /// </summary>
    public MapProfile mapProfile;
    
    
    // Renderers used for coloring the terrain in the shader
    public static VoxelDrawing voxelDrawer;
    
    /// <summary>
    /// Only read when the generation type is heightMap; its grayscale is scaled by the voxel
    /// quantity to get a height.
    /// </summary>
    public Texture2D heightmap;
    public int heightmapScale = 20;
    public Vector2Int heightMapOffset = Vector2Int.zero;
    
    
    // --- the -->static<-- keyword eludes to all other scripts depend on these
    public static int voxelQuantity;
    /// <summary>
    /// Static so that chunks and helpers can read the configuration without holding a reference;
    /// applyConfigValues writes it.
    /// </summary>
    public static GenerationType generationType;

    
    // --- after the configruation is set, the MapGenerator takes buildingdown this prefab object and generates geometry from it.
    public GameObject MapChunkPreset;
    
    /// <summary>
    /// Keyed by chunk ID; every lookup from a global index point goes through HelperFunctions to
    /// get the ID before this map is used.
    /// </summary>
    public Dictionary<Vector3Int, MapChunk> chunksMap = new Dictionary<Vector3Int, MapChunk>();
    
    public static bool isMapBusy = false; // controls the 'i do masses of things' indicator
    
    public static bool isMapLoaded = false;
    

    /// <summary>
    /// Lots of shader-uniforms are always calculated from the voxelSideLenght and voxelQuantity usually.
    /// Keeping these varaibles up-to date for all chunks always can be a difficult task, so I am keeping one valuable stored here!
    /// </summary>
    public static float voxelSideLength = 0.5f;
    
    /// <summary>
    /// Lots of shader-uniforms are always calculated from the voxelSideLength and voxelQuantity usually.
    /// Keeping these varaibles up-to date for all chunks always can be on of the hardest tasks, so I am keeping one valuable stored here!
    /// </summary>
    public static float mapChunkSize = voxelQuantity*voxelSideLength;
    

    
    #endregion

    
    // --- For the shader colors: a corner-stone. Has to be called, to make shader things prettier / shader colors viewable.
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            TextureBundle.applyTileSizeInMaterial(textureBundle.material, textureBundle);
            // Shader colours are pushed again for generated chunks only, since ungenerated chunks
            // have no mesh colours yet.
            foreach (Vector3Int key in chunksMap.Keys)
            {
                if (chunksMap[key].hasBeenGenerated)
                {
                    chunksMap[key].voxelMesh.setColorsInShader();
                }
            }
        }
    }
    
    #region Initialization / Generation / Application

    private void Awake()
    {
        // The first MapGenerator becomes the singleton; later ones still add a VoxelDrawing but
        // never replace the instance.
        if (instance == null)
        {
            instance = this;
        }
            
        voxelDrawer = gameObject.AddComponent<VoxelDrawing>();
        TextureBundle.applyTileSizeInMaterial(textureBundle.material, textureBundle);
    }

    /// <summary>
    /// Method to retrieve the heightmap generation value, calculated with our available tools (noise, maps, scaling factors).
    /// </summary>
    /// <param name="globalIndexPoint">The index point, where the heightmap value shall be read</param>
    /// <param name="heightFraction">The fraction, which comes after the float value. Gives a tiny bit more accuracy, when generating the border voxels</param>
    /// <returns>A height value, which is </returns>
    public int getGenerationHeight(Vector3Int globalIndexPoint, out float heightFraction)
    {
        // just wrap for the static method-table.
        return GenerationHeight(globalIndexPoint, out heightFraction, generationType, heightmap, data.NoiseOptions, heightmapScale, voxelQuantity, heightMapOffset);
    }

    /// <summary>
    /// Calculates the generation height at a global index point from the heightmap and the noise.
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <param name="heightFraction"></param>
    /// <param name="generatedAs"></param>
    /// <param name="heightmap"></param>
    /// <param name="noiseOptions"></param>
    /// <param name="mapScale"></param>
    /// <param name="VoxelQuantity"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    public static int GenerationHeight(Vector3Int globalIndexPoint, out float heightFraction, GenerationType generatedAs, Texture2D heightmap, float[] noiseOptions, int mapScale, int VoxelQuantity, Vector2Int offset)
    {
        // Here we calculate the 'mapvalue', which depends on the pixelcolor from the heightmap if set in the config;
        float mapValue = 0;
        // heightQuot is always 1 here, so the noise branch below always runs.
        float heightQuot = 1;
        if (generatedAs == GenerationType.heightMap)
        {
            // Heightmap pixels are sampled at index point times mapScale after subtracting the
            // offset; with scale 20 the point (1, 0, 2) reads the pixel (20, 40).
            Vector2Int pixelCoord = new Vector2Int(
                (globalIndexPoint.x - offset.x) * mapScale, 
                (globalIndexPoint.z - offset.y) * mapScale);
            // Map value will be used, if `useMap` is selected, will be multiplied with the noise, to get the quota of how strong the effect of the map is.
            mapValue = heightmap.GetPixel(pixelCoord.x, pixelCoord.y).grayscale * VoxelQuantity;
        }


        // Check out, if we want to skip this part of the equasion. Noise should be able to return to 0, when setting the scale to 0.
        float noise = 0;
        if (heightQuot > 0.0001f)
        {
            noise = Noise.LandscapeNoise(globalIndexPoint.x, globalIndexPoint.z, noiseOptions[0], noiseOptions[1]);
        }

        float heightPosition = mapValue + noise;
        // The fraction is subtracted before rounding, so positive heights are floored; 7.6 gives
        // height 7 and a fraction of 0.6.
        int height = Mathf.RoundToInt(heightPosition - heightPosition % 1);
        // For negative heights the C# remainder is negative, so -2.3 gives a height of -2 and a
        // fraction of -0.3.
        heightFraction = heightPosition % 1;
        
        return height;
    }
    
    
    #endregion
    
    
    #region Load & Save (from files)
    
    /// <summary>
    /// Creates a new map, applies the configuration values and spawns the initial chunks.
    /// </summary>
    /// <param name="chunkCount"></param>
    /// <param name="generateFrom"></param>
    public void createMap(int chunkCount = -1, GenerationType generateFrom = GenerationType.noise)
    {
        // default generation profile, which will be overridden eventually. (maybe)
        data = new MapGeneratorData(generateFrom);
        
        // A negative chunkCount keeps the default of the new data object, which is 0 since it has
        // no initializer.
        if (chunkCount > -1)
        {
            data.chunkCount = chunkCount;
        }
        
        applyConfigValues();
        createInitialChunks();
    }

    /// <summary>
    /// Called from SaveManager - building a whole new map.
    /// </summary>
    /// <param name="savedObjects"></param>
    public void loadMap(Dictionary<string, persistentData> savedObjects)
    {
        // The old chunks are destroyed first, then the config is applied, then chunks are created,
        // so the new chunks are sized from the loaded settings.
        isMapLoaded = true;
        destroyAllMapChunks();
        injectMapGeneratorData(savedObjects);
        injectMapChunkDatas(savedObjects);
        regenerateAllChunks();
    }

    public void regenerateAllChunks()
    {
        // Chunks are only created while loading, not generated, so here each one is rebuilt
        // straight from its saved values.
        foreach (Vector3Int chunkID in chunksMap.Keys)
        {
            MapChunk mapChunk = chunksMap[chunkID];
            mapChunk.generateFromMapValues(mapChunk.data.mapValues);
        }
    }

    /// <summary>
    /// Helper for loadMap - will create MapChunk objects and apply data to it.
    /// </summary>
    /// <param name="savedObjects"></param>
    private void injectMapChunkDatas(Dictionary<string, persistentData> savedObjects)
    {
        foreach (string key in savedObjects.Keys)
        {
           
            // Every saved entry whose key starts with this prefix is cast to MapChunkData; a
            // non-matching type in such an entry would throw.
            if (key.StartsWith("MapChunk"))
            {
                MapChunkData data = (MapChunkData)savedObjects[key];
                createNewChunk(data.ChunkID, data);
            }
        }
    }

    /// <summary>
    /// Helper for loadMap - will inject MapDatas
    /// </summary>
    /// <param name="savedObjects"></param>
    private static void injectMapGeneratorData(Dictionary<string, persistentData> savedObjects)
    {
        foreach (string key in savedObjects.Keys)
        {
            if (key.Equals("MapGenerator"))
            {
                data = (MapGeneratorData)savedObjects[key];
            }
        }
        // This runs even when no MapGenerator entry exists, and then applies whatever data was set
        // before.
        applyConfigValues();
    }

    private void destroyAllMapChunks()
    {
        foreach (Vector3Int chunkID in chunksMap.Keys)
        {
            // Destroy takes effect at the end of the frame, but the map is cleared at once, so the
            // old chunks are no longer reachable through it.
            Destroy(chunksMap[chunkID].gameObject);
        }
        chunksMap.Clear();

    }
    #endregion


    /// <summary>
    /// This method will take a key-value-pair where the coordinates are global index point and the values are a VoxelValue.
    /// The map values will be seperated into the chunks, which they belong to, and then incorporated.
    /// If there isn't the correct chunk to insert inside, this method will generate the mapChunk! You shouldn't generate all chunks at once them then.
    /// </summary>
    /// <param name="mapValues">The  </param>
    /// <param name="replaceValue"></param>
    /// <param name="replaceMaterials"></param>
    /// <param name="useSmallerValue"></param>
    public void insertGlobalMapValues(Dictionary<Vector3Int, VoxelValue> mapValues, bool replaceValue = false, bool replaceMaterials = false, bool useSmallerValue = true)
    {
        foreach (Vector3Int key in mapValues.Keys)
        {
            // Extract the chunk information of the index point.
            Vector3Int chunkID = HelperFunctions.getChunkIDFromIndexPoint(key);
            // Get the correct chunk, the voxel belongs to. And if it isn't there, generate a new one.
            MapChunk mapChunk;
            if (!chunksMap.TryGetValue(chunkID, out mapChunk))
            {
                createNewChunk(chunkID);
                mapChunk = chunksMap[chunkID];
            }
            // Generate the chunk's geometry, if it hasn't been generated yet.
            chunksMap[chunkID].generateGeometry();
            
            // Modify the new voxel value, to take all modifications into affect.
            VoxelValue tempValue = mapValues[key];
            int value = tempValue.getValue();
            byte material = tempValue.material;
            // The old value is only read when either its value or its material is kept.
            if (!replaceMaterials || !replaceValue)  // To save performance: A 'get' here is only required, if we actually want to modify the data.
            {
                // get the old data. 
                VoxelValue oldValue = getGlobalMapValue(key);
                if (!replaceValue)
                {
                    // By default the smaller value wins, so an insert only removes volume; with
                    // useSmallerValue false it can only add volume.
                    value = useSmallerValue ? Mathf.Min(oldValue.getValue(), mapValues[key].getValue()) : Mathf.Max(oldValue.getValue(), mapValues[key].getValue());
                }
                if (!replaceMaterials)
                {
                    // only apply old material
                    material = oldValue.material;
                }
            }
            tempValue = new VoxelValue(material, value);
            
            // Set and track the new VoxelValue in the correct Chunk
            Vector3Int localIndexPoint = HelperFunctions.globalToLocalIndexPoint(key);

            // The stored value changes, but the mesh is not rebuilt here; callers have to
            // regenerate the affected voxels.
            if (mapChunk.data.mapValues.ContainsKey(localIndexPoint))
            {
                mapChunk.data.mapValues[localIndexPoint] = tempValue;
            }
            else
            {
                mapChunk.data.mapValues.Add(localIndexPoint, tempValue);
            }
           
        }
    }
    
    /// <summary>
    /// A method used for setting up some static variables from the heap of MapGenerators data-profile.
    /// Helps keeping all static scripts talking.
    /// </summary>
    private static void applyConfigValues()
    {
        voxelQuantity = data.voxelQuantityOption;
        voxelSideLength = data.voxelSideLenghtOption;
        // The chunk size must be recomputed here, because the static initializer saw an unset
        // voxel quantity.
        mapChunkSize = voxelQuantity * voxelSideLength;
        generationType = data.generateFrom;
    }

    private void createInitialChunks()
    {
        StartCoroutine(ChunkSpawner.spawnAroundPosition(Vector3.zero, data.chunkCount, true));
    }

    /// <summary>
    /// Generate a new Chunk, optionally supplying a chunk with values (formed from a file). New chunks are initialized, but `generateGeometry` isn't called!
    /// </summary>
    /// <param name="chunkID"></param>
    /// <param name="mapChunkData">Forms and application of previously saved data</param>
    /// <returns>Returns a boolean value, depending upon if the chunk was already in the scene or not. (true, when a chunk was eligible for creation, false, if it already existed)</returns>
    public bool createNewChunk(Vector3Int chunkID, MapChunkData mapChunkData = null)
    {
        // Chunks are monobehaviours which need to be properly initialized! 
        
        if(chunksMap.ContainsKey(chunkID)) return false;
        
        // Instantiate a new map chunk, initialize it and bind it to the parent object.
        MapChunk mapChunk = instantiateChunkObject(chunkID);
        
        // Initialize the chunk properly, so that it has values..
        mapChunk.Initialize(chunkID, mapChunkData);
        
        // The chunk name is set from the ID, so saved chunk keys and scene objects share the same
        // naming.
        mapChunk.name = "Chunk" + chunkID;
        return true;
    }

    /// <summary>
    /// A rudimentary function to create physical chunks in the map at a certain place.
    /// </summary>
    /// <param name="chunkID"></param>
    /// <returns></returns>
    private MapChunk instantiateChunkObject(Vector3Int chunkID)
    {
        GameObject newMapChunkGameObject = Instantiate(MapChunkPreset, 
            HelperFunctions.getWorldPositionOfChunk(chunkID), 
            Quaternion.identity);
        
        newMapChunkGameObject.transform.SetParent(transform);
        MapChunk mapChunk = newMapChunkGameObject.GetComponent<MapChunk>();
        
        // track the chunk in the mapGenerator
        chunksMap.Add(chunkID, mapChunk);
        return mapChunk;
    }

    public void setPixelInMapColors(VoxelValue newVoxelValue, Vector3Int globalIndexPoint)
    {
        Vector3Int chunkID = HelperFunctions.getChunkIDFromIndexPoint(globalIndexPoint);
        Vector3Int localIndexPoint = HelperFunctions.globalToLocalIndexPoint(globalIndexPoint);
        if (!chunksMap.ContainsKey(chunkID)) return;
        
        // Points in chunks that do not exist are skipped silently instead of being created.
        chunksMap[chunkID].voxelMesh.voxelData.voxelColors.SetPixel(localIndexPoint.x, localIndexPoint.y, localIndexPoint.z, new Color(newVoxelValue.material / 256f, 0, 0, 1));
    }
    
    /// <summary>
    /// Rearranges the colors of the updated voxel in other chunks, if so required.
    /// </summary>
    /// <param name="newVoxelValue"></param>
    /// <param name="globalIndexPoint"></param>
    /// <param name="chunkID"></param>
    private void setPixelInOtherChunks(VoxelValue newVoxelValue, Vector3Int globalIndexPoint, Vector3Int chunkID)
    {
        Dictionary<Vector3Int, Vector3Int> chunksAndIndexPoints = HelperFunctions.getSamePointInDifferentChunks(chunkID, globalIndexPoint);

        foreach (Vector3Int chunk in chunksAndIndexPoints.Keys)
        {
            if (chunksMap.ContainsKey(chunk))
            {
                Vector3Int localIndexPoint = chunksAndIndexPoints[chunk];
                chunksMap[chunk].voxelMesh.voxelData.voxelColors.SetPixel(localIndexPoint.x, localIndexPoint.y, localIndexPoint.z, new Color(newVoxelValue.material / 256f, 0, 0, 1));
            }
        }
    }
    
    #region get / set / checkValue
    
    /// <summary>
    /// Returns the voxelValue at a certain position.
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <param name="setValue">Voxels can be gotten, without applying a file. If the file exists, this won't be called. Therefore, since `setMapValue` is the only setter, it'll be called too.</param>
    /// <returns></returns>
    public VoxelValue getGlobalMapValue(Vector3Int globalIndexPoint, bool setValue = true)
    {
        Vector3Int chunkID = HelperFunctions.getChunkIDFromIndexPoint(globalIndexPoint);
        Vector3Int localIndexPoint = HelperFunctions.globalToLocalIndexPoint(globalIndexPoint);

        if (!chunksMap.ContainsKey(chunkID))
        {
            Debug.LogWarning(
                $"Tried to access chunk, that wasn't generated yet. ChunkId: {chunkID}");
            // A missing chunk gives an empty value with material 0 and is never created here.
            return new VoxelValue(0,0);
        }

        VoxelValue value;
        if (!chunksMap[chunkID].data.mapValues.TryGetValue(localIndexPoint, out value))
        {
            // A point missing from the chunk is generated on demand and, by default, stored, so
            // the first read defines the value.
            value = chunksMap[chunkID].getNewValue(globalIndexPoint, setValue);
        }
        return value;
    }

    /// <summary>
    /// Tells if a value is registered in a chunk-data yet, is read-only.
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <returns></returns>
    public bool containsGlobalMapValue(Vector3Int globalIndexPoint)
    {
        Vector3Int chunkID = HelperFunctions.getChunkIDFromIndexPoint(globalIndexPoint);
        Vector3Int localIndexPoint = HelperFunctions.globalToLocalIndexPoint(globalIndexPoint);
        
        if (!chunksMap.ContainsKey(chunkID))
        {
            Debug.LogWarning(
                $"Tried to access a chunk, that wasn't generated yet. ChunkId: {chunkID}");
            return false;
        }

        return chunksMap[chunkID].data.mapValues.ContainsKey(localIndexPoint);
    }

    /// <summary>
    /// This method will replace the material and value, if overrideMaterial is set to true.
    /// </summary>
    /// <param name="newVoxelValue"></param>
    /// <param name="globalIndexPoint"></param>
    /// <param name="overrideMaterial"></param>
    public void setMapValue(VoxelValue newVoxelValue, Vector3Int globalIndexPoint, bool overrideMaterial = false)
    {
        Vector3Int chunkID = HelperFunctions.getChunkIDFromIndexPoint(globalIndexPoint);
        Vector3Int localIndexPoint = HelperFunctions.globalToLocalIndexPoint(globalIndexPoint);
        
        MapChunk mapChunk;
        if (!chunksMap.TryGetValue(chunkID, out mapChunk))
        {
            Debug.LogError($"No chunk at: {chunkID}");
            return;
        }

        // An existing material is kept unless overrideMaterial is set; new points always take the
        // given material.
        if (overrideMaterial || !mapChunk.data.mapValues.ContainsKey(localIndexPoint))
        {
            insertUpdateMapValue(mapChunk, localIndexPoint, new VoxelValue(newVoxelValue.material, newVoxelValue.getValue()));
        }
        else {
            insertUpdateMapValue(mapChunk, localIndexPoint, new VoxelValue(mapChunk.data.mapValues[localIndexPoint].material, newVoxelValue.getValue()));
        }
        
        // The colour always uses the given material, even when the stored material was kept above.
        setPixelInMapColors(newVoxelValue, globalIndexPoint);
    }

    /// <summary>
    /// Does something some version of a single-line-ternary operator would do: Decide if value exists, then update it, else add.
    /// </summary>
    /// <param name="mapChunk"></param>
    /// <param name="localIndexPoint"></param>
    /// <param name="voxelValue"></param>
    private void insertUpdateMapValue(MapChunk mapChunk, Vector3Int localIndexPoint, VoxelValue voxelValue)
    {
        if (mapChunk.data.mapValues.ContainsKey(localIndexPoint))
        {
            mapChunk.data.mapValues[localIndexPoint] = new VoxelValue(voxelValue.material, voxelValue.getValue());
        }
        else
        {
            mapChunk.data.mapValues.Add(localIndexPoint, new VoxelValue(voxelValue.material, voxelValue.getValue()));
        }
    }
    #endregion
}
