/*
 * Keeps map chunks generated around the object tagged "Player". Start caches that transform and
 * starts a loop that, every checkInterval seconds, asks MapGenerator to create chunks and build
 * their geometry within distance chunks of the player. spawnAroundPosition is public and static,
 * so other code can spawn around any point and choose processInstantly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ChunkSpawner : MonoBehaviour
{
    Transform player;
    public float minDistance = 20;
    public int distance = 4;
    public float checkInterval = 0.5f;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        StartCoroutine(spawnChunks());
    }
    IEnumerator spawnChunks()
    {
        yield return null;
        while (this.enabled)
        {
            yield return spawnAroundPosition(player.position, distance, false);
            yield return new WaitForSeconds(checkInterval);
        }
    }

    public static IEnumerator spawnAroundPosition(Vector3 origin, int distance, bool processInstantly)
    {

        var nearestChunkId = HelperFunctions.getChunkIDFromWorldPoint(origin);

        List<Vector3Int> nearChunks = HelperFunctions.getNearChunks(nearestChunkId, distance, 2);
        // The candidate list from getNearChunks is narrowed by filterChunksByRadius, using the
        // same center and distance, before any chunk is created.
        nearChunks = HelperFunctions.filterChunksByRadius(nearChunks, nearestChunkId, distance);

        foreach (Vector3Int chunk in nearChunks)
        {
            // While MapGenerator.isMapBusy is set, the coroutine yields one frame before creating
            // the next chunk.
            if (MapGenerator.isMapBusy)
            {
                yield return null;
            }
            createNewChunk(chunk, processInstantly);
        }
    }

    static void createNewChunk(Vector3Int chunkID, bool processInstantly)
    {
        MapGenerator.instance.createNewChunk(chunkID, null);
        MapGenerator.instance.chunksMap[chunkID].generateGeometry(processInstantly);
    }

}
