/*
 * Holdable rope end whose parent carries the Rope; connect calls go to that Rope, and a held tip
 * farther away than the rope length is dropped.
 */
using UnityEngine;

public class collectibleRopeTip : CollectibleItem
{
    private Transform ropeBuilder;

    private void Start() {
        ropeBuilder = transform.parent;
    }

    private void FixedUpdate() {
        // Ropetip kann nicht weiter als die volle Seillaenge entfernt sein
        if(player != null && Vector3.Distance(ropeBuilder.position, transform.position) > ropeBuilder.GetComponent<Rope>().getRopeLength()) {
            throwItem();
        }
    }

    public void connectObject(Rigidbody other) {
        ropeBuilder.GetComponent<Rope>().connectObjectToRope(other);
    }

    public void disconnectObject() {
        ropeBuilder.GetComponent<Rope>().disconnectObjectFromRope();
    }
}
