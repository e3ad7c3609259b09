/*
 * Collection screen that bounces its panel in from 2 units below and returns to a configured state
 * on request.
 */
using UnityEngine;

public class StateCollection : Process
{
    [SerializeField] private StateMachine.STATE returnState;

    [SerializeField] private GameObject case1;

    void Start()
    {
        // Runs in Start, so only the first activation animates.
        iTween.MoveFrom(case1, iTween.Hash("y", case1.transform.position.y - 2, "easeType", "easeOutBounce", "time", 1));
    }

    void Update()
    {
        
    }
    void LoadState(StateMachine.STATE state)
    {
        StateMachine.Instance.SetState(state);
    }
    public void LoadReturnState()
    {
        LoadState(returnState);
    }
}
