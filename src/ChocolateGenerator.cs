/*
 * Topping strategy applied through CumGenerator: recolours the donut and arms it, so
 * DonutProperties spawns an explosion once its 6 topping hits are used up.
 */
using UnityEngine;

[RequireComponent(typeof(CumGenerator))]
public class ChocolateGenerator : MonoBehaviour, ICumGenerator
{
    [SerializeField] private Material toppingMaterial;
   
    public void ChangeDonutTopping(Collider target)
    {
        DonutProperties properties = target.GetComponent<DonutProperties>();

        target.GetComponent<Renderer>().material = toppingMaterial;

        properties.SetExplosive(true);

        properties.ToppingHealth = 6;

    }

}
