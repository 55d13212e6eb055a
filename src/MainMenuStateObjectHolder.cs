/*
 * Main menu scene holder: it registers its root object under the MainMenu screen and adds no
 * units, positions or extra setup.
 */
using System;

using UnityEngine;

using Fragment.Mobile;

public class MainMenuStateObjectHolder : StateObjectHolder
{
    public override GameState.Type CurrentGameState
    {
        get 
        {
            return GameState.Type.MainMenu;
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
