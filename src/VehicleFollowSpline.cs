using UnityEngine;

/// <summary>
/// Keeps a vehicle on its rails (the points of the FollowSpline path) and moves it along them at metersPerSecond
/// while it is attached.
/// </summary>
public class VehicleFollowSpline : FollowSpline
{
    public bool attachedToSpline = true;
    /// <summary>
    /// Signed speed along the rails: positive towards the last point, negative towards the first.
    /// </summary>
    public float metersPerSecond;

    private Rigidbody _rigidbody;

    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        // The vehicle starts where its rails pass closest to it.
        distanceOnPath = getClosestDistanceOnPath(transform.position);
    }

    private void FixedUpdate()
    {
        if (!attachedToSpline || points.Count == 0) return;

        distanceOnPath = Mathf.Clamp(distanceOnPath + metersPerSecond * Time.fixedDeltaTime, 0f, getPathLength());
        _rigidbody.MovePosition(getPointOnPath(distanceOnPath));
    }

    private float getClosestDistanceOnPath(Vector3 position)
    {
        float closestDistance = 0f;
        float closestSqrOffset = float.MaxValue;
        float distanceToSegment = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            Vector3 start = points[i - 1].position;
            Vector3 segment = points[i].position - start;
            float segmentLength = segment.magnitude;
            float along = (segmentLength > 0f) ? Mathf.Clamp(Vector3.Dot(position - start, segment / segmentLength), 0f, segmentLength) : 0f;
            Vector3 closestPoint = (segmentLength > 0f) ? start + segment / segmentLength * along : start;
            float sqrOffset = (position - closestPoint).sqrMagnitude;
            if (sqrOffset < closestSqrOffset)
            {
                closestSqrOffset = sqrOffset;
                closestDistance = distanceToSegment + along;
            }
            distanceToSegment += segmentLength;
        }
        return closestDistance;
    }
}
