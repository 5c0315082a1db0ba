/*
 * Pickup and throw logic shared by holdable items. interact stores the player and takes the
 * Animator and IKControl from the player's last child, then stops if the inventory refuses the
 * item. Otherwise it disables colliders, parents the item to a hand slot, freezes its rigidbody
 * and calls takeItemSpecific. throwItem reverses this, pushes the item away, removes it from the
 * inventory and calls throwItemSpecific, so subclasses hook into both ends through these two
 * virtual methods. activate and deactivate toggle the item's object and the holdsTool animator
 * flag.
 */
using UnityEngine;

public class CollectibleItem : InteractableObject
{
    public Vector3 rotationWhenHolding;
    public Vector3 localHoldingOffset = Vector3.zero;
    public HoldingParent holdingParent = HoldingParent.rightHand;
    protected Transform player;
    protected Animator playerAnimator;
    public AnimatorOverrideController animationOverride;
    public string ItemName = "New Item";
    public bool sellable;
    public int moneyValue;
    public string usageHint1;
    public string usageHint2;
    public Material icon;

    private bool wasCollected;

    public override void interact(Transform player) {
        this.player = player;

        Transform fairy = player.transform.GetChild(player.transform.childCount - 1);
        playerAnimator = fairy.GetComponent<Animator>();
        // Item in Inventory speichern
        if (!PlayerInventory.instance.tryAddItem(this)) return;
        // Set only after the inventory accepted the item; throwItem checks it, so an item that was
        // never taken is ignored.
        wasCollected = true;
        setCollider(false, transform);
        IKControl ik = fairy.GetComponent<IKControl>();
        ik.setTarget(true);

        // Item Visual
        if (holdingParent == HoldingParent.rightHand)
        {
            transform.parent = ik.rightHandHolding;
        }
        else if (holdingParent == HoldingParent.betweenHands)
        {
            transform.parent = ik.center;
        }
        else transform.parent = ik.leftHandHolding;

        transform.localRotation = Quaternion.Euler(rotationWhenHolding);
        transform.localPosition = localHoldingOffset;
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.useGravity = false;
        rb.isKinematic = true;
        takeItemSpecific();

        
    }

    protected virtual void takeItemSpecific() 
    {

    }
    /// <summary>
    /// wirft aktuell gehaltenes Item aus Spielerhand
    /// </summary>
    public void throwItem(float throwStrength = 0f)
    {
        if(!wasCollected) return;
        wasCollected = false;
        // Item Visual
        transform.SetParent(null, true);
        // player was set by an earlier interact, which wasCollected being true guarantees here.
        player.GetChild(player.childCount - 1).GetComponent<IKControl>().setTarget(false);

        // Item Physik
        setCollider(true, transform);
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.AddForce(getThrowVector(throwStrength, player.GetChild(0)), ForceMode.Acceleration);

        // Item in Inventory entfernen
        PlayerInventory.instance.removeCurrentItem();
        if(PlayerInventory.instance.items.Count == 0) playerAnimator.SetBool("holdsTool", false);

        throwItemSpecific();
    }

    /// <summary>
    /// The direction is forward plus up, normalized, in the given transform's space, so strength 10
    /// gives local (0, 7.07, 7.07); Acceleration mode in throwItem makes the item's mass
    /// irrelevant.
    /// </summary>
    public static Vector3 getThrowVector(float throwStrength, Transform transform) {
        return transform.TransformDirection((Vector3.forward + Vector3.up).normalized) * throwStrength;
    }

    /// <summary>
    /// Swaps the player's animator controller only when animationOverride is assigned.
    /// </summary>
    protected void overrideAnimations(AnimatorOverrideController overrideController) {
        if (animationOverride != null) {
            playerAnimator.runtimeAnimatorController = overrideController;
            playerAnimator.playbackTime = 0;
        }
    }

    protected virtual void throwItemSpecific() 
    {

    }
    public virtual void activate() {
        gameObject.SetActive(true);
        enabled = true;
        overrideAnimations(animationOverride);
        playerAnimator.SetBool("holdsTool", true);
    }

    public virtual void deactivate() {
        enabled = false;
        playerAnimator.SetBool("holdsTool", false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies to the colliders on obj and on all of its descendants, so a held item does not
    /// collide.
    /// </summary>
    protected void setCollider(bool enabled, Transform obj) {
        foreach(Collider node in obj.GetComponents<Collider>()) {
            node.enabled = enabled;
        }
        foreach(Collider node in obj.GetComponentsInChildren<Collider>()) {
            node.enabled = enabled;
        }
    }

    /// <summary>
    /// Any value other than rightHand or betweenHands, leftHand included, ends up in the left-hand
    /// slot.
    /// </summary>
    public enum HoldingParent
    {
        rightHand = 1,
        leftHand = 2,
        betweenHands = 3
    }

}
