/*
 * Credits screen; StateMachine shows it through its inherited State.
 */
using UnityEngine;

public class StateCredits : Process
{
    void Start()
    {

    }

    void Update()
    {
        
    }
}
