/*
 * Sets the rigidbody's center of mass to 0.3 units up in local space and draws it as an editor
 * gizmo.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour
{
    private VehicleFollowSpline _followSpline;

    private void Awake() {
        GetComponent<Rigidbody>().centerOfMass = Vector3.up * 0.3f;
        _followSpline = GetComponent<VehicleFollowSpline>();
    }

    void OnDrawGizmos() {
        Gizmos.DrawSphere(transform.TransformPoint(GetComponent<Rigidbody>().centerOfMass), 0.2f);
    }
}
