/*
 * Drag-to-launch controller. Pressing the mouse over a donut-layer object makes FixedUpdate drive
 * the body's velocity toward the pointer's world point. Releasing the mouse, or moving past
 * maxPosition's x, ends the drag. After the body passes that line, canLaunch stays false until
 * Respawn returns it to the starting point. CheckVelocity tells callers whether the body has come
 * to rest.
 */
using UnityEngine;

public class DonutPush : MonoBehaviour
{
    [SerializeField] private float impulseForce = 40.0f;
    [SerializeField] private LayerMask donutLayer;
    [SerializeField] private float movementSpeedThreshold = 0.001f;
    [SerializeField] private GameObject maxPosition;

    private bool followMouse = false;
    private Rigidbody rb;
    private Vector3 offset = Vector3.zero;
    private bool canLaunch = true;
    [SerializeField] private Transform startingPoint;

    public bool CanLaunch { get => canLaunch; }

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Dragging works only while the body is at or left of maxPosition on x; once past, both
        // the drag and further launches stop.
        if(maxPosition.transform.position.x >= transform.position.x)
        {
            if (followMouse)
            {
                // Velocity is proportional to the gap, so impulseForce 40 with the target 0.5
                // units away gives 20 units per second, and the body eases onto the pointer.
                rb.velocity = impulseForce * (Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset - transform.position);
            }
        }
        else
        {
            followMouse = false;
            canLaunch = false;
        }
    }

    private void OnMouseDown()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (canLaunch && Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, donutLayer))
        {
            // Adds the height gap between the hit object and the camera, so the drag target sits
            // at the object's height instead of the camera's.
            offset = (hit.transform.position.y - Camera.main.transform.position.y) * Vector3.up;
            followMouse = true;
        }
    }
    private void OnMouseUp()
    {
        if(followMouse)
        {
            followMouse = false;
        }
        // Released at or beyond the line: no new launch until Respawn.
        if (maxPosition.transform.position.x <= transform.position.x)
        {
            canLaunch = false;
        }
    }

    /// <summary>
    /// Resets position, velocity and launch permission; the overload below matches the event
    /// handler signature so it can be subscribed.
    /// </summary>
    public void Respawn()
    {
        transform.position = startingPoint.position;
        rb.velocity = Vector3.zero;
        canLaunch = true;
    }

    public void Respawn(object sender, System.EventArgs e)
    {
        Respawn();
    }

    public bool CheckVelocity()
    {
        // Threshold 0.001 on squared speed means about 0.032 units per second.
        if (rb.velocity.sqrMagnitude < movementSpeedThreshold) return false;
        return true;
    }


}
