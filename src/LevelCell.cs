/*
 * Level-grid entry that shows either its success object or its empty object; after Refresh,
 * exactly one of the two is active depending on whether the level is won.
 */
using UnityEngine;

public class LevelCell : MonoBehaviour
{
    [SerializeField] private GameObject empty;
    [SerializeField] private GameObject success;
    [SerializeField] private GameObject oneStar;
    [SerializeField] private GameObject twoStar;
    [SerializeField] private GameObject threeStar;
    void Start()
    {

    }

    public void Refresh(bool win)
    {
        if(win)
        {
            success.SetActive(true);
            empty.SetActive(false);
        }
        else
        {
            success.SetActive(false);
            empty.SetActive(true);
        }
    }
}
