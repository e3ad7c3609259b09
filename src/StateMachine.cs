/*
 * Singleton screen switcher: SetState turns on the Process objects whose State matches and turns
 * off all others, and Start begins at INIT.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine : MonoBehaviour
{

    private static StateMachine instance;
    public static StateMachine Instance { get => instance; set => instance = value; }

    private STATE currentState;

    [SerializeField] private List<Process> processList;

    public enum STATE
    {
        INIT,
        TITLE,
        SETTINGS,
        COLLECTION,
        CREDITS,
        MENU,
        LEVEL,
        PLAY,
        VICTORY,
        FAIL,

        COUNT,
        INVALID
    }

    public void SetState(STATE newState)
    {
        currentState = newState;
        // Several processes may share a state, and all of them switch on together; toggling runs
        // their OnEnable and OnDisable, and Start runs on first activation.
        foreach (Process process in processList)
        {
            process.gameObject.SetActive(process.State == currentState);
        }
    }
    void Awake()
    {
        // A later instance destroys its whole GameObject, so Instance stays the first one.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Start()
    {
        SetState(STATE.INIT);
    }

    void Update()
    {
    }

}
