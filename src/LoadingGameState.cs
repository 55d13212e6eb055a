/*
 * Loading screen with no GUI sub-states; its scene objects are always discarded on leaving.
 */
using UnityEngine;

public class LoadingGameState : GameState
{
    protected override void InitState()
    {
        SetType(Type.Loading);
    }

    protected override void InitSubstates()
    {

    }

    public override bool KeepInMemory
    {
        get { return false; }
    }
}
