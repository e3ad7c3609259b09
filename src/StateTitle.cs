/*
 * Title screen that shakes its logo once on Start and switches to targetState when the title
 * handler runs.
 */
using UnityEngine;

public class StateTitle : Process
{
    [SerializeField] private StateMachine.STATE targetState;

    [SerializeField] private GameObject logo;
    void Start()
    {
        iTween.ShakeRotation(logo, new Vector3(2, 2, 2), 1.0f);
    }

    void Update()
    {
        
    }

    public void OnClickTitle()
    {
        StateMachine.Instance.SetState(targetState);
    }

}
