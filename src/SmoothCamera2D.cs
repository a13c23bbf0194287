/*
 * Follows a target with SmoothDamp plus an offset, inside four boundary transforms taken from
 * boundaries as left, right, top and bottom. On each axis where the target, widened by its buffer,
 * lies inside the bounds, the camera tracks it; on an axis where it does not, the aim point uses
 * the camera's own coordinate.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{

    public Transform target; 
    public float smoothTime = 0.3f;
    public Vector3 offset;
    public Transform[] boundaries;
    private Transform leftB;
    private Transform rightB;
    private Transform topB;
    private Transform bottomB;
    public float horizontalBuffer;
    public float verticalBuffer;
    private Vector3 velocity;
    public bool dontFollow;

    private void Start()
    {
        leftB = boundaries[0];
        rightB = boundaries[1];
        topB = boundaries[2];
        bottomB = boundaries[3];
        // Places the camera on the target at start instead of smoothing toward it.
        transform.position = target.position + offset;
    }

    private void FixedUpdate()
    {
        if(!dontFollow)
        {
            if(withinHorizontalBounds(target) && withinVerticalBounds(target)) {
                transform.position = Vector3.SmoothDamp(transform.position, target.position + offset, ref velocity, smoothTime);
            } else if (withinHorizontalBounds(target) && !withinVerticalBounds(target)) {
                transform.position = Vector3.SmoothDamp(transform.position, new Vector3(target.transform.position.x, transform.position.y, 0) + offset, ref velocity, smoothTime);
            } else if(!withinHorizontalBounds(target) && withinVerticalBounds(target)) {
                // When the target is outside both ranges, no branch runs and the camera stays
                // where it is; dontFollow stops it in the same way.
                transform.position = Vector3.SmoothDamp(transform.position, new Vector3(transform.position.x, target.transform.position.y, 0) + offset, ref velocity, smoothTime);
            }
        }
    }

    public bool withinHorizontalBounds(Transform target)
    {
        // The buffer keeps a margin from each edge: with left at 0, right at 20 and a buffer of 5,
        // x from 5 to 15 counts as inside.
        if(target.transform.position.x  - horizontalBuffer >= leftB.position.x && target.transform.position.x + horizontalBuffer <= rightB.position.x) {
                return true;
        }
        return false;
    }

    public bool withinVerticalBounds(Transform target)
    {
        if(target.transform.position.y + verticalBuffer <= topB.position.y && target.transform.position.y - verticalBuffer >= bottomB.position.y) {
            return true;
        }
        return false;
    }

}
