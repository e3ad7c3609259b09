/*
 * Level-select screen that builds ten LevelCells under cellContent in Awake and grows its three
 * panels from half scale on Start.
 */
using UnityEngine;

public class StateLevel : Process
{
    [SerializeField] private LevelCell cellPrefab;
    [SerializeField] private Transform cellContent;

    [SerializeField] private GameObject case1;
    [SerializeField] private GameObject case2;
    [SerializeField] private GameObject case3;


    void Awake()
    {
        for(int i = 0; i < 10; i++)
        {
            LevelCell cell = Instantiate(cellPrefab, cellContent);
            // Cells 0, 1 and 2 show as won, and the remaining seven show as empty.
            cell.Refresh(i < 3);
        }
    }

    void Start()
    {
        iTween.ScaleFrom(case1, new Vector3(0.5f, 0.5f, 0.5f), 1.0f);
        iTween.ScaleFrom(case2, new Vector3(0.5f, 0.5f, 0.5f), 1.0f);
        iTween.ScaleFrom(case3, new Vector3(0.5f, 0.5f, 0.5f), 1.0f);
    }

    void Update()
    {
        
    }
}
