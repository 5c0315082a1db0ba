using UnityEngine;
using VoxelEngine.Persistence;

/// <summary>
/// The start of the game, on the map handler: creates the map when the scene starts, F5 saves it and
/// F9 loads it again.
/// </summary>
public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Passed on to createMap; 0 makes no chunks at all.
    /// </summary>
    public int chunkCount = 1;
    public GenerationType generateFrom = GenerationType.noise;

    void Start()
    {
        MapGenerator.instance.createMap(chunkCount, generateFrom);
        // A first-person game: the cursor is locked and hidden, which the terrain editor waits for.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            PersistenceManager.saveMap();
        }
        if (Input.GetKeyDown(KeyCode.F9))
        {
            PersistenceManager.loadMap();
        }
    }
}
