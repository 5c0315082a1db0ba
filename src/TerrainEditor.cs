/*
 * Interactive voxel brush: Tab toggles edit mode, and while it is on, each Update reads hotkeys
 * for placement mode, grid display, material, reach, strength and radius, then applies the brush
 * through the shared voxel drawer. The target is either the raycast hit on a MapChunk (state 0) or
 * a point a set distance ahead of this transform (state 1). After each click, the wait coroutine
 * pauses further drawing until the map stops being busy. OnGUI lists the current settings, and
 * OnDrawGizmos previews the brush and, if enabled, the nearby voxel values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainEditor : MonoBehaviour
{
    [Range(1, 5)]
    public float radius = 2f;
    /// <summary>
    /// Created in Start; drawOnMap rewrites all of its fields before each sphere draw.
    /// </summary>
    private StencilDrawProperty _stencilDrawProperty;
    /// <summary>
    /// When true, one draw happens per button press; when false, a draw happens on every frame the
    /// button is held.
    /// </summary>
    private bool drawOnPoint = true;
   
    bool drawCuboid;
    /// <summary>
    /// The wait coroutine clears this while the map is busy after a draw, which makes editMode
    /// return before the raycast and draw step.
    /// </summary>
    bool enableDigging = true;
    
    bool add = true;
    float distance = 4f;
    [Range(0,20)]
    public byte amount = MarchingCubes.maxValue;
    private byte currentAmount = MarchingCubes.maxValue;
    public int material;
    MapGenerator _mapGenerator;
    /// <summary>
    /// 0 draws on the raycast hit and 1 draws in the air at modifyPosition; H switches between
    /// them.
    /// </summary>
    private int state = 1;
    public bool isEditMode = false;

    private Vector3 modifyPosition = Vector3.zero;
    RaycastHit hit;
    Ray ray = new Ray(Vector3.zero, Vector3.forward);
    private bool showGrid = false;
    private bool showAllSetValues;
    public Transform origin;

    void Start() {
        Stencil stencil = new Stencil(Mathf.RoundToInt(radius), Mathf.RoundToInt(radius), true);
        _stencilDrawProperty = new StencilDrawProperty(stencil, amount, add, distance, (byte)material, false);
        // The scene must contain a GameObject tagged "VoxelMapHandler" with a MapGenerator
        // component, or Start throws.
        _mapGenerator = GameObject.FindGameObjectWithTag("VoxelMapHandler").GetComponent<MapGenerator>();

    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab)) {
            isEditMode = !isEditMode;
        }

        if (!isEditMode) {
            return;
        }
        editMode();
    }

    private void editMode() {
        // Recomputed every edit-mode frame, even when nothing is drawn, so the state 1 gizmo
        // follows the view.
        modifyPosition = transform.position + transform.TransformDirection(Vector3.forward) * distance;

        if (Input.GetKeyDown(KeyCode.H)) {
            if (state == 1) {
                state = 0;
            }
            else if (state == 0) {
                state = 1;
            }
        }

        if (Input.GetKeyDown(KeyCode.X)) {
            drawOnPoint = !drawOnPoint;
        }

        if (Input.GetKeyDown(KeyCode.C)) {
            drawCuboid = !drawCuboid;
        }
        // G alone toggles the grid; Shift+G forces the grid on and toggles drawing every set value
        // at full opacity.
        if (!Input.GetKey(KeyCode.LeftShift)) {
            if (Input.GetKeyDown(KeyCode.G)) {
                showGrid = !showGrid;
            }
        }
        else {
            
            if (Input.GetKeyDown(KeyCode.G)) {
                showGrid = true;
                showAllSetValues = !showAllSetValues;
            }
        }

        // Material keys are read before the busy and cooldown checks below, so they still work
        // while drawing is paused.
        setMaterial();
        
        if (Input.GetKey(KeyCode.LeftAlt)) {
            // A scroll step of 1 changes the reach by 0.25.
            distance += Input.mouseScrollDelta.y * 0.25f;
        }
        if (Input.GetKey(KeyCode.LeftControl)) {
            // The scroll delta is rounded and added before the clamp, so the amount stops at 0 and
            // at MarchingCubes.maxValue.
            amount = (byte)Mathf.Clamp(amount + Mathf.RoundToInt(Input.mouseScrollDelta.y), 0, MarchingCubes.maxValue);
        }

        if (Input.GetKey(KeyCode.LeftShift)) {
            // The Range attribute limits only the inspector slider; scrolling with LeftShift can
            // move radius outside 1 to 5.
            radius += Input.mouseScrollDelta.y;
        }
        

        // These early returns skip everything below, including the O-key origin snap, during the
        // cooldown or while the map is busy.
        if (!enableDigging) {
            return;
        }

        if (MapGenerator.isMapBusy) {
            return;
        }
        ray = new Ray(transform.position, transform.TransformDirection(Vector3.forward) * 10);
        Debug.DrawRay(ray.origin - Vector3.up * 0.05f, ray.direction * 10, Color.green);
        // Resets to the base amount each frame; holding Fire2 sets it to 0 and add to false, so
        // right-click erases.
        currentAmount = amount;
        
        
        
        if (Input.GetButton("Fire2")) {
            currentAmount = 0;
            add = false;
        }
        else {
            add = true;
        }

        // && binds tighter than ||, so this reads as four cases: with drawOnPoint, only the press
        // frame of Fire1 or Fire2 draws; without it, every held frame draws.
        if (Input.GetButtonDown("Fire1") && drawOnPoint || Input.GetButton("Fire1") && !drawOnPoint||
              Input.GetButtonDown("Fire2") && drawOnPoint || Input.GetButton("Fire2") && !drawOnPoint) {
            if (state == 0) {
                if (Physics.Raycast(ray.origin, ray.direction, out hit)) {
                    // A miss or a hit on an object with another tag draws nothing, but the
                    // cooldown below still starts.
                    if (hit.transform.tag == "MapChunk") {
                        drawOnMap(hit.point, radius,currentAmount, material);
                    }
                }
            }
            else if (state == 1) {
                drawOnMap(modifyPosition, radius, currentAmount, material);
            }

            StartCoroutine("wait");
        }

        if (Input.GetKeyDown(KeyCode.O)) {
            // Snaps to the nearest voxel grid point by dividing by the side length, rounding each
            // axis and scaling back. With a side length of 0.5, x = 1.3 gives 2.6, which rounds to
            // 3 and becomes 1.5. The result is a world-space point assigned as a local position.
            Vector3 snappedPosition = Vector3Int.RoundToInt(modifyPosition / MapGenerator.voxelSideLength);
            snappedPosition *= MapGenerator.voxelSideLength;
            origin.localPosition = snappedPosition;
        }
    }

    /// <summary>
    /// Keys 0 to 6 select that material index and 9 selects -1; if several are pressed, only the
    /// first in this order counts.
    /// </summary>
    private void setMaterial() {
        if (Input.GetKeyDown(KeyCode.Alpha0)) {
            material = 0;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1)) {
            material =1;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2)) {
            material =2;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3)) {
            material =3;
        }
        
        else if (Input.GetKeyDown(KeyCode.Alpha4)) {
            material =4;
        }
        
        else if (Input.GetKeyDown(KeyCode.Alpha5)) {
            material =5;
        }
        
        else if (Input.GetKeyDown(KeyCode.Alpha6)) {
            material =6;
        }

        else if (Input.GetKeyDown(KeyCode.Alpha9)) {
            material =-1;
        }
    }

    IEnumerator wait()
    {
        enableDigging = false;
        // If the map is not busy when the coroutine starts, drawing is re-enabled at once in the
        // same call.
        while (MapGenerator.isMapBusy) {
            yield return null;
        }
        enableDigging = true;
    }


    private void drawOnMap(Vector3 drawPosition, float radius, byte fillingValue, int material){
        // Drawing is blocked whenever the cursor is visible.
        if (Cursor.visible) {
            return;
        }
        
        // The point must fall in a chunk present in chunksMap; otherwise an error is logged and
        // nothing is drawn.
        if (!_mapGenerator.chunksMap.ContainsKey(HelperFunctions.getChunkIDFromWorldPoint(drawPosition))){
            Debug.LogError("Chunk doesn't exist!");
            return;
        }

        if (drawCuboid) {
            // Cube mode rounds the radius to a whole size, so 2.6 draws with 3.
            MapGenerator.voxelDrawer.DrawCube(VoxelDrawing.standardDrawConfiguration, drawPosition, Mathf.RoundToInt(radius), fillingValue, material);
        } 
        else {
            _stencilDrawProperty.add = add;
            // Stores a quarter of the base amount, rounded: 20 gives 5, and 10 gives 2 because 2.5
            // rounds to the even number.
            _stencilDrawProperty.amount = (byte)Mathf.RoundToInt(amount * 0.25f);
            _stencilDrawProperty.material = (byte)material;
            _stencilDrawProperty.reach = distance * 4; 
            _stencilDrawProperty.stencil = new Stencil(Mathf.RoundToInt(radius), Mathf.RoundToInt(radius),true);
            // The sphere itself uses fillingValue and the unrounded radius.
            MapGenerator.voxelDrawer.DrawSphere(VoxelDrawing.standardDrawConfiguration, drawPosition, radius, fillingValue, material, false);
        }
        
    }
    private void OnGUI() {
        if (!isEditMode) {
            return;
        }
        GUI.Box(new Rect(0,0,180,200), "");
        if (state == 0) {
            GUI.Label(new Rect(10, 10, 150, 30), "State: Modify on ground" );
        }
        else if (state == 1) {
            GUI.Label(new Rect(10, 10, 150, 30), "State: Modify in Air" );
        }

        if (drawCuboid) {
            GUI.Label(new Rect(10, 25, 150, 30), "Drawing Cubes" );
        }

        GUI.Label(new Rect(10, 40, 150, 30), "Show grid: " + showGrid);
        GUI.Label(new Rect(10, 60, 150, 30), "Show all values: " + showAllSetValues);
        // Shows currentAmount, so it reads 0 while Fire2 is held.
        GUI.Label(new Rect(10, 80, 150, 30), "Amount: " + currentAmount);
        GUI.Label(new Rect(10, 100, 150, 30), "Distance: " + distance);
        GUI.Label(new Rect(10, 120, 150, 30), "Radius: " + radius);
        GUI.Label(new Rect(10, 140, 150, 30), "Material: " + material);
        GUI.Label(new Rect(10, 160, 150, 30), "OnPoint: " + drawOnPoint);
    }

    void OnDrawGizmos()
    {
        // The origin marker is drawn even outside edit mode and needs origin to be assigned.
        drawGizmoAssetOrigin();
        
        if (!isEditMode) {
            return;
        }

        Vector3 drawPos = getGizmoDrawPosition();
        
        drawGizmoBrush(drawPos);

        if (showGrid) {
            drawGizmosAtModifyPosition(drawPos, Mathf.RoundToInt(radius + 1));
        }
    }

    private void drawGizmoAssetOrigin() {
        Gizmos.color = Color.black;
        Gizmos.DrawWireCube(origin.position, Vector3.one * 0.1f);
    }

    private void drawGizmoBrush(Vector3 drawPos) {
        Color force0Color = new Color(0.43f, 0.43f, 0.43f, 0.2f);
        Color max = new Color(0, 0.23f,1, 0.2f);
        // Shades from grey to blue by currentAmount / 20, so 0 is grey and 20 is full blue; Lerp
        // clamps values above 20.
        Gizmos.color = Color.Lerp(force0Color, max, currentAmount/20f);
        if (!drawCuboid) {
            Gizmos.DrawSphere(drawPos, radius);
        }
        else {
            // DrawCube takes a full edge length, so the cube preview is radius wide, while the
            // sphere preview uses radius as its radius.
            Gizmos.DrawCube(drawPos, Vector3.one * radius);
        }
    }

    private Vector3 getGizmoDrawPosition() {
        RaycastHit hit;
        // On a miss, hit.point stays the zero vector, so the state 0 preview snaps to the world
        // origin; in state 1 it is replaced below.
        Physics.Raycast(ray.origin, ray.direction, out hit);
        Vector3 drawPos = getDrawGizmoPoint(hit.point);
        if (state == 1) {
            drawPos = getDrawGizmoPoint(modifyPosition);    
        }
        return drawPos;
    }

    private Vector3 getDrawGizmoPoint(Vector3 point) {
        Vector3 result = Vector3Int.RoundToInt(point / MapGenerator.voxelSideLength);
        return result * MapGenerator.voxelSideLength;
    }

    /// <summary>
    /// Marks every voxel grid point within gridSize of pos on each axis, which is (2*gridSize+1)^3
    /// lookups; gridSize 3 gives 343. Nothing is drawn unless pos's chunk is in chunksMap.
    /// </summary>
    public void drawGizmosAtModifyPosition(Vector3 pos, int gridSize){
        Vector3Int currentId = HelperFunctions.getChunkIDFromWorldPoint(pos);
        
        if (!_mapGenerator.chunksMap.ContainsKey(currentId)) {
            return;
        }

        float voxelSideLength = MapGenerator.voxelSideLength;

        int mapX = Mathf.RoundToInt(pos.x / voxelSideLength);
        int mapY = Mathf.RoundToInt(pos.y / voxelSideLength);
        int mapZ = Mathf.RoundToInt(pos.z / voxelSideLength);
        
        Vector2Int xRange = new Vector2Int(mapX - gridSize, mapX + gridSize);
        Vector2Int yRange = new Vector2Int(mapY - gridSize, mapY + gridSize);
        Vector2Int zRange = new Vector2Int(mapZ - gridSize, mapZ + gridSize);

        
        void colorGizmo(Vector3Int currentMapPoint) {
            if (MapGenerator.instance.containsGlobalMapValue(currentMapPoint)) {
                // Scales by 1/20: a value of 10 gives a colour halfway from grey to yellow at
                // alpha 0.5; showAllSetValues raises the alpha to 1 but keeps the colour.
                float value = MapGenerator.instance.getGlobalMapValue(currentMapPoint, false).getValue() /20f;
                Color setColor = Color.Lerp(Color.grey, Color.yellow, value);
                value = showAllSetValues ? 1 : value;
                Gizmos.color = new Color(setColor.r, setColor.g, setColor.b, value);
                Gizmos.DrawCube(new Vector3(currentMapPoint.x * voxelSideLength, currentMapPoint.y*voxelSideLength, currentMapPoint.z * voxelSideLength), Vector3.one * 0.03f);
            }
        }
        Vector3Int mapPoint;
        for (var x = xRange.x; x <= xRange.y; x++) {
            for (var y = yRange.x; y <= yRange.y; y++) {
                for (var z = zRange.x; z <= zRange.y; z++) {
                    mapPoint = new Vector3Int(x, y, z);
                    colorGizmo(mapPoint);
                }
            }
        }
    }
}
