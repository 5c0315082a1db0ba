using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class HelperFunctions
{
    #region basics

    /// <summary>
    /// 
    /// Gets the id (cube) of the chunk near the given world point
    /// 
    /// </summary>
    /// <param name="worldPoint"></param>
    /// <returns></returns>
    public static Vector3Int getChunkIDFromWorldPoint(Vector3 worldPoint)
    {
        // The floor sends negative coordinates to the lower chunk. With mapChunkSize 10, x = -0.5
        // gives chunk -1, not 0.
        return Vector3Int.FloorToInt(worldPoint / MapGenerator.mapChunkSize);
    }

    /// <summary>
    /// 
    /// Gets the id of the chunk for the given index point.
    /// 
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <returns></returns>
    public static Vector3Int getChunkIDFromIndexPoint(Vector3 globalIndexPoint)
    {
        // This floors in the same way. With voxelQuantity 16, index -1 belongs to chunk -1 and
        // index 16 to chunk 1.
        return Vector3Int.FloorToInt(globalIndexPoint / MapGenerator.voxelQuantity);
    }

    /// <summary>
    /// 
    /// Gets the range in index points for the given chunk id.
    /// 
    /// </summary>
    /// <param name="chunkID"></param>
    /// <returns></returns>
    public static List<Vector2> getChunkRange(Vector3 chunkID)
    {
        // Both ends of the range are inclusive. With voxelQuantity 16, chunk 2 covers index 32 to
        // 47 on each axis.
        Vector3 chunkPositionID = chunkID * MapGenerator.voxelQuantity;
        List<Vector2> range = new List<Vector2>();
        range.Add(new Vector2(chunkPositionID.x, chunkPositionID.x + MapGenerator.voxelQuantity - 1));
        range.Add(new Vector2(chunkPositionID.y, chunkPositionID.y + MapGenerator.voxelQuantity - 1));
        range.Add(new Vector2(chunkPositionID.z, chunkPositionID.z + MapGenerator.voxelQuantity - 1));
        return range;
    }

    /// <summary>
    /// 
    /// Gets the world position of the chunk with the given chunk id.
    /// 
    /// </summary>
    /// <param name="chunkID"></param>
    /// <returns></returns>
    public static Vector3 getWorldPositionOfChunk(Vector3 chunkID)
    {
        return chunkID * MapGenerator.mapChunkSize;
    }

    /// <summary>
    /// 
    /// Transforms the global index point to the local index point of its chunk.
    /// 
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <returns></returns>
    public static Vector3Int globalToLocalIndexPoint(
        Vector3Int globalIndexPoint)
    {
        // Because the chunk id is floored, each local component always ends up between 0 and
        // voxelQuantity - 1. With quantity 16, global -1 gives local 15 in chunk -1.
        Vector3Int chunkPositionID = getChunkIDFromIndexPoint(globalIndexPoint) * MapGenerator.voxelQuantity;

        return globalIndexPoint - chunkPositionID;
    }

    /// <summary>
    /// 
    /// Transforms a global index point to a given chunks local index point.
    /// 
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <param name="otherChunk"></param>
    /// <returns></returns>
    public static Vector3Int localPointInOtherChunk(
        Vector3Int globalIndexPoint,
        Vector3Int otherChunk)
    {
        // The result can fall outside 0..voxelQuantity-1 when the point is not inside otherChunk.
        // With quantity 16, global 32 in chunk 1 gives local 16.
        Vector3Int chunkPositionID = otherChunk * MapGenerator.voxelQuantity;

        return globalIndexPoint - chunkPositionID;
    }

    /// <summary>
    /// 
    /// Changes a the local Index Point to a Global Index Point.
    /// 
    /// </summary>
    /// <param name="localIndexPoint"></param>
    /// <param name="chunkId"></param>
    /// <returns></returns>
    public static Vector3Int localToGlobalIndexPoint(Vector3Int localIndexPoint, Vector3Int chunkId)
    {
        return chunkId * MapGenerator.voxelQuantity + localIndexPoint;
    }

    /// <summary>
    /// 
    /// Transforms a world point to an index point.
    /// 
    /// </summary>
    /// <param name="worldPoint"></param>
    /// <returns></returns>
    public static Vector3Int worldPointToGlobalIndexPoint(Vector3 worldPoint)
    {
        // This rounds to the nearest grid point, while the chunk-id helpers floor. A point halfway
        // between grid points may therefore land on the next index.
        return Vector3Int.RoundToInt( worldPoint / MapGenerator.voxelSideLength );
    }

    /// <summary>
    /// 
    /// Gets the nearest index point (world coordinate) for a given world point.
    /// 
    /// </summary>
    /// <param name="worldPoint"></param>
    /// <returns></returns>
    public static Vector3 worldPointToNearestIndexPoint(Vector3 worldPoint)
    {
        var sideLength = MapGenerator.voxelSideLength;
        return new Vector3(
            Mathf.Round(worldPoint.x / sideLength) * sideLength,
            Mathf.Round(worldPoint.y / sideLength) * sideLength,
            Mathf.Round(worldPoint.z / sideLength) * sideLength);
    }

    /// <summary>
    /// 
    /// Sets if a Vector3 is near the other one.
    /// 
    /// </summary>
    /// <param name="vecA"></param>
    /// <param name="vecB"></param>
    /// <returns></returns>
    public static Boolean isSameVector3(Vector3 vecA,Vector3 vecB)
    {
        // The tolerance is checked per axis and includes the edge, so it tests a box around vecB
        // rather than a sphere.
        var step = 0.005f;
        var xc = vecA.x - vecB.x;
        var yc = vecA.y - vecB.y;
        var zc = vecA.z - vecB.z;
        if (Mathf.Abs(xc) <= step && Mathf.Abs(yc)<=step && Mathf.Abs(zc)<=step)
        {
            return true;
        } else
        {
            return false;
        }
    }

    #endregion

    #region new MetSearch functions

    /// <summary>
    /// 
    /// Gets the ids (cube) of chunks that are adjascent for the given chunk.
    /// 
    /// </summary>
    /// <param name="chunkId"></param>
    /// <returns></returns>
    public static List<Vector3Int> getAdjacentChunks(Vector3Int chunkId)
    {
        List<Vector3Int> adjacentChunks = new List<Vector3Int>();

        // Only up = -1 and up = 0 are visited, so the layer above is never included. The result
        // always holds 18 ids: one centre plus eight ring chunks on each of the two layers.
        for (int up = -1; up < 1; up++)
        {
            //middle
            Vector3Int middleChunk
                = Vector3Int.RoundToInt(chunkId + new Vector3(0, up, 0));
            adjacentChunks.Add(middleChunk);

            Vector3 startRelation = new Vector3(0, up, 1);

            // Eight 45-degree steps around the y axis walk the full ring of neighbours. The y
            // component is unchanged by this rotation.
            for (int i = 0; i < 8; i++)
            {
                // The diagonal steps give components of about 0.707, which round to 1. Rounding
                // also removes float error at the 90-degree steps, so ids such as (1, up, 0) come
                // out exact.
                Vector3Int adjacentChunk
                    = Vector3Int.RoundToInt(chunkId + startRelation);

                // collect chunks
                adjacentChunks.Add(adjacentChunk);

                startRelation
                    = Quaternion.AngleAxis(45, Vector3.up) * startRelation;
            }
        }

        return adjacentChunks;
    }

    public static List<Vector3Int> getNearChunks(Vector3Int chunkId, int sideDistance, int upDistance)
    {
        List<Vector3Int> chunks = new List<Vector3Int>();
        // All three ranges are half-open, from -distance to distance - 1, so the block sits
        // off-centre toward negative values. The count is (2*sideDistance)^2 * 2*upDistance, and a
        // distance of 0 returns an empty list.
        for (int deepness = -sideDistance; deepness < sideDistance; deepness++)
        {
            for (int up = -upDistance; up < upDistance; up++)
            {
                for (int width = -sideDistance; width < sideDistance; width++)
                {
                    Vector3Int adjacent = chunkId + new Vector3Int(deepness, up, width);
                    chunks.Add(adjacent);
                }
            }
        }
        return chunks;
    }

    public static List<Vector3Int> filterChunksByRadius(List<Vector3Int> chunkIds, Vector3Int origin, int radius)
    {
        // The loop reads the original list while removing from a copy, so the collection being
        // enumerated is never modified. Remove takes one matching entry per visit, so every copy
        // of a far duplicate is removed.
        List<Vector3Int> chunkIdsFiltered = new List<Vector3Int>(chunkIds);
        foreach (var item in chunkIds)
        {
            // Ids exactly at the radius are kept.
            if (Vector3.Distance(item, origin) > radius)
            {
                chunkIdsFiltered.Remove(item);
            }
        }

        return chunkIdsFiltered;
    }

    /// <summary>
    /// Gets the ids (cube) of chunks that are adjascent for the given chunk.
    /// Only horizontal adjascent.
    /// </summary>
    /// <param name="chunkId"></param>
    /// <returns></returns>
    public static List<Vector3Int> getAdjacentChunksHorizontally(Vector3Int chunkId)
    {
        List<Vector3Int> adjacentChunks = new List<Vector3Int>();

        //middle
        Vector3Int middleChunk
            = Vector3Int.RoundToInt(chunkId + Vector3Int.zero);
        adjacentChunks.Add(middleChunk);

        Vector3 startRelation = new Vector3(0, 0, 1);

        // This is the same ring walk as getAdjacentChunks but on the chunk's own layer only, which
        // gives 9 ids.
        for (int i = 0; i < 8; i++)
        {
            Vector3Int adjacentChunk
                = Vector3Int.RoundToInt(chunkId + startRelation);

            // collect chunks
            adjacentChunks.Add(adjacentChunk);

            startRelation
                = Quaternion.AngleAxis(45, Vector3.up) * startRelation;
        }

        return adjacentChunks;
    }

    /// <summary>
    /// 
    /// Gets the ids and index points for all chunks that have the same point.
    /// 
    /// </summary>
    /// <param name="chunkOrigin"></param>
    /// <param name="globalIndexPoint"></param>
    /// <returns></returns>
    public static Dictionary<Vector3Int, Vector3Int> getSamePointInDifferentChunks(Vector3Int chunkOrigin, Vector3Int globalIndexPoint)
    {
        // chunkOrigin is expected to be the chunk that contains globalIndexPoint. The local point
        // is computed from the global point, not from chunkOrigin.
        var localIndexPoint = HelperFunctions.globalToLocalIndexPoint(globalIndexPoint);
        // If no axis sits at local 0, the point is interior and no other chunk shares it.
        if (localIndexPoint.x != 0 && localIndexPoint.y != 0 && localIndexPoint.z != 0)
        {
            return new Dictionary<Vector3Int, Vector3Int>(0);
        }

        // Only the lower neighbours are checked, because local 0 on an axis matches voxelQuantity
        // in the chunk below. Each condition adds a different key, so Add never meets a duplicate
        // here. A corner point yields 7 entries.
        Dictionary<Vector3Int, Vector3Int> pointsInChunks = new Dictionary<Vector3Int, Vector3Int>();

        if (localIndexPoint.x == 0)
        {
            addOtherPoint(globalIndexPoint, new Vector3Int(chunkOrigin.x - 1, chunkOrigin.y, chunkOrigin.z), ref pointsInChunks);
        }

        if (localIndexPoint.y == 0)
        {
            addOtherPoint(globalIndexPoint, new Vector3Int(chunkOrigin.x, chunkOrigin.y - 1, chunkOrigin.z), ref pointsInChunks);
        }

        if (localIndexPoint.z == 0)
        {
            addOtherPoint(globalIndexPoint, new Vector3Int(chunkOrigin.x, chunkOrigin.y, chunkOrigin.z - 1), ref pointsInChunks);
        }

        if (localIndexPoint.x == 0 && localIndexPoint.y == 0)
        {
            addOtherPoint(globalIndexPoint, new Vector3Int(chunkOrigin.x - 1, chunkOrigin.y - 1, chunkOrigin.z), ref pointsInChunks);
        }

        if (localIndexPoint.x == 0 && localIndexPoint.z == 0)
        {
            addOtherPoint(globalIndexPoint, new Vector3Int(chunkOrigin.x - 1, chunkOrigin.y, chunkOrigin.z - 1), ref pointsInChunks);
        }

        if (localIndexPoint.y == 0 && localIndexPoint.z == 0)
        {
            addOtherPoint(globalIndexPoint, new Vector3Int(chunkOrigin.x, chunkOrigin.y - 1, chunkOrigin.z - 1), ref pointsInChunks);
        }

        if (localIndexPoint.x == 0 && localIndexPoint.y == 0 && localIndexPoint.z == 0)
        {
            addOtherPoint(globalIndexPoint, new Vector3Int(chunkOrigin.x - 1, chunkOrigin.y - 1, chunkOrigin.z - 1), ref pointsInChunks);
        }

        return pointsInChunks;
    }

    /// <summary>
    /// 
    /// Calculates the position of the given index point in the given chunk and ads it to the list.
    /// 
    /// </summary>
    /// <param name="globalIndexPoint"></param>
    /// <param name="chunkId"></param>
    /// <param name="pointsInChunks"></param>
    private static void addOtherPoint(Vector3Int globalIndexPoint, Vector3Int chunkId, ref Dictionary<Vector3Int, Vector3Int> pointsInChunks)
    {
        var localPointInChunk = HelperFunctions.localPointInOtherChunk(globalIndexPoint, chunkId);
        // Dictionary.Add throws if chunkId is already present.
        pointsInChunks.Add(chunkId, localPointInChunk);
    }


    #endregion
}
