/*
 * Switches the current GUI state to StateToSet when a child UIButton is clicked, adding the click
 * handler in Awake and removing it in OnDestroy.
 */
using Fragment;
using UnityEngine;

public class ActivateViewButton : MonoBehaviour
{
    public GUIState.Type StateToSet;
    private UIButton _button;

    void Awake()
    {
        // A missing button is only logged; registration below still runs.
        if (!Init())
        {
            Debug.LogError("Initializing ActivateViewButton failed. Could not found all required components.");
        }
        RegisterEventListeners();
    }

    bool Init()
    {
        _button = GetComponentInChildren<UIButton>();
        return Toolkit.AreAllAttributesNotNull(_button);
    }

    void OnDestroy()
    {
        UnregisterEventListeners();
    }

    void RegisterEventListeners()
    {
        EventDelegate.Add(_button.onClick, HandleOnClickEvent);
    }

    void UnregisterEventListeners()
    {
        EventDelegate.Remove(_button.onClick, HandleOnClickEvent);
    }

    /// <summary>
    /// Overrides can add work to the click before or after this state change.
    /// </summary>
    protected virtual void HandleOnClickEvent()
    {
          GameStateControl.Instance.CurrentState.SetStateByType(StateToSet);
    }
    
}
