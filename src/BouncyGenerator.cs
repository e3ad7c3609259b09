/*
 * Topping strategy applied through CumGenerator: swaps the donut's collider and render materials
 * for bouncy ones and sets the topping to last 50 donut-to-donut hits.
 */
using UnityEngine;

[RequireComponent(typeof(CumGenerator))]
public class BouncyGenerator : MonoBehaviour, ICumGenerator
{
    [SerializeField] private PhysicMaterial bouncyPhysicsMaterial;
    [SerializeField] private Material bouncyMaterial;
   
    public void ChangeDonutTopping(Collider target)
    {
        DonutProperties properties = target.GetComponent<DonutProperties>();

        target.material = bouncyPhysicsMaterial;
        target.GetComponent<Renderer>().material = bouncyMaterial;

        properties.ToppingHealth = 50;

    }

}
