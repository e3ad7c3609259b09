using UnityEngine;

/// <summary>
/// The topping a dispenser gives to each donut that enters its trigger.
/// </summary>
public interface ICumGenerator
{
    void ChangeDonutTopping(Collider target);
}
