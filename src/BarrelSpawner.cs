/*
 * On each round reset, spawns one barrel prefab as a child at the spawner's position, but only on
 * rounds that are multiples of 3 (3, 6, 9…), because round 0 is filtered out by the first check.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarrelSpawner : MonoBehaviour
{
    [SerializeField] private List<Transform> barrels = new List<Transform>();

    private void Start()
    {
        GameManager.Instance.OnRoundReset += SpawnRandomBarrel;

    }

    private void SpawnRandomBarrel(object sender, System.EventArgs e)
    {
        if (GameManager.Instance.Manche < 2) return;
        if (GameManager.Instance.Manche % 3 != 0) return;

        // The integer Range excludes 6, giving 0 to 5; values 0 and 1 (two in six) pick list entry
        // 1, and the other four pick entry 0, so the list needs at least two entries.
        int randomBarrelIndex = Random.Range(0, 6);

        if (randomBarrelIndex < 2)
        {
            randomBarrelIndex = 1;
        }
        else
        {
            randomBarrelIndex = 0;
        }

        Instantiate(barrels[randomBarrelIndex], transform.position, Quaternion.identity, transform);
    }
}
