/*
 * Main menu screen without GUI sub-states; its objects are destroyed on leaving.
 */
using UnityEngine;

public class MainMenuGameState : GameState 
{
	protected override void InitState()
	{
		SetType(Type.MainMenu);
	}

	protected override void InitSubstates()
	{
	}

    public override bool KeepInMemory
    {
        get { return false; }
    }
}
