/*
 * On click, clears the current state's KeepInMemory flag, then switches to the Map state, so the
 * flag is set before leaving.
 */
using UnityEngine;

/// <summary>
/// Ends the current mission and returns to the map when clicked
/// </summary>
public class OnClickEndMission : MonoBehaviour
{
    private void OnClick()
    {
        GameStateControl.Instance.CurrentState.KeepInMemory = false;
        GameStateControl.Instance.SetStateByType(GameState.Type.Map);
    }
}
