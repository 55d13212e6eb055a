/*
 * Abstract base for a top-level game screen that owns a list of GUI sub-states and switches
 * between them. Each instance registers itself in a static registry when constructed, so
 * GetStateByType can later find it by the type its subclass sets. The constructor then calls
 * InitState, which must call SetType, and InitSubstates, which fills the GUI state list. Assigning
 * CurrentState deactivates the current GUI state and hands it a callback that activates the
 * pending one. Deactivate closes the current GUI state, destroys this screen's scene objects
 * unless KeepInMemory, and then runs the given callback.
 */
using System;
using System.Collections.Generic;
using Fragment.Mobile;
using UnityEngine;

public abstract class GameState : IStateful<GUIState>
{
	#region Private Properties

	private GUIState _currentState;
    private List<GUIState> _guiStates;
    private Type _type;
	private GUIState _nextState;
	private bool _keepInMemory;
    
    /// <summary>
    /// Shared by every instance and never emptied here; GetStateByType returns the first registered
    /// instance whose type matches.
    /// </summary>
    private static List<GameState> _allGameStates = new List<GameState>();

    #endregion

	#region Abstract methods

	protected abstract void InitState();

	protected abstract void InitSubstates();

	#endregion

	#region Public static methods

	public static void AddState(GameState state)
	{
		_allGameStates.AddUnique(state);
	}

	public static GameState GetStateByType(Type stateType)
	{
		foreach (var state in _allGameStates)
		{
			if (state.StateType == stateType)
			{
				return state;
			}
		}

		return null;
	}

	#endregion

	#region Constructor

	/// <summary>
	/// Registration comes first, so the instance is already in the registry with no type until
	/// InitState calls SetType.
	/// </summary>
	protected GameState()
	{
        AddStateToList();
        
		InitState();

		InitSubstates();
	}

    #endregion

	#region Private methods

    private void AddStateToList()
    {
        AddState(this);
    }

    #endregion

	#region Protected methods

	protected void SetType(Type type)
	{
		_type = type;
	}

	#endregion

	#region Public methods

	public GUIState[] GetStates()
	{
		InitStateList();

		return _guiStates.ToArray();
	}

	#endregion

	#region Protected methods

	/// <summary>
	/// Every list accessor calls InitStateList first, so the list exists even when InitSubstates
	/// runs inside the base constructor.
	/// </summary>
	protected void AddState(GUIState state)
	{
		InitStateList();

		_guiStates.AddUnique(state);
	}

	protected bool RemoveState(GUIState state)
	{
		InitStateList();

		return _guiStates.Remove(state);
	}

	protected void ClearStates()
	{
		InitStateList();

		_guiStates.Clear();
	}

	protected void CreateNewState(GUIState.Type stateType)
	{
		GUIState state = GUIState.CreateGUIState(stateType);

		AddState(state);
	}

	#endregion

	#region Private methods

	private void InitStateList()
	{
		if (_guiStates == null)
		{
            _guiStates = new List<GUIState>();
		}
	}

	#endregion

	#region Properties

	public GUIState CurrentState
	{
		get
		{
			return _currentState;
		}
		set
		{
			ChangeState(value);
		}
	}

	public Type StateType
	{
		get
		{
			return _type;
		}
	}

    public virtual bool KeepInMemory
    {
        get { return _keepInMemory; }
        set { _keepInMemory = value; }
    }
	#endregion

    #region Public methods
    public virtual void Activate()
	{
		Debug.Log("Activating the state " + _type);
	}

    /// <summary>
    /// The GUI state gets no callback because the whole screen is leaving; activateNextState always
    /// runs last and must not be null.
    /// </summary>
    public void Deactivate(GameStateControl.ActivateNextStateDelegate activateNextState)
	{
		Debug.Log("Deactivating the state " + _type);

		if (IsValidState(CurrentState))
		{
			CurrentState.Deactivate(null);
		}

		if (!KeepInMemory)
		{
			StateObjectHolder.DestroyObjectsRelatedToState(StateType);
		}

		activateNextState();
	}

	/// <summary>
	/// An unknown type is ignored and the current GUI state stays as it is.
	/// </summary>
	public void SetStateByType(GUIState.Type type)
	{
		// Find the state
		GUIState state = Array.Find(GetStates(), existingState => existingState.StateType == type);

		// Check that the state exist
		if (state != null)
		{
			// Set it 
			CurrentState = state;
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// _nextState holds the target until the current GUI state calls ActivateNextState back; with
	/// no valid current state, the target activates at once.
	/// </summary>
	private void ChangeState(GUIState nextState)
	{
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
	}

	private void ActivateNextState()
	{
		ActivateState(_nextState);

		_nextState = null;
	}

	/// <summary>
	/// state must not be null, because Activate is called on it.
	/// </summary>
	protected virtual void ActivateState(GUIState state)
	{
		_currentState = state;

		state.Activate();
	}

	/// <summary>
	/// Valid only when the state is non-null, not of type None, and one of this screen's own GUI
	/// states, so the None entries created by subclasses are never deactivated.
	/// </summary>
	private bool IsValidState(GUIState state)
	{
		return state != null && 
			state.StateType != GUIState.Type.None &&
			Array.Exists(GetStates(), availableState => state == availableState);
	}

    #endregion

    public enum Type
    {
        None,
        LevelSelection,
        MainMenu,
        Loading,
        Map,
        Mission,
        Station
    }
}
