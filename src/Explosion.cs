/*
 * Radial blast, run in Start when explodeOnAwake is set or when Explode is called. It pushes each
 * rigidbody within explosionRadius away from the centre, plays particles and sound, shakes the
 * screen through GameManager, then destroys itself.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [SerializeField] private ParticleSystem explosionParticle;

    [SerializeField] private float explosionForce = 100f;
    [SerializeField] private float explosionRadius = 2.5f;
    [SerializeField] private bool explodeOnAwake;
    [SerializeField] private AudioClip explosionSound;


    void Start()
    {
        if (explodeOnAwake)
        {
            Explode();
        }
    }

    public void Explode()
    {
        foreach (var collidedObject in Physics.OverlapSphere(transform.position, explosionRadius))
        {
            if (collidedObject.TryGetComponent(out Rigidbody body))
            {
                // The offset is not normalised, so the push grows with distance. With force 100
                // and radius 2.5, a body 2 units away gets an impulse of 80 and one 1 unit away
                // gets 40.
                body.AddForce(explosionForce / explosionRadius * (body.position - transform.position), ForceMode.Impulse);
                // One particle instance per pushed body, all at the centre.
                Instantiate(explosionParticle, transform.position, Quaternion.identity);
            }
        }

        if (explosionSound)
        {
            AudioSource.PlayClipAtPoint(explosionSound, transform.position, 0.6f);
        }

        // Started on GameManager so the shake keeps running after this object is destroyed just
        // below.
        GameManager.Instance.StartCoroutine(GameManager.Instance.ShakeScreen());

        Destroy(gameObject);

    }

    /// <summary>
    /// Shows the blast radius in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }


}
