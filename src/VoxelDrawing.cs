/*
 * Edits the voxel map and rebuilds the affected meshes. Each draw coroutine waits until
 * MapGenerator.isMapBusy is clear and then sets it. It writes values through
 * MapGenerator.instance.setMapValue and passes each written index to registerChangedCubes, which
 * marks neighbouring cube indices in changedMapCubes. A calculate pass then regenerates those
 * cubes and collects their chunk IDs in changesInChunks. applyChangesInChunks rebuilds those chunk
 * meshes and clears both sets before the lock is released. Most long loops hand over to the next
 * frame after about 10 ms.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

public class VoxelDrawing : MonoBehaviour
{
    /// <summary>
    /// Cube indices that must be regenerated. registerSurroundingCubes fills it and
    /// applyChangesInChunks empties it; as a set, an index touched many times in one draw is
    /// regenerated once.
    /// </summary>
    private HashSet<Vector3Int> changedMapCubes = new HashSet<Vector3Int>();
    /// <summary>
    /// Chunk IDs recorded by generateOneCube during the current draw; each one gets applyMapToMesh
    /// once.
    /// </summary>
    private HashSet<Vector3Int> changesInChunks = new HashSet<Vector3Int>();
    /// <summary>
    /// Record of every value written while collectAllChanges is true. A later write to the same
    /// index replaces the earlier entry, and nothing in this class clears it.
    /// </summary>
    public Dictionary<Vector3Int, VoxelValue> totalChangedMapCubes = new Dictionary<Vector3Int, VoxelValue>();

    /// <summary>
    /// Shared presets: the first suppresses cubeChangedToZero during a draw, the second lets it
    /// fire.
    /// </summary>
    public static readonly DrawConfiguration standardDrawConfiguration = new DrawConfiguration(callZeroEvent: false);
    public static readonly DrawConfiguration drawConfigurationWithCall = new DrawConfiguration(callZeroEvent: true);
    public bool collectAllChanges;
    /// <summary>
    /// Each draw copies its configuration into this flag at the start and sets it back to true on
    /// finishing or leaving early.
    /// </summary>
    public bool callCubeZeroEvent = true;

    /// <summary>
    /// Raised by registerChangedCubes with the index and material of a voxel whose new value is 0.
    /// </summary>
    public VoxelChangeEvent cubeChangedToZero = new VoxelChangeEvent();
    [System.Serializable]
    public class VoxelChangeEvent : UnityEvent<Vector3Int, byte> { }

    /// <summary>
    /// Awake inverts this value, so the tool raycast hits every layer except those whose bits are
    /// set in the stored number.
    /// </summary>
    private int drawMask = 534020;
    private void Awake()
    {
        drawMask = ~drawMask;
    }

    // OBJECTS
    public void DrawCuboid(DrawConfiguration drawConfiguration, Vector3 pointA, Vector3 pointB, byte fillingValue, int material)
    {
        // The two corners are world points in any order, because Cuboid sorts each axis range.
        StartCoroutine(Cuboid(drawConfiguration, pointA, pointB, fillingValue, material));
    }

    // OBJECTS
    public void DrawCuboid(DrawConfiguration drawConfiguration, Vector3 pointA, float length, float height, float width, byte fillingValue, int material, bool xIsCenter = false, bool yIsCenter = false, bool zIsCenter = false)
    {
        // b is the far corner from pointA, and each centered flag shifts both corners back by half
        // that size. For example, pointA.x 0, length 4 and xIsCenter give x from -2 to 2.
        Vector3 b = new Vector3(pointA.x + length, pointA.y + height, pointA.z + width);
        if (xIsCenter)
        {
            pointA -= Vector3.right * length / 2;
            b -= Vector3.right * length / 2;
        }
        if (yIsCenter)
        {
            pointA -= Vector3.up * height / 2;
            b -= Vector3.up * height / 2;
        }
        if (zIsCenter)
        {
            pointA -= Vector3.forward * width / 2;
            b -= Vector3.forward * width / 2;
        }
        StartCoroutine(Cuboid(drawConfiguration, pointA, b, fillingValue, material));
    }

    public void DrawCube(DrawConfiguration drawConfiguration,Vector3 drawingCenter, float sideLength, byte fillingValue, int material)
    {
        // Halved so each corner sits half a side from the center: center (5,5,5) with side 2 gives
        // (4,4,4) and (6,6,6).
        sideLength /= 2;
        Vector3 pointA = new Vector3(drawingCenter.x - sideLength, drawingCenter.y - sideLength, drawingCenter.z - sideLength);
        Vector3 pointB = new Vector3(drawingCenter.x + sideLength, drawingCenter.y + sideLength, drawingCenter.z + sideLength);
        StartCoroutine(Cuboid(drawConfiguration, pointA, pointB, fillingValue, material));
    }

    public void DrawSphere(DrawConfiguration drawConfiguration,Vector3 pos, float r, byte amount, int material, bool overrideMaterial = false)
    {
        StartCoroutine(Sphere(drawConfiguration, pos.x, pos.y, pos.z, r, amount, material, overrideMaterial));
    }

    public void DrawSphere(DrawConfiguration drawConfiguration, Vector3 pos, float r, byte amount, bool overrideMaterial = false)
    {
        // Material -1 makes Sphere keep each voxel's existing material and pass false as
        // setMapValue's third argument.
        StartCoroutine(Sphere(drawConfiguration, pos.x, pos.y, pos.z, r, amount, -1, overrideMaterial));
    }

    public void DrawSingleVoxel(DrawConfiguration drawConfiguration, Vector3 pos, byte amount, int material)
    {
        // Snaps the point to the nearest voxel index and back to world space, so the radius-1
        // sphere is drawn around that voxel's position.
        int posX = (int)Mathf.Round(pos.x / MapGenerator.voxelSideLength);
        int posY = (int)Mathf.Round(pos.y / MapGenerator.voxelSideLength);
        int posZ = (int)Mathf.Round(pos.z / MapGenerator.voxelSideLength);

        StartCoroutine(Sphere(drawConfiguration, posX * MapGenerator.voxelSideLength, posY * MapGenerator.voxelSideLength, posZ * MapGenerator.voxelSideLength, 1, amount, material, false));
    }

    IEnumerator Sphere(DrawConfiguration drawConfiguration, float X, float Y, float Z, float r, byte amount, int material, bool overrideMaterial = false)
    {
        // Global lock shared by every draw coroutine. It is set before any write and cleared on
        // every exit path.
        while (MapGenerator.isMapBusy) { yield return null; }

        callCubeZeroEvent = drawConfiguration.callZeroEvent;
        MapGenerator.isMapBusy = true;
        Stopwatch stopwatch = Stopwatch.StartNew();


        // The radius is rounded for the distance test, while the center keeps its float position;
        // r 2.6 gives radius 3.
        int radius = Mathf.RoundToInt(r);
        var chunkID = HelperFunctions.getChunkIDFromWorldPoint(new Vector3(X, Y, Z));

        // Nothing is drawn when the chunk holding the center is missing from chunksMap, and both
        // flags are restored before leaving.
        if (!MapGenerator.instance.chunksMap.ContainsKey(chunkID))
        {
            callCubeZeroEvent = true;
            MapGenerator.isMapBusy = false;
            yield break;
        }

        int posX = (int)Mathf.Round(X / MapGenerator.voxelSideLength);
        int posY = (int)Mathf.Round(Y / MapGenerator.voxelSideLength);
        int posZ = (int)Mathf.Round(Z / MapGenerator.voxelSideLength);

        // The scan box reaches twice the radius in indices on each side of the center. Only
        // indices whose world position lies within radius of the center are changed.
        Vector2Int xRange = new Vector2Int(posX - (radius) * 2, posX + (radius) * 2);
        Vector2Int yRange = new Vector2Int(posY - (radius) * 2, posY + (radius) * 2);
        Vector2Int zRange = new Vector2Int(posZ - (radius) * 2, posZ + (radius) * 2);

        for (int iX = xRange.x; iX <= xRange.y; iX++)
        {
            for (int iY = yRange.x; iY <= yRange.y; iY++)
            {
                for (int iZ = zRange.x; iZ <= zRange.y; iZ++)
                {
                    Vector3Int pos = new Vector3Int(iX, iY, iZ);
                    Vector3 worldPos = new Vector3(iX, iY, iZ) * MapGenerator.voxelSideLength;

                    float d = (new Vector3(X, Y, Z) - worldPos).magnitude;
                    if (d <= radius)
                    {
                        VoxelValue voxelValue = MapGenerator.instance.getGlobalMapValue(pos, true);

                        byte m = (material != -1) ? (byte)material : voxelValue.material;
                        byte v = voxelValue.getValue();

                        // Amounts below MarchingCubes.targetValue carve matter away, and others
                        // add it. In both cases the outer shell, within one voxel side of the
                        // edge, gets a graded value instead of amount.
                        if (amount < MarchingCubes.targetValue)
                        {
                            if (d > radius - MapGenerator.voxelSideLength)
                            {
                                // shellValue falls from maxValue toward 0 as the fractional part
                                // of d in voxel sides grows. A d of 3.25 sides gives a fraction of
                                // 0.25, so 0.75 of maxValue is subtracted from the current value.
                                int shellValue = Mathf.RoundToInt((MarchingCubes.maxValue) - (MarchingCubes.maxValue) * (d / MapGenerator.voxelSideLength % 1));
                                voxelValue = new VoxelValue(m, voxelValue.getValue() - shellValue);
                            }
                            else if (d <= radius - MapGenerator.voxelSideLength)
                            {
                                voxelValue = new VoxelValue(m, amount);
                            }

                            // Voxels that were empty and stay empty are neither written nor
                            // registered unless overrideMaterial is set.
                            if (voxelValue.getValue() == 0 && v == 0 && !overrideMaterial)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (d > radius - MapGenerator.voxelSideLength)
                            {
                                int shellValue = Mathf.RoundToInt((MarchingCubes.maxValue) - (MarchingCubes.maxValue) * (d / MapGenerator.voxelSideLength % 1));

                                // When adding, neither the shell nor the interior lowers a voxel,
                                // because the larger of the new and existing values is kept.
                                int higherVoxel = (shellValue > voxelValue.getValue()) ? shellValue : voxelValue.getValue();
                                voxelValue = new VoxelValue(m, higherVoxel);
                            }
                            else if (d <= radius - MapGenerator.voxelSideLength)
                            {
                                int higherVoxel = (amount > voxelValue.getValue()) ? amount : voxelValue.getValue();
                                voxelValue = new VoxelValue(m, higherVoxel);
                            }

                            // The same skip applies to voxels that were already at maxValue and
                            // stay full.
                            if (voxelValue.getValue() == MarchingCubes.maxValue && v == MarchingCubes.maxValue && !overrideMaterial)
                            {
                                continue;
                            }
                        }

                        // The third argument is true only when an explicit material was given.
                        MapGenerator.instance.setMapValue(voxelValue, pos, !(material == -1));
                        registerChangedCubes(new Vector3Int(iX, iY, iZ), voxelValue);
                    }
                }
            }
            // Checked after each X slice: past 10 ms, the loop continues next frame with a
            // restarted stopwatch.
            if (stopwatch.ElapsedMilliseconds > 10)
            {
                UnityEngine.Debug.Log("Values verändern dauert lang");
                yield return null;
                stopwatch.Reset();
                stopwatch.Start();
            }
        }

        // Regenerates the marked cubes across frames and then rebuilds the touched chunk meshes;
        // only after that is the lock released.
        yield return calculateChangesInChunksDelayed(stopwatch, 10);
        applyChangesInChunks();
        callCubeZeroEvent = true;
        MapGenerator.isMapBusy = false;
    }
    IEnumerator Cuboid(DrawConfiguration drawConfiguration, Vector3 pointA, Vector3 pointB,  byte fillingValue, int material)
    {
        while (MapGenerator.isMapBusy) { yield return null; }

        callCubeZeroEvent = drawConfiguration.callZeroEvent;
        MapGenerator.isMapBusy = true;
        Stopwatch stopwatch = Stopwatch.StartNew();


        // Corners become voxel indices by rounding, and each axis range is then ordered low to
        // high so the loops run for any corner order.
        Vector3Int startPoint = Vector3Int.RoundToInt(pointA / MapGenerator.voxelSideLength);
        Vector3Int endPoint = Vector3Int.RoundToInt(pointB / MapGenerator.voxelSideLength);


        Vector2Int xRange = new Vector2Int(startPoint.x, endPoint.x);
        Vector2Int yRange = new Vector2Int(startPoint.y, endPoint.y);
        Vector2Int zRange = new Vector2Int(startPoint.z, endPoint.z);

        if (startPoint.x > endPoint.x)
        {
            xRange = new Vector2Int(endPoint.x, startPoint.x);
        }
        if (startPoint.y > endPoint.y)
        {
            yRange = new Vector2Int(endPoint.y, startPoint.y);
        }
        if (startPoint.z > endPoint.z)
        {
            zRange = new Vector2Int(endPoint.z, startPoint.z);
        }


        // Only the chunk holding pointA is checked before writing.
        var cubeChunk = HelperFunctions.getChunkIDFromWorldPoint(pointA);
        if (!MapGenerator.instance.chunksMap.ContainsKey(cubeChunk))
        {
            callCubeZeroEvent = true;
            MapGenerator.isMapBusy = false;
            yield break;
        }

        for (int iX = xRange.x; iX <= xRange.y; iX++)
            {
                for (int iY = yRange.x; iY <= yRange.y; iY++)
                {
                    for (int iZ = zRange.x; iZ <= zRange.y; iZ++)
                    {
                        Vector3Int pos = new Vector3Int(iX, iY, iZ);
                        VoxelValue voxelValue = MapGenerator.instance.getGlobalMapValue(pos, true);

                        byte newMaterial = (material != -1) ? (byte)material : voxelValue.material;
                        
                        // A voxel is skipped when the fill is empty and the voxel already empty,
                        // or when the fill is full and the voxel already full. Every other voxel
                        // is overwritten with fillingValue and the chosen material.
                        if (!((fillingValue <= 0 && voxelValue.getValue() <= 0) || (fillingValue >= MarchingCubes.maxValue && voxelValue.getValue() >= MarchingCubes.maxValue)))
                        {
                            voxelValue = new VoxelValue(newMaterial, fillingValue);
                            MapGenerator.instance.setMapValue(voxelValue, pos,true);
                            registerChangedCubes(pos, voxelValue);
                        }
                    }
                }
                if (stopwatch.ElapsedMilliseconds > 10)
                {
                    yield return null;
                    stopwatch.Reset();
                    stopwatch.Start();
                }
            }


        yield return calculateChangesInChunksDelayed(stopwatch, 10);
        applyChangesInChunks();
        callCubeZeroEvent = true;
        MapGenerator.isMapBusy = false;
    }

    // VISUALIZATION
    public void WithStencilByTool(VoxelTool voxelTool, Transform playerTransform, float playerYoffset = 0)
    {
        StartCoroutine(StencilByTool(voxelTool, playerTransform, playerYoffset));
    }
    public void WithStencil(StencilDrawProperty stencilDrawProperty, Transform playerTransform, float playerYoffset = 0)
    {
        StartCoroutine(Stencil(stencilDrawProperty, playerTransform, playerYoffset));
    }


    IEnumerator StencilByTool(VoxelTool voxelTool, Transform originTransform, float objectYoffset = 0)
    {
        while (MapGenerator.isMapBusy) { yield return null; }


        MapGenerator.isMapBusy = true;
        Stopwatch stopwatch = Stopwatch.StartNew();

        var playerChunkId = HelperFunctions.getChunkIDFromWorldPoint(originTransform.position);
        if (!MapGenerator.instance.chunksMap.ContainsKey(playerChunkId))
        {
            MapGenerator.isMapBusy = false;
            yield break;
        }

        // Stencil point offsets are multiplied by half a voxel side before being placed in the
        // origin's local space.
        float raySpacing = MapGenerator.voxelSideLength / 2;
        // change stencil
        int pointCounter = 0;
        foreach (StencilPoint point in voxelTool.properties._stencil.area)
        {
            Ray stencilPointRay = getStencilPointRay(originTransform, voxelTool.properties.reach, objectYoffset, point, raySpacing);
            VoxelValue changedVoxelBy = changeVoxelAtStencilPointByTool(voxelTool, stencilPointRay, point);

            // Tool sounds play only for a changed point at x 0 with y equal to the stencil width,
            // or for one of the last two points of the area.
            bool isMaxVoxel = ((int)point.position.y == voxelTool.properties._stencil.width && (int)point.position.x == 0);
            if (changedVoxelBy != null)
            {

                if (isMaxVoxel || (pointCounter >= voxelTool.properties._stencil.area.Count - 2))
                {
                    makeSomeToolSounds(voxelTool, changedVoxelBy);
                }


            }
            if (stopwatch.ElapsedMilliseconds > 10)
            {
                yield return null;
                stopwatch.Restart();

            }

            pointCounter++;
        }


        // Regenerates in a single frame here, unlike the other draws, which spread this step
        // across frames.
        calculateChangesInChunks();
        applyChangesInChunks();

        MapGenerator.isMapBusy = false;
    }
    VoxelValue changeVoxelAtStencilPointByTool(VoxelTool voxelTool, Ray stencilPointRay, StencilPoint point)
    {
        // The ray length is limited to the tool's reach and filtered by the mask inverted in
        // Awake.
        if (Physics.Raycast(stencilPointRay, out RaycastHit hit,  voxelTool.properties.reach, drawMask))
        {
            Vector3Int globalIndexPoint = HelperFunctions.worldPointToGlobalIndexPoint(hit.point);
            var voxelValue = MapGenerator.instance.getGlobalMapValue(globalIndexPoint, false);

            // With removeMatter the influence is positive and defineMapValueByTool subtracts it;
            // otherwise the negative sign makes it add matter.
            float multiplierByTool = (voxelTool.properties.removeMatter) ? 1 : -1;

            voxelValue = getAlternateMapValue(voxelValue, hit, ref globalIndexPoint);
            // Null, for a miss or for removing from an empty voxel, means no change, and the
            // caller then plays no sound.
            if (voxelValue.getValue() == 0 && voxelTool.properties.removeMatter == true)
            {
                // if its empty and it should be removed, return
                return null;
            }
            voxelValue = defineMapValueByTool(voxelTool, voxelValue, point.influence * multiplierByTool, globalIndexPoint);

            MapGenerator.instance.setMapValue(voxelValue, globalIndexPoint, false);
            registerChangedCubes(globalIndexPoint, voxelValue);
            return voxelValue;
        }
        return null;
    }


    IEnumerator Stencil(StencilDrawProperty property, Transform originTransform, float objectYoffset = 0)
    {
        while (MapGenerator.isMapBusy) { yield return null; }


        MapGenerator.isMapBusy = true;
        Stopwatch stopwatch = Stopwatch.StartNew();

        var playerChunkId = HelperFunctions.getChunkIDFromWorldPoint(originTransform.position);
        if (!MapGenerator.instance.chunksMap.ContainsKey(playerChunkId))
        {
            MapGenerator.isMapBusy = false;
            yield break;
        }

        float raySpacing = MapGenerator.voxelSideLength / 2;
        // change stencil
        foreach (StencilPoint point in property.stencil.area)
        {
            Ray stencilPointRay = getStencilPointRay(originTransform, property.reach, objectYoffset, point, raySpacing);

            changeVoxelAtStencilPoint(property, stencilPointRay, point);

            if (stopwatch.ElapsedMilliseconds > 10)
            {
                yield return null;
                stopwatch.Reset();
                stopwatch.Start();
            }
        }


        yield return calculateChangesInChunksDelayed(stopwatch, 10);
        applyChangesInChunks();

        // Holds the lock for another 0.1 s after the meshes are rebuilt, so queued draws start
        // later.
        yield return new WaitForSeconds(0.1f);

        MapGenerator.isMapBusy = false;
    }
    void changeVoxelAtStencilPoint(StencilDrawProperty property, Ray stencilPointRay, StencilPoint point)
    {
        // Sets the bits for layers 2, 9 and 10 and then inverts the mask, so the raycast ignores
        // exactly those layers.
        int layerMask1 = 1 << 2;
        layerMask1 |= 1 << 9;
        layerMask1 |= 1 << 10;

        layerMask1 = ~layerMask1;

        if (Physics.Raycast(stencilPointRay, out RaycastHit hit, property.reach, layerMask1))
        {
            Vector3Int globalIndexPoint = HelperFunctions.worldPointToGlobalIndexPoint(hit.point);
            var voxelValue = MapGenerator.instance.getGlobalMapValue(globalIndexPoint, false);
            float addOrSubtract = (property.add) ? 1 : -1;

            voxelValue = getAlternateMapValue(voxelValue, hit, ref globalIndexPoint);
            // The change is amount times influence, signed by add, and the sum is clamped to
            // 0..maxValue. For example, value 100, amount 50, influence 0.5 and subtracting give
            // an increment of -25 and a result of 75.
            int increment = Mathf.RoundToInt(addOrSubtract * property.amount * point.influence);
            byte v = (byte)Mathf.Clamp((voxelValue.getValue() + increment), 0, MarchingCubes.maxValue);

            // The property's material always replaces the existing material here.
            voxelValue = new VoxelValue(property.material, v);
            MapGenerator.instance.setMapValue(voxelValue, globalIndexPoint, true);
            registerChangedCubes(globalIndexPoint, voxelValue);
        }
    }

    /// <summary>
    /// For a hit voxel that is fully empty or full, steps half a voxel against the hit normal
    /// (empty) or along it (full). That neighbour and its index are used instead when its value is
    /// above 0; globalIndexPoint is updated by ref so the caller writes there.
    /// </summary>
    static VoxelValue getAlternateMapValue(VoxelValue voxelValue, RaycastHit hit, ref Vector3Int globalIndexPoint)
    {
        float v = voxelValue.getValue();
        float raySpacing = MapGenerator.voxelSideLength / 2f;
        if (v <= 0 || v >= MarchingCubes.maxValue)
        {

            Vector3 normalOffset = hit.normal * -raySpacing;
            if (v >= MarchingCubes.maxValue)
            {
                normalOffset = -normalOffset;
            }
            Vector3Int secondGlobal = HelperFunctions.worldPointToGlobalIndexPoint(hit.point + normalOffset);
            VoxelValue v2 = MapGenerator.instance.getGlobalMapValue(secondGlobal, false);
            if (v2.getValue() > 0)
            {
                globalIndexPoint = secondGlobal;
                voxelValue = v2;
            }
        }

        return voxelValue;
    }





    /// <summary>
    /// Must follow a calculate pass: it rebuilds the chunks that pass recorded, then clears both
    /// sets so the next draw starts empty.
    /// </summary>
    public void applyChangesInChunks()
    {
        foreach (Vector3Int chunk in changesInChunks)
        {
            // Every ID here was checked against chunksMap in generateOneCube before it was added.
            MapGenerator.instance.chunksMap[chunk].applyMapToMesh();

        }
        changesInChunks.Clear();
        changedMapCubes.Clear();
    }

    private static Ray getStencilPointRay(Transform originTransform, float distanceFromOrigin, float objectYoffset, StencilPoint point, float raySpacing)
    {
        // The direction is the origin's forward scaled by reach. The start is the stencil offset,
        // lowered by objectYoffset, turned from the origin's local space into world space.
        Vector3 direction = originTransform.TransformDirection(Vector3.forward * distanceFromOrigin);
        Vector3 rayOrigin = originTransform.TransformPoint((point.position * raySpacing) + (Vector3.down * objectYoffset));

        return new Ray(rayOrigin, direction);
    }




    VoxelValue defineMapValueByTool(VoxelTool voxelTool, VoxelValue voxelValue, float influence, Vector3Int globalIndexPoint)
    {
        // Scales the cut to frame time relative to 60 fps: at 30 fps, deltaTime is about 1/30,
        // which gives a factor of 2.
        float multiplyByFramerate = (Time.deltaTime * 60);

        // Materials without a bonus entry, or with a bonus of 0 or less, are returned unchanged.
        if (voxelValue.material < voxelTool.properties.materialBonus.Count)
        {
            if (voxelTool.properties.materialBonus[voxelValue.material] > 0)
            {
                // The amount is maxValue × influence × bonus × frame factor, clamped to ±maxValue
                // and rounded.
                int cutAwayAmount = Mathf.RoundToInt(Mathf.Clamp((MarchingCubes.maxValue * influence * voxelTool.properties.materialBonus[voxelValue.material]) * multiplyByFramerate, -MarchingCubes.maxValue, MarchingCubes.maxValue));


                int cutValue = voxelValue.getValue() - cutAwayAmount;
                // A cut that would leave the value at or up to 14 above targetValue is pushed to
                // just below the threshold, so the surface visibly gives way. A negative influence
                // adds matter, which is never pushed down.
                if (cutAwayAmount > 0 && cutValue >= MarchingCubes.targetValue && cutValue < MarchingCubes.targetValue + 15)
                {
                    cutValue = MarchingCubes.targetValue - 1;
                }
                voxelValue = new VoxelValue(voxelValue.material, cutValue);
            }
        }

        return voxelValue;
    }


    private static void makeSomeToolSounds(VoxelTool voxelTool, VoxelValue voxelValue)
    {
        // Materials beyond the softness table play playToolSound(false).
        if (voxelValue.material < voxelTool.properties.toolSounds.softnessLookup.Count)
        {
            voxelTool.playToolSound(voxelTool.properties.toolSounds.softnessLookup[voxelValue.material]);
        }
        else
        {
            voxelTool.playToolSound(false);
        }
    }


    public void registerChangedCubes(Vector3Int globalIndexPoint, VoxelValue voxelValue)
    {
        registerSurroundingCubes(globalIndexPoint);

        // Fires only for a new value of exactly 0 while callCubeZeroEvent is true.
        if (callCubeZeroEvent && voxelValue.getValue() == 0)
        {
            cubeChangedToZero?.Invoke(globalIndexPoint, voxelValue.material);
        }

        if (collectAllChanges)
        {
            insertUpdateTotalMapCube(globalIndexPoint, voxelValue);
        }
    }
    public void registerSurroundingCubes(Vector3Int globalIndexPoint)
    {
        // Marks eight cube indices, at offset 0 or -1 from the changed voxel on each of x, y and
        // z.
        for (int i = 0; i < 2; i++)
        {
            Vector3Int v1 = new Vector3Int(globalIndexPoint.x, globalIndexPoint.y - i, globalIndexPoint.z);
            Vector3Int v2 = new Vector3Int(globalIndexPoint.x, globalIndexPoint.y - i, globalIndexPoint.z - 1);
            Vector3Int v4 = new Vector3Int(globalIndexPoint.x - 1, globalIndexPoint.y - i, globalIndexPoint.z - 1);
            Vector3Int v3 = new Vector3Int(globalIndexPoint.x - 1, globalIndexPoint.y - i, globalIndexPoint.z);

            changedMapCubes.Add(v1);
            changedMapCubes.Add(v2);
            changedMapCubes.Add(v4);
            changedMapCubes.Add(v3);
        }
    }

    void insertUpdateTotalMapCube(Vector3Int globalIndexPoint, VoxelValue voxelValue)
    {
        // Stores a new VoxelValue built from the passed one's material and value, so the entry
        // keeps the values of the latest write.
        if (totalChangedMapCubes.ContainsKey(globalIndexPoint))
        {
            totalChangedMapCubes[globalIndexPoint] = new VoxelValue(voxelValue.material, voxelValue.getValue());
        }
        else
        {
            totalChangedMapCubes.Add(globalIndexPoint, new VoxelValue(voxelValue.material, voxelValue.getValue()));
        }
    }


    /// <summary>
    /// Shares the caller's stopwatch, so time already spent in the caller's loop counts toward the
    /// first slice.
    /// </summary>
    IEnumerator calculateChangesInChunksDelayed(Stopwatch stopwatch, float maxTimePerFrame = 10)
    {
        foreach (Vector3Int changedCube in changedMapCubes)
        {
            generateOneCube(changedCube);
            if (stopwatch.ElapsedMilliseconds > maxTimePerFrame)
            {
                yield return null;
                stopwatch.Reset();
                stopwatch.Start();
            }
        }
    }
    public void calculateChangesInChunks()
    {
        foreach (Vector3Int changedCube in changedMapCubes)
        {
            generateOneCube(changedCube);
        }
    }
    /// <summary>
    /// Indices in chunks missing from chunksMap are logged and skipped. Otherwise the chunk is
    /// recorded for applyChangesInChunks and one cube is rebuilt at its local index.
    /// </summary>
    private void generateOneCube(Vector3Int globalIndexPoint)
    {
        var chunkID = HelperFunctions.getChunkIDFromIndexPoint(globalIndexPoint);
        if (!MapGenerator.instance.chunksMap.ContainsKey(chunkID))
        {
            UnityEngine.Debug.LogWarning("Tried to access chunk, that wasn't generated yet. ChunkId: " + chunkID);
            return;
        }
        changesInChunks.Add(chunkID);
        var localTriangulateTarget = HelperFunctions.globalToLocalIndexPoint(globalIndexPoint);

        MapGenerator.instance.chunksMap[chunkID].generateVoxel(localTriangulateTarget);

    }

    // GENERATE MAP ADDITIONALLY
    public IEnumerator drawFromMapValues(Dictionary<Vector3Int, VoxelValue> mapValues, bool replaceValues = false, bool replaceMaterials = false, bool useSmallerValue = true)
    {
        while (MapGenerator.isMapBusy) { yield return null; }


        MapGenerator.isMapBusy = true;
        // The zero event is turned off on MapGenerator.voxelDrawer for the whole insertion and
        // turned back on at the end.
        MapGenerator.voxelDrawer.callCubeZeroEvent = false;

        // MapGenerator merges the values using the three flags. Every key is then marked with its
        // passed value, even where the merge kept a different one.
        MapGenerator.instance.insertGlobalMapValues(mapValues, replaceValues, replaceMaterials, useSmallerValue);


        foreach (var mapValue in mapValues.Keys)
        {
            registerChangedCubes(mapValue, mapValues[mapValue]);
        }


        //draw the generated stuff
        Stopwatch stopwatch = Stopwatch.StartNew();
        yield return calculateChangesInChunksDelayed(stopwatch);
        applyChangesInChunks();

        MapGenerator.voxelDrawer.callCubeZeroEvent = true;
        MapGenerator.isMapBusy = false;
    }
}

/// <summary>
/// Per-draw options; each draw copies callZeroEvent into VoxelDrawing.callCubeZeroEvent when it
/// starts.
/// </summary>
public class DrawConfiguration
{

    public bool replaceMaterials;
    public bool replaceValues;
    public bool callZeroEvent;

    public DrawConfiguration(bool callZeroEvent = false)
    {
        this.callZeroEvent = callZeroEvent;
    }

}
