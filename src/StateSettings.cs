/*
 * Settings screen; StateMachine shows it through its inherited State.
 */
using UnityEngine;

public class StateSettings : Process
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
