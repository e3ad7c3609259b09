/*
 * Base for screens; State names the StateMachine state under which this object is active.
 */
using UnityEngine;

public class Process : MonoBehaviour
{
    public StateMachine.STATE State;

    void Update()
    {

    }
}
