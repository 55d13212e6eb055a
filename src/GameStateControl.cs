/*
 * Singleton that owns one instance of each top-level screen and switches between them. Init
 * parents it under the system objects, creates the screens, and adopts as current whichever screen
 * StateObjectHolder last marked active. It also listens for StateObjectHolder.StateActivated.
 * ChangeState deactivates the current screen with a callback that activates the next one. It then
 * loads the new screen's scene unless that screen's objects are still registered, and finally
 * raises StateChanged, which each StateObjectHolder uses to show or hide itself.
 */
using System.Collections.Generic;
using Fragment.Mobile;
using UnityEngine;
using System;

public class GameStateControl : MonoSingleton<GameStateControl>, IStateful<GameState>
{
	#region Private properties

	private GameState _currentState;
	private GameState _nextState;
	private List<GameState> _gameStates;

	#endregion

	#region Protected methods

	protected override void Init()
	{
        SetParent();

		InitStates();

        RegisterEventListeners();
	}

    private void SetParent()
    {
        transform.parent = Config.GetSystemObjectsParent();
    }

	private void InitStates()
	{
		if (_gameStates == null)
		{
            _gameStates = new List<GameState>();
		}

        SetupGameStates();

        // Without a valid current screen, such as when the app starts inside a scene, the screen
        // type of the last enabled holder becomes current; the lookup may return null.
        if (!IsValidState(_currentState))
        {
            _currentState = GameState.GetStateByType(StateObjectHolder.ActiveGameState);
        }
	}

    private void SetupGameStates()
    {
        AddState(new LevelSelectionState());

		AddState(new MainMenuGameState());

		AddState(new LoadingGameState());

		AddState(new MapViewGameState());

        AddState(new MissionGameState());

        AddState(new StationViewGameState());
    }

    /// <summary>
    /// Detaches from the static event so a destroyed controller is no longer called.
    /// </summary>
    protected override void OnDestroy()
	{
        UnregisterEventListeners();
	}

    #endregion

    #region Nested classes/interfaces

    public delegate void ActivateNextStateDelegate();

	#endregion

	#region Public methods

	public GameState[] GetStates()
	{
		return _gameStates.ToArray();
	}

	#endregion

	#region Singleton

    private void RegisterEventListeners()
    {
        StateObjectHolder.StateActivated += HandleStateActivated;
    }

    private void UnregisterEventListeners()
    {
        StateObjectHolder.StateActivated -= HandleStateActivated;
    }

    #endregion

    #region Properties

	public GameState CurrentState
	{
		get
		{
			return _currentState;
		}

	}

    #endregion

    #region Event

    #region Public event related method

    public void SetStateByType(GameState.Type type)
    {
        // Find the state
        GameState state = Array.Find(GetStates(), existingState => existingState.StateType == type);

        // Check that the state exist
        if (state != null)
        {
            ChangeState(state);
        }
    }

    #endregion

    public static event Action<GameState.Type> StateChanged;

    #endregion

    #region Public methods

    public bool AddState(GameState state)
	{
		return _gameStates.AddUnique(state);
	}

	public bool RemoveState(GameState state)
	{
		return _gameStates.Remove(state);
	}

	public void RemoveAllStates()
	{
		_gameStates.Clear();
	}

	/// <summary>
	/// GameState.Deactivate always calls its callback before returning, so CurrentState is already
	/// nextState when the scene check runs. For example, the first switch to Map loads the MapView
	/// scene through SceneConfig, and a later switch back finds Map's objects still registered.
	/// </summary>
	public void ChangeState(GameState nextState)
	{
		// check that the current state is valid
		if (IsValidState(CurrentState))
		{
			// Save a reference to the state we want to change to
			_nextState = nextState;

			// Deactivate the current state and change to the next afterwards
			CurrentState.Deactivate(ActivateNextState);
		}
		else
		{
			// If there is no current state just go straight ahead
			ActivateState(nextState);
		}

		// Check if the new state is already loaded
		if (!StateObjectHolder.IsStateInMemory(CurrentState.StateType))
		{
			// Load the scene needed
			AppManager.LoadLevel(SceneConfig.GetSceneByState(CurrentState.StateType));

			// Scene objects need to take care of activation for this state.
		}
		else
		{
			// Objects already exist, so no holder Awake will raise StateActivated; this runs the
			// same handler directly.
			HandleStateActivated(CurrentState.StateType);
		}

        // Holders whose own screen differs from nextState deactivate their root objects in
        // response.
        if(StateChanged != null)
        {
            StateChanged(nextState.StateType);
        }
	}

	#endregion

	#region Private methods

	private void ActivateNextState()
	{
		ActivateState(_nextState);

		_nextState = null;
	}

	private void ActivateState(GameState state)
	{
		_currentState = state;

        CurrentState.Activate();
	}

	private bool IsValidState(GameState state)
	{
		// Only screens registered in this controller count as valid.
		return state != null && _gameStates.Contains(state);
	}

	/// <summary>
	/// Adopts the reported screen only when no valid screen is current, so a scene loaded directly
	/// at startup sets the current screen.
	/// </summary>
	private void HandleStateActivated(GameState.Type state)
	{
		// Check the state
		if (!IsValidState(CurrentState))
		{
			_currentState = GameState.GetStateByType(state);
		}
	}

    #endregion
}
