/*
 * Punches the object 30 degrees around Z with iTween on the first frame, then again every delay
 * plus up to one extra second.
 */
using UnityEngine;

public class PunchMe : MonoBehaviour
{
    public float delay = 2;
    private float alarm = -1;


    void Start()
    {
        transform.rotation = Quaternion.identity;
    }
	

    void Update ()
    {
        if(alarm < Time.time)
        {
            iTween.PunchRotation(gameObject, Vector3.forward*30, 1f);

            alarm = Time.time + delay + Random.value;
        }
    }
}
