using UnityEngine;

// Mouse look script, attach to all cameras; freezes the rotation of a rigidbody on the same object if there is one.

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	public enum RotationAxes {   // Setup the axes that the mouselook can move around - different functionality with each type
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}

	public RotationAxes axes = RotationAxes.MouseXAndY; // Decide what axes can be moved by the mouse - get input from the setting above

	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	
	public float minimumY = -90F;
	public float maximumY = 90F;

	float rotationY = 0F; // Need to track rotation because limits are in local space (0° to 270° is never less than -90°, so have to store it locally). 
	
	void Update ()
	{
		if (axes == RotationAxes.MouseXAndY) // if the choice is both axis the do the following
		{
			// Read the mouse input axis
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			// Pitch is negated so that moving the mouse up tilts the view up. Yaw is read back
			// from the transform and accumulates, for example 0.2 axis × 15 = 3 degrees per frame.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX) // if the option is the x axis then change the objects rotation but only the left/right. 
		{
			// This mode is relative and unclamped, so the object can turn a full circle.
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		}
		else // if the axis choice is mouseY then do the the below
		{
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			// This mode keeps the current yaw and zeroes roll, leaving yaw to another object.
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
        }
    }
	
	/// <summary>
	/// Freezing rotation keeps physics from fighting the mouse-driven rotation.
	/// </summary>
	void Start ()
	{
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
}
