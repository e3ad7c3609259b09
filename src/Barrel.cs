/*
 * Counts hits on a barrel and, once its health is used up, fires the sibling IBarrel's Explode and
 * destroys the barrel.
 */
using UnityEngine;
public class Barrel : MonoBehaviour
{

    [SerializeField] private int health = 10;

    private IBarrel barrel;

    private void Start()
    {
        barrel = GetComponent<IBarrel>();

    }

    void OnCollisionEnter(Collision collision)
    {
        // With health 10, ten collisions only count down and the eleventh explodes.
        if (health > 0)
        {
            health--;
            return;
        }
        barrel.Explode();
        Destroy(gameObject);
    }

}
