/*
 * Sprinkle strategy applied through CumGenerator: turns on the target's first child, which must
 * exist, and if the target has DonutProperties, doubles its bounce score for ten donut hits.
 */
using UnityEngine;

public class PepitasGenerator : MonoBehaviour, ICumGenerator
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void ChangeDonutTopping(Collider target)
    {

        target.transform.GetChild(0).gameObject.SetActive(true);

        if (target.TryGetComponent(out DonutProperties properties))
        {
            properties.DoublePoint();
        }

    }

}
