using UnityEngine;

/// <summary>
/// A rope that winds in and out at this object's position. A body tied to it is held within the rope's current
/// length, so winding in pulls it along.
/// </summary>
public class Rope : MonoBehaviour
{
    public enum WindDirection
    {
        wind,
        unwind,
        stop
    }

    public WindDirection windDirection = WindDirection.stop;
    public float totalLength = 10f;
    /// <summary>
    /// Metres per second the rope winds in or out.
    /// </summary>
    public float windSpeed = 1f;
    /// <summary>
    /// The signed speed at which the length changes now: positive while unwinding, negative while winding, 0 at the
    /// ends or when stopped.
    /// </summary>
    [HideInInspector] public float currentLengthenSpeed;

    private float currentLength = 0f;
    private Rigidbody connectedBody;

    public float getRopeLength()
    {
        return currentLength;
    }

    public void connectObjectToRope(Rigidbody body)
    {
        connectedBody = body;
    }

    public void disconnectObjectFromRope()
    {
        connectedBody = null;
    }

    private void FixedUpdate()
    {
        currentLengthenSpeed = 0f;
        if (windDirection == WindDirection.unwind && currentLength < totalLength)
        {
            currentLengthenSpeed = windSpeed;
        }
        else if (windDirection == WindDirection.wind && currentLength > 0f)
        {
            currentLengthenSpeed = -windSpeed;
        }
        currentLength = Mathf.Clamp(currentLength + currentLengthenSpeed * Time.fixedDeltaTime, 0f, totalLength);

        if (connectedBody != null)
        {
            holdConnectedBody();
        }
    }

    /// <summary>
    /// A body beyond the rope's length is put back onto that distance and loses the outward part of its velocity.
    /// </summary>
    private void holdConnectedBody()
    {
        Vector3 offset = connectedBody.position - transform.position;
        float distance = offset.magnitude;
        if (distance <= currentLength) return;

        Vector3 direction = offset / distance;
        connectedBody.position = transform.position + direction * currentLength;
        float outwardSpeed = Vector3.Dot(connectedBody.velocity, direction);
        if (outwardSpeed > 0f)
        {
            connectedBody.velocity -= direction * outwardSpeed;
        }
    }
}
