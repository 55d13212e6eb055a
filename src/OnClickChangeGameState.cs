/*
 * On click, optionally maps SceneToMap to the target state first, so the mapping is in place, then
 * switches the game state.
 */
using System;
using UnityEngine;

public class OnClickChangeGameState : MonoBehaviour
{
    public GameState.Type GameStateToLoad;
    public bool MapSceneWithState;
    public SceneConfig.Scene SceneToMap;

    private void OnClick()
    {
        if (MapSceneWithState)
        {
            SceneConfig.SetSceneByState(GameStateToLoad, SceneToMap);
        }
        GameStateControl.Instance.SetStateByType(GameStateToLoad);
    }
}
