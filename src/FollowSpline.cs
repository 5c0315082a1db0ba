using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves this transform along a path through the world positions of the given points, like the spark along a fuse.
/// </summary>
public class FollowSpline : MonoBehaviour
{
    public List<Transform> points = new List<Transform>();
    /// <summary>
    /// Metres per second along the path.
    /// </summary>
    public float speed = 1f;

    /// <summary>
    /// The distance along the path from its first point.
    /// </summary>
    protected float distanceOnPath;
    /// <summary>
    /// 1 while running towards the last point, -1 towards the first, 0 when standing still.
    /// </summary>
    protected int followDirection;

    /// <summary>
    /// Starts at one end of the path and runs to the other: 1 from the first point to the last, -1 from the last to
    /// the first.
    /// </summary>
    public void startFollowingSpline(int direction)
    {
        followDirection = direction > 0 ? 1 : -1;
        distanceOnPath = (followDirection == 1) ? 0f : getPathLength();
        transform.position = getPointOnPath(distanceOnPath);
    }

    protected void Update()
    {
        if (followDirection == 0) return;

        float pathLength = getPathLength();
        distanceOnPath += followDirection * speed * Time.deltaTime;
        // Stop at the end the spline was heading to.
        if (distanceOnPath <= 0f || distanceOnPath >= pathLength)
        {
            distanceOnPath = Mathf.Clamp(distanceOnPath, 0f, pathLength);
            followDirection = 0;
        }
        transform.position = getPointOnPath(distanceOnPath);
    }

    protected float getPathLength()
    {
        float length = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            length += Vector3.Distance(points[i - 1].position, points[i].position);
        }
        return length;
    }

    /// <summary>
    /// The world position at a distance along the path, clamped to its ends.
    /// </summary>
    protected Vector3 getPointOnPath(float distance)
    {
        if (points.Count == 0) return transform.position;

        for (int i = 1; i < points.Count; i++)
        {
            Vector3 start = points[i - 1].position;
            Vector3 end = points[i].position;
            float segmentLength = Vector3.Distance(start, end);
            if (distance <= segmentLength)
            {
                return (segmentLength > 0f) ? Vector3.Lerp(start, end, distance / segmentLength) : start;
            }
            distance -= segmentLength;
        }
        return (distance < 0f) ? points[0].position : points[points.Count - 1].position;
    }
}
