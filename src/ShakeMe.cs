/*
 * Rocks the object around local Z by half of size degrees either way, ±0.05 by default.
 */
using UnityEngine;

public class ShakeMe : MonoBehaviour
{
    public float size = 0.1f;
    public float speed = 2;
    

    void FixedUpdate()
    {
        float rotation = (Mathf.Sin(Time.time * speed) * 0.5f) * size;
        transform.localRotation = Quaternion.Euler(0, 0, rotation);
    }
}
