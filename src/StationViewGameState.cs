/*
 * Station screen with a vehicle-purchase GUI sub-state plus a None entry; its scene objects are
 * destroyed on leaving.
 */
using UnityEngine;

public class StationViewGameState : GameState 
{
	protected override void InitState()
	{
        SetType(Type.Station);
	}

    protected override void InitSubstates()
    {
        CreateNewState(GUIState.Type.PurchaseVehicles);

        CreateNewState(GUIState.Type.None);
    }

    public override bool KeepInMemory
    {
        get { return false; }
    }
}
