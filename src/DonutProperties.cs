/*
 * Per-donut state for temporary toppings and sprinkles, driven by collisions. Their counters drop
 * only on hits against another Donut-tagged object, and each such hit adds scoreOnBounce to the
 * GameManager combo. Once a counter reaches zero, the next collision restores the defaults. Every
 * collision also plays a sound and a short particle at the first contact point. Generators raise
 * the counters and flags from outside, and CheckVelocity reports whether the donut still counts as
 * moving.
 */
using UnityEngine;

public class DonutProperties : MonoBehaviour
{
    private Rigidbody rb;

    /// <summary>
    /// 1 normally, 2 while sprinkles are active through DoublePoint.
    /// </summary>
    [SerializeField] private int scoreOnBounce = 1;
    [SerializeField] private float movementSpeedThreshold = 0.1f;
    [SerializeField] private ParticleSystem bounceParticle;
    private bool explosive;
    [SerializeField] private Transform explosionPrefab;

    [SerializeField] private Material defaultMaterial;
    [SerializeField] private PhysicMaterial defaultPhysicMaterial;
    private Renderer donutRenderer;
    private Collider donutCollider;

    /// <summary>
    /// 0 means no topping; Awake's ResetTopping starts every donut here.
    /// </summary>
    private int toppingHealth = 0;
    private int sprinklesHealth = 0;

    [SerializeField] AudioClip bounceSound;

    public int ToppingHealth { get => toppingHealth; set => toppingHealth = value; }
    public int SprinklesHealth { get => sprinklesHealth; set => sprinklesHealth = value; }

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        donutRenderer = GetComponent<Renderer>();
        donutCollider = GetComponent<Collider>();
        ResetTopping();
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Checked before the decrement, so the reset lags by one collision. With topping health 6,
        // the sixth donut hit leaves 0 and the next collision of any kind resets, detonating first
        // if explosive.
        if (toppingHealth <= 0)
        {
            
            if (explosive)
            {
                // The spawned explosion object is removed after 1 second, and clearing explosive
                // makes it fire once.
                Destroy(Instantiate(explosionPrefab, transform.position, Quaternion.identity).gameObject, 1);
                SetExplosive(false);
            }

            ResetTopping();
        }

        // Same one-collision lag as the topping; the reset also hides child 0, which
        // PepitasGenerator turns on.
        if (sprinklesHealth <= 0)
        {
            ResetSprinkles();
        }

        if (collision.gameObject.CompareTag("Donut"))
        {
            sprinklesHealth--;
            toppingHealth--;
            GameManager.Instance.AddCombo(scoreOnBounce);
        }
    
        // Sound and particle both use the first contact, so the collision needs at least one
        // contact point.
        Vector3 contact = collision.GetContact(0).point;
        
        AudioSource.PlayClipAtPoint(bounceSound, contact, 0.12f);
        Destroy(Instantiate(bounceParticle, contact, Quaternion.identity).gameObject, 0.5f);
    }

    public bool CheckVelocity()
    {
        // Reports at rest (false) only when squared speed is under 0.1 (speed about 0.32) and the
        // donut is within 20 units of the origin on both x and z; a slow donut outside that square
        // still counts as moving.
        if (rb.velocity.sqrMagnitude < movementSpeedThreshold && Mathf.Abs(transform.position.x) < 20.0f && Mathf.Abs(transform.position.z) < 20.0f) return false;
        return true;
    }

    public void SetExplosive(bool value)
    {
        explosive = value;
    }
    private void ResetTopping()
    {
        donutRenderer.material = defaultMaterial;
        donutCollider.material = defaultPhysicMaterial;
        toppingHealth = 0;
    }
    private void ResetSprinkles()
    {
        scoreOnBounce = 1;
        sprinklesHealth = 0;
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Lasts ten donut hits; the sprinkle visual is turned on by the caller, not here.
    /// </summary>
    public void DoublePoint()
    {
        sprinklesHealth = 10;
        scoreOnBounce = 2;
    }

}
