/*
 * Barrel effect that spawns one Explosion prefab at the barrel; canExplode stops repeat calls from
 * spawning more.
 */
using UnityEngine;

public class ExplosionBarrel : MonoBehaviour, IBarrel
{
    [SerializeField] private Explosion explosion;
    private bool canExplode = true;

    public void Explode()
    {
        if (explosion != null && canExplode)
        {
            Instantiate(explosion, transform.position, Quaternion.identity);
            canExplode = false;
        }
    }
}
