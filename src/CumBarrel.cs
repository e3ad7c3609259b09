/*
 * Barrel effect that, on explosion, shows a preassigned splash object if one is set.
 */
using UnityEngine;

public class CumBarrel : MonoBehaviour, IBarrel
{
    [SerializeField] private GameObject cumSplash;
    public void Explode()
    {
        if(cumSplash != null)
        {
            cumSplash.SetActive(true);
        }
    }
}
