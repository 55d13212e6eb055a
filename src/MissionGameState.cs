/*
 * Mission screen without GUI sub-states; after the first activation its objects stay loaded.
 */
using System;

using UnityEngine;

public class MissionGameState : GameState 
{
	protected override void InitState()
	{
		SetType(Type.Mission);
	}

	protected override void InitSubstates()
	{
	}

    public override void Activate()
    {
        base.Activate();
        KeepInMemory = true;
    }
}
