/*
 * Station that applies the topping strategy from its own GameObject to each collider entering its
 * trigger, spending one of 150 charges per entry. Start records the placed position, then parks
 * the generator at standby. When the charges run out it walks back to standby. On later round
 * resets an empty generator is refilled and walks back to its working spot. Walking happens in
 * Update through Move while standBy is set, and arrival clears that flag.
 */
using System;
using TMPro;
using UnityEngine;

public class CumGenerator : MonoBehaviour
{
    /// <summary>
    /// Found in Start; when none is present, trigger entries are ignored and no charge is spent.
    /// </summary>
    private ICumGenerator cumGenerator;

    [SerializeField] private GameObject substance;

    private const int cumGeneratorMaxHealth = 150;
    private int cumGeneratorCurrentHealth;
    /// <summary>
    /// Working spot that ResetCumGenerator sends the generator back to.
    /// </summary>
    private Vector3 creamPos;
    private Quaternion initialRotation;
    [SerializeField] private Transform standByPos;
    /// <summary>
    /// While true, Update calls Move toward targetLocation each frame.
    /// </summary>
    private bool standBy = false;
    private Vector3 targetLocation;
    private Animator animator;

    [SerializeField] private TMP_Text healthText;
    void Start()
    {
        cumGeneratorCurrentHealth = cumGeneratorMaxHealth;
        cumGenerator = GetComponent<ICumGenerator>();
        // Read before the teleport below, so it keeps the position set in the scene rather than
        // standby.
        creamPos = this.transform.position;

        // Needs GameManager.Instance to exist by this Start.
        GameManager.Instance.OnRoundReset += ResetCumGenerator;

        targetLocation = standByPos.position;
        initialRotation = transform.rotation;

        animator = GetComponentInChildren<Animator>();

        transform.position = standByPos.position;

    }

    private void OnTriggerEnter(Collider collider)
    {
        if (cumGenerator == null) return;
        // Out of charges: nothing is applied, and the generator starts walking to standby.
        if (cumGeneratorCurrentHealth <= 0)
        {
            standBy = true;
            targetLocation = standByPos.position;
            return;
        }
        cumGenerator.ChangeDonutTopping(collider);
        // Starting from 150, the 150th entry leaves 0, and the next entry sends it to standby.
        cumGeneratorCurrentHealth--;

        healthText.text = cumGeneratorCurrentHealth.ToString();
    }

    void Update()
    {
        if (standBy)
        {
            Move(targetLocation);
        }
    }

    /// <summary>
    /// Hides the substance and health label for the walk, turns smoothly toward the target and
    /// steps forward at 1.75 units per second, then restores everything on arrival.
    /// </summary>
    void Move(Vector3 target)
    {
        if (substance != null)
        {
            substance.SetActive(false);
        }
        healthText.gameObject.SetActive(false);

        animator.SetBool("IsWalking", true);

        // Calcul de la rotation pour regarder dans la direction du mouvement
        Quaternion rotation = Quaternion.LookRotation(target - transform.position, Vector3.up);

        // Applique la rotation progressivement pour un mouvement lisse
        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, 10 * Time.deltaTime);

        // Déplace le personnage vers la cible
        transform.Translate(Vector3.forward * 1.75f * Time.deltaTime);

        // Movement follows the smoothed facing rather than a straight line, so arrival is a
        // 0.1-unit threshold; the rotation then snaps back to the one saved in Start.
        if (Vector3.Distance(transform.position, target) < 0.1f)
        {
            if (substance != null)
            {
                substance.SetActive(true);
            }
            animator.SetBool("IsWalking", false);
            standBy = false;
            transform.rotation = initialRotation;
            healthText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Adapter with the event signature so the public overload can also be called directly.
    /// </summary>
    private void ResetCumGenerator(object sender, EventArgs e)
    {
        ResetCumGenerator();
    }

    /// <summary>
    /// Before round 2 the generator is placed at standby at once with zero charges. Because of
    /// that, the round 2 reset sees zero charges, refills to 150 and walks it to creamPos. On later
    /// resets, only an emptied generator is refilled, and one with charges left stays where it is.
    /// </summary>
    public void ResetCumGenerator()
    {
        if (GameManager.Instance.Manche < 2)
        {
            targetLocation = standByPos.position;
            transform.position = targetLocation;
            cumGeneratorCurrentHealth = 0;
            return;
        }
        if (cumGeneratorCurrentHealth <= 0)
        {
            cumGeneratorCurrentHealth = cumGeneratorMaxHealth;
            standBy = true;
            targetLocation = creamPos;
            healthText.text = cumGeneratorCurrentHealth.ToString();
        }

    }

}
