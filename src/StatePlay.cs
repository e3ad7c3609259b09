using UnityEngine;

public class StatePlay : Process
{
    void OnEnable()
    {
        // Enabling can happen before GameManager exists, in which case the reset is skipped.
        if(GameManager.Instance == null)
        {
            return;
        }
        GameManager.Instance.ResetGame();
    }

    void Update()
    {
        
    }

    public void LoadMainMenu()
    {
        StateMachine.Instance.SetState(StateMachine.STATE.MENU);
    }

    void OnDisable()
    {
        // Leaving play stops GameManager coroutines such as a running screen shake; as in OnEnable,
        // GameManager may not exist.
        if(GameManager.Instance == null)
        {
            return;
        }
        GameManager.Instance.StopAllCoroutines();
    }

}
