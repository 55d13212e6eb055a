/*
 * Map screen with dispatch and station GUI sub-states plus a None entry; its scene objects stay
 * loaded after leaving.
 */
using UnityEngine;

public class MapViewGameState : GameState 
{
	protected override void InitState()
	{
        SetType(Type.Map);
	}

    protected override void InitSubstates()
    {
        CreateNewState(GUIState.Type.Dispatch);
        CreateNewState(GUIState.Type.MapStationView);

        CreateNewState(GUIState.Type.None);
    }

    public override bool KeepInMemory
    {
        get { return true; }
    }
}
