/*
 * Pulses uniform scale around center by half of size either way, from 0.65 to 0.75 by default.
 */
using UnityEngine;

public class ScaleMe : MonoBehaviour
{
    public float center = 0.7f;
    public float size = 0.1f;
    public float speed = 2;
    

    void FixedUpdate()
    {
        float scale = (Mathf.Sin(Time.time * speed) * 0.5f) * size + center;
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
