/*
 * Barrel effect that spawns a set number of donut copies at the barrel, registers each with
 * GameManager and gives them a fixed small scale.
 */
using UnityEngine;

public class DonutBarrel : MonoBehaviour, IBarrel
{
    [SerializeField] private DonutProperties donutPrefab;
    [SerializeField] private int number = 3;

    public void Explode()
    {
        if (donutPrefab != null)
        {
            // All copies appear at the same point with identity rotation, so the default of 3
            // creates three overlapping donuts.
            for (int i = 0; i < number; i++)
            {
                DonutProperties donut = Instantiate(donutPrefab, transform.position, Quaternion.identity);
                GameManager.Instance.AddDonut(donut);
                donut.transform.localScale = new Vector3(0.25f, 0.23333f, 0.25f);

            }
           
        }

    }
}
