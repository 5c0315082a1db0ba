using UnityEngine;

public class PutPlayerOnGround : MonoBehaviour
{
    private Transform parent;
    void Start()
    {
        //This script is located on a child of the parent. The parent should be placed on the ground.
        parent = transform.parent;
        // Runs once at start; the player is not re-grounded later.
        setPlayerOnGround();
    }

    private void setPlayerOnGround()
    {
        // The ray starts 1.22 units below the parent, and the parent is placed 1.22 above the hit,
        // keeping that offset to the ground.
        Ray ray = new Ray(parent.position + Vector3.down * 1.22f, Vector3.down);
        Debug.DrawRay(ray.origin, ray.direction * 100, new Color(0.24f, 0.31f, 1));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100))
        {
            parent.position = new Vector3(parent.position.x, hit.point.y + 1.22f, parent.position.z);
        }
    }
}
