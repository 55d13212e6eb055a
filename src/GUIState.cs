/*
 * A view inside a screen (GameState). Deactivate hands the given callback on when it is done.
 */
using UnityEngine;

public class GUIState
{
    private readonly Type _type;

    public enum Type
    {
        None,
        Dispatch,
        MapStationView,
        PurchaseVehicles
    }

    private GUIState(Type type)
    {
        _type = type;
    }

    public static GUIState CreateGUIState(Type type)
    {
        return new GUIState(type);
    }

    public Type StateType
    {
        get { return _type; }
    }

    public void Activate()
    {
        Debug.Log("Activating the view " + _type);
    }

    /// <summary>
    /// onDone may be null.
    /// </summary>
    public void Deactivate(GameStateControl.ActivateNextStateDelegate onDone)
    {
        Debug.Log("Deactivating the view " + _type);

        if (onDone != null)
        {
            onDone();
        }
    }
}
