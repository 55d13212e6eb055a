/*
 * Mission scene holder: it registers its root object under the Mission screen, with empty unit,
 * position and setup hooks.
 */
using System;

using UnityEngine;

using Fragment.Mobile;

public class MissionStateObjectHolder : StateObjectHolder
{
    public override GameState.Type CurrentGameState
    {
        get 
        {
            return GameState.Type.Mission;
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
