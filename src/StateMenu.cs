/*
 * Main menu that drops its header in from 5 units above each time it is enabled, and sends its
 * four buttons to configurable states.
 */
using UnityEngine;

public class StateMenu : Process
{
    [SerializeField] private StateMachine.STATE playState;
    [SerializeField] private StateMachine.STATE collectionState;
    [SerializeField] private StateMachine.STATE settingsState;
    [SerializeField] private StateMachine.STATE creditsState;

    [SerializeField] private GameObject header;

    private Vector3 finalHeaderPosition;

    [SerializeField] private float animationDuration = 3;

    void Awake()
    {
        // Captured once in Awake, before any MoveFrom offset is applied.
        finalHeaderPosition = header.transform.position;
    }
    void OnEnable()
    {
        // The start point is taken from the current position, which is why OnDisable restores it
        // first.
        iTween.MoveFrom(header, iTween.Hash("y", header.transform.position.y + 5, "easeType", "easeOutBounce", "time", animationDuration));
    }

    void Update()
    {
        
    }
    void LoadState(StateMachine.STATE state)
    {
        StateMachine.Instance.SetState(state);
    }

    public void LoadPlayState()
    {
        LoadState(playState);
    }

    public void LoadCollectionState()
    {
        LoadState(collectionState);
    }

    public void LoadSettingsState()
    {
        LoadState(settingsState);
    }

    public void LoadCreditsState()
    {
        LoadState(creditsState);
    }

    void OnDisable()
    {
        // Leaving mid-animation would otherwise leave the header offset, making the next drop
        // start 5 units above the wrong spot.
        header.transform.position = finalHeaderPosition;
    }

}
