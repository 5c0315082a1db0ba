// The rope: a reel ahead of the player, its Rope to the right with the rope tip hanging from it, and
// an eyelet on the ground to the player's right.
using UnityEngine;

public partial class SceneBuilder
{
    public InteractableReel reel;
    public collectibleRopeTip ropeTip;
    public DraggableItem eyelet;

    partial void buildRope()
    {
        // Reel and tip at the player's eye height, so he selects them looking straight on.
        float eyes = groundHeight(8, 8) + 1.8f;
        GameObject ropeObject = new GameObject("Rope");
        ropeObject.transform.position = new Vector3(9.5f, eyes, 10.5f);
        Rope rope = ropeObject.AddComponent<Rope>();

        GameObject reelObject = new GameObject("Reel");
        reelObject.SetActive(false);
        reelObject.transform.position = new Vector3(8, eyes, 10.5f);
        visible(child(reelObject, "Roll", Vector3.zero));
        reelObject.AddComponent<BoxCollider>();
        reel = reelObject.AddComponent<InteractableReel>();
        reel.rope = rope;
        reelObject.SetActive(true);

        GameObject tip = child(ropeObject, "Rope tip", Vector3.zero);
        tip.SetActive(false);
        ropeTip = collectible<collectibleRopeTip>(tip, Vector3.one * 0.5f, "Interact on an eyelet: tie it", "Q: throw");
        tip.GetComponent<Rigidbody>().isKinematic = true; // hangs from the Rope until taken
        tip.SetActive(true);

        GameObject eyeletObject = new GameObject("Eyelet");
        eyeletObject.SetActive(false);
        eyeletObject.tag = "Eyelet";
        eyeletObject.transform.position = new Vector3(11, groundHeight(11, 8) + 0.5f, 8);
        eyeletObject.AddComponent<Rigidbody>();
        eyeletObject.AddComponent<BoxCollider>();
        visible(eyeletObject);
        eyelet = eyeletObject.AddComponent<DraggableItem>();
        eyeletObject.SetActive(true);
    }
}
