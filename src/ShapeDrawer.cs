/*
 * Places one voxel shape, a cuboid or a sphere, at this object's position once the map is idle,
 * and outlines that shape in the editor when selected. Start launches the drawing coroutine only
 * when a MapGenerator instance exists and drawOnStart is set; otherwise StartDrawing has to be
 * called. The coroutine waits out MapGenerator.isMapBusy, hands the shape to the shared voxel
 * drawer, then waits for the map to settle before raising finishedDrawing.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShapeDrawer : MonoBehaviour
{
    public bool drawOnStart = true;

    /// <summary>
    /// When a flag is false, the cuboid starts at this object's position on that axis instead of
    /// being centred on it, as the selection gizmo's half-size offset mirrors.
    /// </summary>
    public bool xIsCenter = true;
    public bool yIsCenter = true;
    public bool zIsCenter = true;
    public int drawFrameDelay;
    public UnityEvent finishedDrawing;
    public int radius = 2;
    public bool drawCube = true;
    public Vector3 dimensions;
    public byte fillingValue;
    public int material;

    private void Start() {
        if (MapGenerator.instance != null && drawOnStart) {
            StartDrawing();
        }
    }

    public void StartDrawing() {
        StartCoroutine(drawDefinedCuboid());
    }

    private System.Collections.IEnumerator drawDefinedCuboid() {
        yield return null;
        while (MapGenerator.isMapBusy) {
            yield return null;
        }

        if (drawCube) {
           MapGenerator.voxelDrawer.DrawCuboid(VoxelDrawing.standardDrawConfiguration, this.transform.position, dimensions.x, dimensions.y, dimensions.z, fillingValue, material, xIsCenter, yIsCenter, zIsCenter);
        }
        else {
           MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.standardDrawConfiguration, this.transform.position, radius, fillingValue, material, true);
        }
        yield return null;
        // Completion needs the map to be idle on two checks one frame apart, so one idle frame
        // right after the draw call is not taken as done.
        bool finished = false;
        while (!finished) {

                if (MapGenerator.isMapBusy) {
                    yield return null;
                }
                else {
                    yield return null;
                    if (!MapGenerator.isMapBusy) {
                        finished = true;
                        finishedDrawing.Invoke();
                    }
                }
        }
    }
    
    
    void OnDrawGizmosSelected() {
        if (drawCube) {
            Vector3 gizmosCenter = transform.position;
            if (!xIsCenter) {
                // For example, dimensions.x = 4 with xIsCenter false moves the wire cube's centre
                // 2 units along +x, so it spans position.x to position.x + 4.
                gizmosCenter.x += dimensions.x / 2;
            }
            if (!yIsCenter) {
                gizmosCenter.y += dimensions.y /2;
            }
            if (!zIsCenter) {
                gizmosCenter.z += dimensions.z / 2;
            }
            Gizmos.DrawWireCube(gizmosCenter, dimensions);
        }
        else {
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
