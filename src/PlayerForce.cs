using UnityEngine;
using UnityEngine.Serialization;

public class PlayerForce : MonoBehaviour
{    
    [FormerlySerializedAs("followSpline")]
    public VehicleFollowSpline vehicleFollowSpline;
    /// <summary>
    /// The sign picks the travel direction, so 1 gives +3 m/s and -1 gives -3 m/s.
    /// </summary>
    public int direction = 1;

    private float pushingSpeed = 3f;
    private bool blocked;

    private void OnTriggerEnter(Collider other)
    {
        blocked |= other.gameObject.tag.Equals("Blocker");
        if (other.gameObject.tag.Equals("Player") || other.gameObject.tag.Equals("Blocker"))
        {
            // Will stop the object from continuing if the player does not continue pushing it. 
            if (vehicleFollowSpline != null && vehicleFollowSpline.attachedToSpline)
            {
                // A Blocker keeps the vehicle stopped while it overlaps, even if the player pushes.
                vehicleFollowSpline.metersPerSecond = 0;
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (!other.gameObject.tag.Equals("Player") || blocked)
        {
            return;
        }

        if (vehicleFollowSpline != null && vehicleFollowSpline.attachedToSpline)
        {
            // The speed is reapplied every frame the player stays, so pushing holds constant
            // speed.
            vehicleFollowSpline.metersPerSecond = direction * pushingSpeed;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        blocked &= !other.gameObject.tag.Equals("Blocker");
        if (other.gameObject.tag.Equals("Player"))
        {
            // Will stop the object from continuing if the player does not continue pushing it. 
            if (vehicleFollowSpline !=null && vehicleFollowSpline.attachedToSpline)
            {
                vehicleFollowSpline.metersPerSecond = 0;
            }
        }
    }
}
