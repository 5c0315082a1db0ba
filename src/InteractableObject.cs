/*
 * Abstract base: subclasses must implement interact; select is an empty overridable hook.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class InteractableObject : MonoBehaviour
{
    public bool isAvailable = true;
    public UnityEvent onSelection;
    public UnityEvent onDeselection;

    public abstract void interact(Transform player);

    public virtual void select() {

    }
}
