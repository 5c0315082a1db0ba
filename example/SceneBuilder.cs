// The example's scene: what a Unity scene would hold, built in code. The assets (profiles, materials,
// sounds, heightmap) are made here in their plainest working form; sounds and art are blank.
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    public GameObject mapHandler;
    public GameObject player;
    public PlayerInventory inventory;
    public TextureBundle textureBundle;
    public MapProfile mapProfile;

    /// <summary>
    /// Builds the scene in a fixed order: the map first, because it creates mapProfile and
    /// textureBundle, which buildTool reads, then the player at (8, 40, 8), then each part.
    /// generateFrom and chunkCount go to the SaveManager and heightmap to the MapGenerator.
    /// </summary>
    public static SceneBuilder Build(GenerationType generateFrom = GenerationType.noise, Texture2D heightmap = null, int chunkCount = 1)
    {
        Engine.Reset();
        SceneBuilder scene = new SceneBuilder();
        scene.buildMap(generateFrom, heightmap, chunkCount);
        scene.buildPlayer(new Vector3(8, 40, 8));
        // Each part of the game adds its objects in a file of its own.
        scene.buildEditing();
        scene.buildItems();
        scene.buildTool();
        scene.buildDynamite();
        scene.buildRope();
        scene.buildMachines();
        return scene;
    }

    /// <summary>
    /// Declared here without bodies; by C# rules a call to a partial method with no implementing
    /// declaration does nothing, so any of these parts can be left out.
    /// </summary>
    partial void buildEditing();
    partial void buildItems();
    partial void buildTool();
    partial void buildDynamite();
    partial void buildRope();
    partial void buildMachines();

    /// <summary>
    /// The height of the noise terrain (MapGeneratorData's default noise options) at a world point,
    /// for placing objects before the map exists.
    /// </summary>
    public static float groundHeight(float x, float z)
    {
        float side = MapGenerator.voxelSideLength;
        // World x and z are divided by the voxel side length and rounded to the nearest voxel
        // index; y plays no part.
        Vector3Int index = new Vector3Int(Mathf.RoundToInt(x / side), 0, Mathf.RoundToInt(z / side));
        // Always the noise generation with these fixed options and a zero offset, whatever
        // generateFrom Build was given; the whole height plus its fraction is in voxels.
        int height = MapGenerator.GenerationHeight(index, out float fraction, GenerationType.noise, null, new[] { 50f, 25f }, 20, 32, Vector2Int.zero);
        return (height + fraction) * side;
    }

    public static AudioClip clip(string name, float seconds = 0.3f)
    {
        // Mono, 44100 samples a second, not streamed; the sample count is truncated, so the
        // default 0.3 s gives 13230 samples and 0.1 s gives 4410.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    /// <summary>
    /// A heightmap whose left half (x below half the width) is white and right half black.
    /// </summary>
    public static Texture2D splitHeightmap(int size = 256)
    {
        Texture2D texture = new Texture2D(size, size);
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                // Integer division: for 256, columns 0 to 127 are white and 128 to 255 black; for
                // an odd size such as 5, only columns 0 and 1 are white.
                texture.SetPixel(x, y, x < size / 2 ? Color.white : Color.black);
            }
        }
        // SetPixel changes take effect on the texture only after Apply.
        texture.Apply();
        return texture;
    }

    public static GameObject child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject gameObject = new GameObject(name);
        // With worldPositionStays false the new object keeps its local transform, so the
        // localPosition set next is relative to the parent.
        gameObject.transform.SetParent(parent.transform, false);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    public static void visible(GameObject gameObject)
    {
        // An empty mesh: the object gets a filter and a renderer but draws no geometry.
        gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        gameObject.AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// Makes an item the player can pick up: tagged Interactable, with a body, a box of the given
    /// size, a renderer, a blank icon and its usage hints.
    /// </summary>
    public static T collectible<T>(GameObject item, Vector3 size, string hint1, string hint2) where T : CollectibleItem
    {
        // ItemName is copied from the GameObject's name, so the name must be set first; every
        // caller in the scene builder creates the object inactive and activates it only after this
        // returns.
        item.tag = "Interactable";
        item.AddComponent<Rigidbody>();
        item.AddComponent<BoxCollider>().size = size;
        visible(item);
        T collectible = item.AddComponent<T>();
        collectible.ItemName = item.name;
        collectible.icon = new Material();
        collectible.usageHint1 = hint1;
        collectible.usageHint2 = hint2;
        return collectible;
    }

    void buildMap(GenerationType generateFrom, Texture2D heightmap, int chunkCount)
    {
        // Four materials in the order Grass, Dirt, Stone, Granite; the tiling list and the
        // profile's voxelMaterial and materialThickness lists below each have four entries,
        // matched by position.
        VoxelMaterialLibrary library = ScriptableObject.CreateInstance<VoxelMaterialLibrary>();
        foreach (string name in new[] { "Grass", "Dirt", "Stone", "Granite" })
        {
            library.materials.Add(new MaterialProperty(name));
        }
        textureBundle = ScriptableObject.CreateInstance<TextureBundle>();
        textureBundle.material = new Material();
        textureBundle.voxelMaterialLibrary = library;
        textureBundle.tiling.AddRange(new[] { 1f, 0.5f, 2f, 1.5f });
        mapProfile = ScriptableObject.CreateInstance<MapProfile>();
        mapProfile.voxelMaterial.AddRange(new byte[] { 0, 1, 2, 3 });
        mapProfile.materialThickness.AddRange(new[] { 1, 4, 8, 1000 });

        // The chunk template is tagged MapChunk, made a prefab through Engine.MakePrefab and
        // handed to the MapGenerator as MapChunkPreset.
        GameObject chunk = new GameObject("MapChunk");
        chunk.tag = "MapChunk";
        chunk.AddComponent<MapChunk>();
        chunk.AddComponent<BoxCollider>();
        chunk.AddComponent<MeshFilter>();
        chunk.AddComponent<MeshRenderer>().sharedMaterial = textureBundle.material;
        chunk.AddComponent<MeshCollider>();
        Engine.MakePrefab(chunk);

        mapHandler = new GameObject("Map");
        // Kept inactive until every component is added and its fields set, then activated at the
        // end, the same pattern the player and the other objects follow.
        mapHandler.SetActive(false);
        mapHandler.tag = "VoxelMapHandler";
        MapGenerator generator = mapHandler.AddComponent<MapGenerator>();
        generator.textureBundle = textureBundle;
        generator.mapProfile = mapProfile;
        generator.MapChunkPreset = chunk;
        // Without a heightmap a blank 64 by 64 texture is passed, so the generator always has one.
        generator.heightmap = heightmap ?? new Texture2D(64, 64);
        mapHandler.AddComponent<ChunkSpawner>().distance = 2;
        SaveManager saveManager = mapHandler.AddComponent<SaveManager>();
        saveManager.chunkCount = chunkCount;
        saveManager.generateFrom = generateFrom;
        mapHandler.SetActive(true);
    }

    void buildPlayer(Vector3 position)
    {
        player = new GameObject("Player");
        player.SetActive(false);
        player.tag = "Player";
        // Layer 2, like the machines' triggers; the interaction mask set below leaves this layer
        // out.
        player.layer = 2;
        player.transform.position = position;
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.height = 2f;
        // With height 2 and centre y -0.22 the capsule spans y -1.22 to 0.78 around the player's
        // origin; the model sits at its bottom, -1.22, and the camera at 0.6.
        controller.center = new Vector3(0, -0.22f, 0);
        player.AddComponent<CharacterMotor>();
        PlayerControls controls = player.AddComponent<PlayerControls>();
        controls.stepSounds.AddRange(new[] { clip("step1", 0.1f), clip("step2", 0.1f), clip("step3", 0.1f) });
        player.AddComponent<AudioSource>();
        // The body turns with Mouse X, the camera tilts with Mouse Y.
        player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;

        GameObject camera = child(player, "Camera", new Vector3(0, 0.6f, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
        // A root-level object, not parented to the camera, given to the TerrainEditor as its
        // origin.
        GameObject origin = new GameObject("Asset origin");
        camera.AddComponent<TerrainEditor>().origin = origin.transform;
        camera.AddComponent<CameraShake>();
        child(player, "Tool origin", new Vector3(0, 0.6f, 0));
        child(player, "Ground", Vector3.zero).AddComponent<PutPlayerOnGround>();
        GameObject drops = child(player, "Drop sounds", new Vector3(0, -1.2f, 0));
        drops.AddComponent<AudioSource>();
        drops.AddComponent<CharacterDropSounds>().dropSounds.AddRange(new[] { clip("drop1"), clip("drop2") });

        GameObject model = child(player, "Player model", new Vector3(0, -1.22f, 0));
        model.AddComponent<Animator>();
        visible(model);
        IKControl ik = model.AddComponent<IKControl>();
        ik.ikActive = true;
        // Hand points are 1.3 above the model origin, which is 0.08 above the player's origin;
        // holding points are 0.3 to each side and 0.4 ahead, targets 0.05 nearer the middle, rests
        // lower and closer to the body, poles higher and behind.
        ik.rightHandHolding = child(model, "Right hand", new Vector3(0.3f, 1.3f, 0.4f)).transform;
        ik.leftHandHolding = child(model, "Left hand", new Vector3(-0.3f, 1.3f, 0.4f)).transform;
        ik.center = child(model, "Between hands", new Vector3(0, 1.3f, 0.45f)).transform;
        ik.rightHandObj = child(model, "Right hand target", new Vector3(0.25f, 1.3f, 0.4f)).transform;
        ik.leftHandObj = child(model, "Left hand target", new Vector3(-0.25f, 1.3f, 0.4f)).transform;
        ik.rightHandNoObj = child(model, "Right hand rest", new Vector3(0.3f, 1f, 0.1f)).transform;
        ik.leftHandNoObj = child(model, "Left hand rest", new Vector3(-0.3f, 1f, 0.1f)).transform;
        ik.rightPole = child(model, "Right pole", new Vector3(0.5f, 1.6f, -0.2f)).transform;
        ik.leftPole = child(model, "Left pole", new Vector3(-0.5f, 1.6f, -0.2f)).transform;

        GameObject canvas = new GameObject("Canvas");
        RectTransform canvasRect = canvas.AddComponent<RectTransform>();
        // A 1920 by 1080 canvas rectangle; the selection circle, money texts, hints, fail sound
        // and inventory space all hang under it.
        canvasRect.sizeDelta = new Vector2(1920, 1080);
        GameObject circle = child(canvas, "Selection circle", Vector3.zero);
        circle.AddComponent<RectTransform>();
        PlayerInteractions interactions = player.AddComponent<PlayerInteractions>();
        interactions.selectionCircle = circle.AddComponent<Image>();
        interactions.canvas = canvasRect;
        // Every layer but layer 2 (bit value 4), so PlayerInteractions' mask leaves out the player
        // and the triggers on that layer.
        interactions.layerMask = ~(1 << 2);
        player.AddComponent<LineRenderer>();
        GameObject projector = new GameObject("Throw target");
        interactions.projector = projector.AddComponent<Projector>();

        inventory = player.AddComponent<PlayerInventory>();
        inventory.moneyDisplay = child(canvas, "Money", Vector3.zero).AddComponent<Text>();
        inventory.moneyChange = child(canvas, "Money change", Vector3.zero).AddComponent<Text>();
        GameObject hintPanel = child(canvas, "Hint panel", Vector3.zero);
        inventory.hints = child(hintPanel, "Hints", Vector3.zero).AddComponent<Text>();
        inventory.fail = child(canvas, "Fail sound", Vector3.zero).AddComponent<AudioSource>();
        inventory.inventorySpace = child(canvas, "Inventory", Vector3.zero).transform;
        // The inventory slot template: an Image with an Icon image and a Key text as children,
        // made a prefab and handed to the inventory.
        GameObject slot = new GameObject("Slot");
        slot.AddComponent<RectTransform>();
        slot.AddComponent<Image>();
        child(slot, "Icon", Vector3.zero).AddComponent<Image>();
        child(slot, "Key", Vector3.zero).AddComponent<Text>();
        Engine.MakePrefab(slot);
        inventory.inventorySlot = slot;
        // Activated last, once interactions and inventory are wired.
        player.SetActive(true);
    }
}
