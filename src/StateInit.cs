/*
 * Start-up screen that scales its logo up from zero once and switches to targetState when the
 * start button handler runs.
 */
using UnityEngine;

public class StateInit : Process
{
    [SerializeField] private StateMachine.STATE targetState;

    [SerializeField] private GameObject logo;
    void Start()
    {
        iTween.ScaleFrom(logo, Vector3.zero, 1.0f);
    }

    void Update()
    {
        
    }

    public void OnClickStart()
    {
        StateMachine.Instance.SetState(targetState);
    }

}
