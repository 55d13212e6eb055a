/*
 * Map scene holder: it registers its root object under the Map screen; units, positioning and
 * setup hooks do nothing.
 */
using System;

using UnityEngine;

using Fragment.Mobile;

public class MapViewStateObjectHolder : StateObjectHolder
{
    public override GameState.Type CurrentGameState
    {
        get 
        {
            return GameState.Type.Map;
        }
    }

    protected override void AddUnits()
    {
    }

    protected override void SetPosition(Unit unit, GameObject go)
    {
    }

    protected override void InitObjectHolder()
    {
    }
}
