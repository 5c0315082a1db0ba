/*
 * Each interaction only flips isAvailable; the two rope fields are not read here.
 */
using UnityEngine;

public class DraggableItem : InteractableObject
{
    public bool isConnected;
    public collectibleRopeTip connectedTo;

    public override void interact(Transform player) {
        isAvailable = !isAvailable;
    }
}
