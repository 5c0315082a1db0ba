// The example's scene, issue 5: a ShapeDrawer that draws a cuboid of stone in the air ahead of the
// player (the TerrainEditor is on the camera, see SceneBuilder.cs).
using UnityEngine;
using UnityEngine.Events;

public partial class SceneBuilder
{
    public ShapeDrawer shapeDrawer;

    partial void buildEditing()
    {
        GameObject shape = new GameObject("Shape drawer");
        shape.SetActive(false);
        shape.transform.position = new Vector3(8, groundHeight(8, 14) + 3, 14);
        shapeDrawer = shape.AddComponent<ShapeDrawer>();
        shapeDrawer.dimensions = new Vector3(3, 2, 3);
        shapeDrawer.fillingValue = MarchingCubes.maxValue;
        shapeDrawer.material = 2;
        shapeDrawer.finishedDrawing = new UnityEvent();
        shapeDrawer.finishedDrawing.AddListener(() => Debug.Log("ShapeDrawer: finished drawing"));
        shape.SetActive(true);
    }
}
