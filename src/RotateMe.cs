/*
 * Spins the object about its local axe at a speed drawn once between speedMin and speedMax, scaled
 * by coef.
 */
using UnityEngine;

public class RotateMe : MonoBehaviour
{

    public float speedMin = 20f;
    public float speedMax = 40f;
    float speed;

    public float coef = 1f;
    public Vector3 axe = Vector3.up;
    
    
    void Start()
    {
        speed = Random.Range(speedMin, speedMax);
    }

	
	void Update ()
    {
        transform.Rotate( axe, coef * speed * Time.deltaTime, Space.Self);
    }


}
