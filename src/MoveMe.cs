/*
 * Bobs the object along axe around its starting local position, up to size units either way, at
 * speed radians per second.
 */
using UnityEngine;

public class MoveMe : MonoBehaviour
{
    public float size = 1f;
    public float speed = 1f;

    public Vector3 axe = Vector3.up;
    private Vector3 startPosition;


    void Awake()
    {
        startPosition = transform.localPosition;
    }
	

    void Update ()
    {
        transform.localPosition = startPosition + axe*(size * Mathf.Sin(Time.time*speed));
    }
}
