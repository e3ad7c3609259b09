using System.Collections.Generic;
using UnityEngine;

public class DonutEater : MonoBehaviour
{
    [SerializeField]
    public Transform pointOfAttraction; // Define the point of attraction
    [SerializeField]
    private float forceMagnitude = 5f; // Adjust the force magnitude as needed
    public float stopDistance = 1.5f; // Adjust the stop distance as needed
    
    private List<Rigidbody> waitingRigidbodies = new List<Rigidbody>();

    private Rigidbody attractedRigidbody; // The Rigidbody currently being attracted

    /// <summary>
    /// Only one donut is pulled at a time, and the others queue in arrival order.
    /// </summary>
    private bool isAttracting = false; // Flag to track if an object is being attracted
    private bool isDestroyingObject = false; // Flag to track if the object is being destroyed
    private float destructionTimer = 0f; // Timer to measure the time since the object was attracted

    void OnTriggerEnter(Collider other)
    {
        // Donuts entering during the 7-second cooldown are neither pulled nor queued.
        if (!isDestroyingObject)
        {
            if (!isAttracting && other.CompareTag("Donut"))
            {
                attractedRigidbody = other.GetComponent<Rigidbody>();
                isAttracting = true;
            }
            else if (other.CompareTag("Donut"))
            {
                waitingRigidbodies.Add(other.GetComponent<Rigidbody>());
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        // When the pulled donut leaves, the oldest waiting donut is promoted.
        if (attractedRigidbody == other.GetComponent<Rigidbody>())
        {
            attractedRigidbody = null;
            isAttracting = false;
            
            if (waitingRigidbodies.Count > 0)
            {
                attractedRigidbody = waitingRigidbodies[0];
                waitingRigidbodies.RemoveAt(0);
                isAttracting = true;
            }
        }
        else if (other.CompareTag("Donut"))
        {
            waitingRigidbodies.Remove(other.GetComponent<Rigidbody>());
        }


    }

    void Update()
    {
        
    }

    void FixedUpdate()
    {
        // Attract the object only if it's not already attracted and is in the trigger zone
        if (isAttracting && attractedRigidbody != null)
        {
            // Calculate the direction between the attracted object and the point of attraction
            Vector3 attractionDirection = pointOfAttraction.position - attractedRigidbody.position;
            // Outside stopDistance the donut gets force and the stability timer restarts.
            if (attractionDirection.magnitude > stopDistance)
            {
                attractedRigidbody.AddForce(attractionDirection.normalized * forceMagnitude);
                destructionTimer = 0f;
            }
            else
            {
                // Inside stopDistance the donut is pinned at the point, so the zero-velocity check
                // below is always true right after.
                attractedRigidbody.velocity = Vector3.zero;
                attractedRigidbody.angularVelocity = Vector3.zero;
                attractedRigidbody.transform.position = pointOfAttraction.position;
                gameObject.GetComponent<Animator>().SetBool("isEating", true);

                if (!isDestroyingObject)
                {
                    // Check if the attracted object have stop moving
                    if (attractedRigidbody.velocity.magnitude == 0 && attractedRigidbody.angularVelocity.magnitude == 0)
                    {
                        // Start the destruction process
                        DestroyAttractedObject();
                    }

                }

                

            }
        }
        else
        {
            gameObject.GetComponent<Animator>().SetBool("isEating", false);

            // A donut that was eaten or removed sends no trigger exit, so once the eater has rested
            // the oldest waiting donut is promoted here.
            if (!isDestroyingObject && waitingRigidbodies.Count > 0)
            {
                attractedRigidbody = waitingRigidbodies[0];
                waitingRigidbodies.RemoveAt(0);
                isAttracting = true;
            }
        }
    }

    public void DestroyAttractedObject()
    {
        // The timer is advanced only through this call, so the donut must be held about 4 seconds
        // in FixedUpdate time before removal.
        if (attractedRigidbody != null && IsObjectStableFor4Seconds())
        {
            GameManager.Instance.RemoveDonut(attractedRigidbody.transform);
            attractedRigidbody = null;
            isAttracting = false;
            isDestroyingObject = true; // Set the flag to indicate that the object is being destroyed
            // This blocks new targets for 7 seconds, about the length of the eating animation.
            Invoke("ResetDestroyingObjectFlag", 7.0f); // Delay the flag reset to match the time the donut is in "destruction mode"
            destructionTimer = 0f;

        }
    }

    void ResetDestroyingObjectFlag()
    {
        isDestroyingObject = false;
    }

    bool IsObjectStableFor4Seconds()
    {
        destructionTimer += Time.deltaTime; // Increment the timer

        if (destructionTimer > 4.0f)
        {
            return true; // The object has been stable for more than 4 seconds
        }
        return false; // The object hasn't been stable for 4 seconds yet
    }

}
