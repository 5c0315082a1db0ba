/*
 * Each frame after the other updates, this reads input and then casts a ray from the camera (the
 * first child) to pick the InteractableObject in front of the player, firing its selection and
 * deselection events and placing a coloured screen circle over it. The Interact button first tries
 * to attach or detach a rope tip on an Eyelet, then calls interact on the selection; both steps
 * clear selectedObject, so at most one acts per press. Holding Q changes throw strength with the
 * scroll wheel and previews the arc with a LineRenderer and a Projector at the impact point.
 * Releasing Q hides the preview and throws PlayerInventory.instance.currentItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInteractions : MonoBehaviour
{
    private Camera _camera;
    private Transform selectedObject;
    public Image selectionCircle;
    public RectTransform canvas;
    public float grabDistance = 3f;
    public float throwStrength = 100f;
    /// <summary>
    /// Derived in Start from the inspector throwStrength: with 100 the range is 20 to 130 and each
    /// scroll unit changes it by 10.
    /// </summary>
    private float minThrowStrength, maxThrowStrength, throwStrengthChangeStep;
    private int lineRendererSegments = 15;
    private LineRenderer _lineRenderer;
    public Projector projector;
    public LayerMask layerMask;

    void Start()
    {
        // The first child is taken as the camera; selectItem and DrawLine use the same child's
        // transform as the aim origin.
        _camera = transform.GetChild(0).GetComponent<Camera>();
        _lineRenderer = GetComponent<LineRenderer>();
        _lineRenderer.positionCount = lineRendererSegments;
        _lineRenderer.enabled = false;
        projector.enabled = false;

        minThrowStrength = throwStrength * 0.2f;
        maxThrowStrength = throwStrength * 1.3f;
        throwStrengthChangeStep = throwStrength * 0.1f;
    }

    void LateUpdate()
    {
        // Input runs before selection, so Interact acts on the object selected in the previous
        // frame.
        getInput();
        selectItem();
    }

    private void getInput()
    {
        if (Input.GetButtonDown("Interact"))
        {
            connectObject();
            interactObject();
        }

        if (Input.GetKey(KeyCode.Q))
        {
            // A scroll delta of 1 at strength 100 gives 110; further scrolling stops at 130 or 20.
            // The arc is redrawn every frame Q is held.
            throwStrength = Mathf.Clamp(throwStrength + Input.mouseScrollDelta.y * throwStrengthChangeStep, minThrowStrength, maxThrowStrength);
            DrawLine();
        }
        // The preview is hidden on release even with no item in hand; throwObject then returns
        // without doing anything.
        if (Input.GetKeyUp(KeyCode.Q))
        {
            _lineRenderer.enabled = false;
            projector.enabled = false;
            throwObject(throwStrength);
        }
    }

    private void selectItem()
    {
        Transform cameraTransform = transform.GetChild(0);
        Ray ray = new Ray(cameraTransform.position, cameraTransform.TransformDirection(Vector3.forward));

        var (hit, selection) = getInteractionItem(ray);
        if (selection != null)
        {
            // Events fire only when the hit transform changes: the old object gets onDeselection
            // first, then the new one is selected.
            if (selectedObject == null || hit.transform.GetInstanceID() != selectedObject.GetInstanceID())
            {
                selectedObject?.GetComponent<InteractableObject>()?.onDeselection.Invoke();
                selection.select();
                selection.onSelection.Invoke();
            }
            // The circle is white by default, green for the Interactable tag and blue for the
            // Eyelet tag.
            selectedObject = hit.transform;
            selectionCircle.gameObject.SetActive(true);
            selectionCircle.color = Color.white;
            if (hit.collider.tag.Equals("Interactable"))
            {
                selectionCircle.color = new Color(0.47f, 0.66f, 0.33f);
            }
            if (hit.collider.tag.Equals("Eyelet"))
            {
                selectionCircle.color = new Color(0.27f, 0.64f, 1);
            }
        }
        else
        {
            // Losing the target fires onDeselection once, because selectedObject is cleared right
            // after.
            if (selectedObject != null)
            {
                selectedObject.GetComponent<InteractableObject>()?.onDeselection.Invoke();
            }
            selectedObject = null;
            selectionCircle.gameObject.SetActive(false);
        }

        if (selectedObject != null)
        {
            Vector2 normalPosition = _camera.WorldToViewportPoint(selectedObject.position);
            // A viewport point from 0 to 1 is scaled by the canvas size and shifted by half of it,
            // giving an offset from the canvas centre. On a 1920 by 1080 canvas, viewport (0.75,
            // 0.5) becomes (480, 0).
            selectionCircle.rectTransform.anchoredPosition = canvas.sizeDelta * normalPosition - 0.5f * canvas.sizeDelta;
        }
    }

    /// <summary>
    /// The first cast ignores triggers and succeeds only if the hit carries an InteractableObject.
    /// Otherwise a second cast uses the global trigger setting and returns whatever it hits, with a
    /// null component when there is none; a total miss returns a default hit and null.
    /// </summary>
    private (RaycastHit, InteractableObject) getInteractionItem(Ray ray)
    {
        RaycastHit hit;
        InteractableObject selectedObject = null;
        if (Physics.Raycast(ray, out hit, grabDistance, layerMask, QueryTriggerInteraction.Ignore)
            && hit.transform.TryGetComponent<InteractableObject>(out selectedObject))
        {
            return (hit, selectedObject);
        }
        if (Physics.Raycast(ray, out hit, grabDistance, layerMask))
        {
            hit.transform.TryGetComponent<InteractableObject>(out selectedObject);
            return (hit, selectedObject);
        }

        return (hit, selectedObject);
    }

    /// <summary>
    /// This acts only on an Eyelet, which must carry a DraggableItem. An unconnected eyelet is tied
    /// to the held rope tip; a connected one is released from its tip. Clearing selectedObject
    /// stops interactObject from also acting on the eyelet in the same press.
    /// </summary>
    private void connectObject()
    {
        if (selectedObject == null) return;
        if (selectedObject.tag.Equals("Eyelet"))
        {
            DraggableItem draggable = selectedObject.GetComponent<DraggableItem>();
            if (!draggable.isConnected && PlayerInventory.instance.currentItem is collectibleRopeTip)
            {
                //if item is rope tip
                (PlayerInventory.instance.currentItem as collectibleRopeTip).connectObject(selectedObject.GetComponent<Rigidbody>());
                draggable.isConnected = true;
                draggable.connectedTo = (PlayerInventory.instance.currentItem as collectibleRopeTip);
            }
            else if (draggable.connectedTo != null)
            {
                draggable.connectedTo.disconnectObject();
                draggable.connectedTo = null;
                draggable.isConnected = false;
            }
            selectedObject = null;
        }
    }

    private void interactObject()
    {
        if (selectedObject == null) return;
        if (selectedObject.TryGetComponent<InteractableObject>(out InteractableObject interactable) && interactable.isAvailable)
        {
            interactable.interact(transform);
            // Clearing the selection makes the next selectItem pass treat a still-targeted object
            // as new and fire onSelection again.
            selectedObject = null;
        }
    }

    /// <summary>
    /// The parameter hides the throwStrength field; callers pass the clamped field value.
    /// </summary>
    private void throwObject(float throwStrength)
    {
        if (PlayerInventory.instance.currentItem == null) return;
        PlayerInventory.instance.currentItem.throwItem(throwStrength);
    }

    /// <summary>
    /// Samples the throw path into lineRendererSegments points. Time advances three physics steps
    /// per segment while each segment spans one step. With fixedDeltaTime 0.02, segment i covers
    /// time 0.06i to 0.06i + 0.02.
    /// </summary>
    private void DrawLine()
    {
        if (PlayerInventory.instance.currentItem == null) return;

        projector.enabled = false;
        _lineRenderer.enabled = true;
        // The count is reset on every call, so a line that was cut short on a previous frame grows
        // back.
        _lineRenderer.positionCount = lineRendererSegments;
        _lineRenderer.startColor = new Color(0.52f, 0.52f, 0.52f, 0.51f);
        _lineRenderer.endColor = new Color(0.37f, 0.37f, 0.37f, 0.51f);
        float timeStep = Time.fixedDeltaTime;
        Vector3 startPos = PlayerInventory.instance.currentItem.transform.position;
        Vector3 startVelocity = CollectibleItem.getThrowVector(throwStrength, transform.GetChild(0)) * timeStep;
        float time = 0;
        
        for (int i = 0; i < lineRendererSegments; i++)
        {
            
            Vector3 startPoint = currentPosition(startPos, startVelocity, time);
            Vector3 endPoint = currentPosition(startPos, startVelocity, time + timeStep);
            _lineRenderer.SetPosition(i, endPoint);
            Ray ray = new Ray(startPoint, endPoint - startPoint);
            RaycastHit hit;
            // Each short segment is ray-tested up to 1 unit along its direction. A hit on any
            // segment except the last cuts the line at the hit point and shows the projector.
            if (i < lineRendererSegments - 1
                && Physics.Raycast(ray, out hit, 1, layerMask, QueryTriggerInteraction.Ignore))
            {
                _lineRenderer.SetPosition(i + 1, hit.point);
                _lineRenderer.positionCount = i + 2;
                _lineRenderer.endColor = new Color(0.21f, 0.26f, 0.45f);
                projector.enabled = true;
                // The projector is raised 0.15 units off the surface along its normal and turned
                // to face into it.
                projector.transform.position = hit.point + hit.normal * 0.15f;
                projector.transform.rotation = Quaternion.LookRotation(-hit.normal, Vector3.forward);
                return;
            }
            
            time += timeStep * 3;
        }
    }
    
    private static Vector3 currentPosition(Vector3 startPosition, Vector3 currentVelocity, float time)
    {
        // Only the vertical part of Physics.gravity is used. With gravity y of -9.81 and time 0.1,
        // the drop is 0.049 units.
        return startPosition + currentVelocity * time + 0.5f * -Physics.gravity.y * time * time * Vector3.down;
    }
}
