/*
 * Scene-side counterpart of a game screen: one subclass sits on each screen's root object and ties
 * it to a GameState.Type. On Awake it subscribes to screen changes and to model object events,
 * lets the subclass initialize, and registers its root object in a static map keyed by screen
 * type. It then raises StateActivated so GameStateControl can adopt the screen, and asks the
 * subclass to add units. GameStateControl and GameState query that static map to decide whether a
 * scene must be loaded and what to destroy. Each instance also owns its managers, its unit views,
 * a model-to-view lookup and a local event aggregator.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Fragment;
using Fragment.Mobile;

public abstract class StateObjectHolder : MonoBehaviour
{
    /// <summary>
    /// Serializable so Unity shows the unit-to-prefab pairs in the inspector; when several entries
    /// share a unit type, only the first is used.
    /// </summary>
    [Serializable]
    public class UnitPrefabContainer
    {
        public Unit.Type unit;

        public GameObject prefab;
    }
    
    // Link from Unit Type to the corresponding prefab that will be instantiated
	[SerializeField]
	public UnitPrefabContainer[] Prefabs;

    // Maps Unit classes to the corresponding game objects
    private Dictionary<Unit, GameObject> _unitObjects = new Dictionary<Unit, GameObject>();

    // Maps IHasGameObjects to the corresponding game objects
    private Dictionary<IHasGameObject, GameObject> _stateRelatedObjects = new Dictionary<IHasGameObject, GameObject>();

    // Objects that can run logic in game
    private List<IManager> _managers = new List<IManager>();

    // Local event aggregator
	private readonly IEventAggregator _eventAggregator = new EventAggregator();

    // Unity Transform to hold game objects created at runtime
    private Transform _stateRelatedObjectParent;

    #region Static things, should be mover else where.
    // Maps game states to all its parent game objects 
    private static Dictionary<GameState.Type, GameObject> _gameStateObjects = new Dictionary<GameState.Type, GameObject>();

    // Event fired when a state is activated
    public static event Action<GameState.Type> StateActivated;
    
    /// <summary>
    /// Add all state related stuff to dictionary, keep track on existing state objects
    /// </summary>
    /// <param name="state"></param>
    /// <param name="stateObjects"></param>
    /// <returns></returns>
    private static bool AddToDictionary(GameState.Type state, GameObject stateObjects)
    {
        // Check if this state already has objects related to it
        if (_gameStateObjects.ContainsKey(state))
        {
            // Refuses to overwrite, so a second holder for the same screen leaves the first
            // registration in place, and AddObjects logs an error.
            return false;
        }

        // Add it to dictionary
        _gameStateObjects.Add(state, stateObjects);

        // Return that everything went ok
        return true;
    }

    /// <summary>
    /// Removes a state from the dictionary, only removes from dictionary, does not kill the objects
    /// </summary>
    /// <param name="state"></param>
    /// <returns></returns>
    private static bool RemoveFromDictionary(GameState.Type state)
    {
        // Remove from dictionary
        return _gameStateObjects.Remove(state);
    }

    // The active game state
    public static GameState.Type ActiveGameState { get; set; }

    /// <summary>
    /// Returns objects related to the specific state
    /// </summary>
    /// <param name="state">Game state related objects</param>
    /// <returns></returns>
    public static GameObject GetObjectsRelatedToState(GameState.Type state) 
	{
		if(_gameStateObjects.ContainsKey(state))
		{
			return _gameStateObjects[state];
		}
		return null;
    }

    /// <summary>
    /// Returns the game object for the active state
    /// </summary>
    /// <returns></returns>
    public static GameObject GetActiveStateObject()
    {
        return GetObjectsRelatedToState(ActiveGameState);
    }

    /// <summary>
    /// Removes objects related to a state
    /// </summary>
    /// <param name="state">Game state</param>
    /// <returns></returns>
    public static bool DestroyObjectsRelatedToState(GameState.Type state) 
	{
		if(_gameStateObjects.ContainsKey(state))
		{
            // Unity destroys the object at the end of the frame, but the entry is removed at once,
            // so IsStateInMemory reports false immediately.
            Destroy(_gameStateObjects[state]);
            return _gameStateObjects.Remove(state);
        }
		return false;
    }

	/// <summary>
	/// Only presence in the map is checked, so a registered root that HandleStateChanged has
	/// disabled still counts as in memory.
	/// </summary>
	public static bool IsStateInMemory(GameState.Type state)
	{
		return _gameStateObjects.ContainsKey(state);
	}

    /// <summary>
    /// Returns the state object for the current active state
    /// </summary>
    /// <returns></returns>
    public static StateObjectHolder GetActiveStateObjectHolder()
    {
        // Find the game object
        var go = GetObjectsRelatedToState(ActiveGameState);

        // Make sure we found it
        if(go != null)
        {
            // Try to find state script
            var stateObject = go.GetComponent<StateObjectHolder>();

            // Return the script or null here
            return stateObject;
        }

        return null;
    }

    #endregion

    #region Public properties/variables

    /// <summary>
    /// Returns this instance of the event aggregator
    /// </summary>
    public IEventAggregator EventAggregator
    {
        get { return _eventAggregator; }
    }

    #endregion

    #region Unity events

    // Get all units related to state
    // Instantiate them
    // Position them

    protected virtual void Awake()
    {
        // Registration happens before Notify so that listeners reacting to StateActivated can
        // already find this object through GetObjectsRelatedToState; AddUnits runs last, after the
        // subclass has initialized.
        RegisterEventListeners();

        InitObjectHolder();

        AddObjects();

        Notify();

        AddUnits();
    }

    protected virtual void OnEnable()
    {
        // Runs on every enable, including when HandleStateChanged reactivates the root, so
        // ActiveGameState follows the holder enabled most recently.
        SetActiveGameState();
    }

    protected virtual void OnDestroy()
    {
        // Removing the registration does nothing if DestroyObjectsRelatedToState already removed
        // it; the managers get CleanUp but stay in the list.
        UnregisterEventListeners();

        DeleteObjects();

        CleanUpManagers();
    }

    #endregion

    private void SetActiveGameState()
    {
        ActiveGameState = CurrentGameState;
    }

    #region Unity event handlers

    protected Transform UnitObjectsParent
    {
        get;
        set;
    }

    /// <summary>
    /// Creates the "Dynamic objects" child on first use and reuses it afterwards; its world
    /// position is set to the origin, whatever this object's own position is.
    /// </summary>
    protected virtual Transform GetUnitObjectsParent()
    {
        if (UnitObjectsParent == null)
        {
            // Create the object
            GameObject go = new GameObject("Dynamic objects");

            // Get the transform
            UnitObjectsParent = go.transform;

            // Set parent
            UnitObjectsParent.parent = transform;

            // Reset position
            UnitObjectsParent.position = Vector3.zero;

            // Reset scale
            UnitObjectsParent.localScale = Vector3.one;
        }

        return UnitObjectsParent;
    }

    /// <summary>
    /// Duplicates are not checked, so a manager added twice gets CleanUp twice from
    /// CleanUpManagers.
    /// </summary>
    protected void AddManager(IManager manager)
    {
        _managers.Add(manager);
    }

    /// <summary>
    /// CleanUp runs only when the manager was actually in the list.
    /// </summary>
    protected bool RemoveManager(IManager manager)
    {
        // Try to remove manager
        if (_managers.Remove(manager))
        {
            // Tell the manager to clean up
            manager.CleanUp();

            // Removal went ok
            return true;
        }

        // Removal did not exist
        return false;
    }

    protected void CleanUpManagers()
    {
        foreach (var m in _managers)
        {
            m.CleanUp();
        }
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Linear scan that returns the first matching entry's prefab, or null when no entry has that
    /// unit type; Prefabs must be set.
    /// </summary>
    protected GameObject GetPrefabByUnitType(Unit.Type unitType)
    {
        for (int i = 0; i < Prefabs.Length; i++)
        {
            if (Prefabs[i].unit == unitType)
            {
                // Return prefab
                return Prefabs[i].prefab;
            }
        }

        return null;
    }

    /// <summary>
    /// Instantiates a fresh copy on every call, and nothing when no prefab is mapped.
    /// </summary>
    protected GameObject GetGameObjectByUnitType(Unit.Type unitType)
    {
        GameObject prefab = GetPrefabByUnitType(unitType);
        if (prefab == null)
        {
            return null;
        }

        return Instantiate(prefab) as GameObject;
    }

    /// <summary>
    /// Units without a mapped prefab are skipped; unit must not be null, because its UnitType is
    /// read first.
    /// </summary>
    protected void AddUnit(Unit unit)
    {
        GameObject go = GetGameObjectByUnitType(unit.UnitType);
        if (go != null)
            AddUnitObject(unit, go);
    }

    /// <summary>
    /// Rejects null arguments and units that already have a view, returning false and leaving go
    /// untouched. On success it parents go under the dynamic objects child, resets its scale, and
    /// lets the subclass place it.
    /// </summary>
    protected bool AddUnitObject(Unit unit, GameObject go)
    {
        if (unit == null || go == null)
        {
            return false;
        }

        // Add unit to dictionary
        if (_unitObjects.ContainsKey(unit))
        {
            return false;
        }

        _unitObjects.Add(unit, go);

        // Set the transform
        go.transform.parent = GetUnitObjectsParent();

        // Reset the scale
        go.transform.localScale = Vector3.one;

        // Set position
        SetPosition(unit, go);

        return true;
    }

    /// <summary>
    /// The new object sits at zero local offset and unit scale under StateRelatedObjectParent;
    /// AddComponent returns the component it creates.
    /// </summary>
    protected T CreateStateSpecificObject<T>() where T:MonoBehaviour
    {
        // Create the game object
        var go = new GameObject();

        // Set the parent, this is important, to enable the system to bind the game objects to the game states
        go.transform.parent = GetStateRelatedObjectParent();

        // Set the position to the same as the parent
        go.transform.localPosition = Vector3.zero;

        // Set the scale to be the same as the parent
        go.transform.localScale = Vector3.one;

        // Add the component to the game object, this will also create the component instance
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Created on first use and reused for every later state-specific object; its position and
    /// scale are reset once, at creation.
    /// </summary>
    private Transform GetStateRelatedObjectParent()
    {
        if (_stateRelatedObjectParent == null)
        {
            var go = new GameObject("StateRelatedObjectParent");

            _stateRelatedObjectParent = go.transform;

            _stateRelatedObjectParent.parent = transform;

            _stateRelatedObjectParent.localPosition = Vector3.zero;

            _stateRelatedObjectParent.localScale = Vector3.one;
        }

        return _stateRelatedObjectParent;
    }

    #endregion

    #region Private methods

    private void Notify()
    {
        // Every holder raises this from Awake with its own screen type; GameStateControl adopts
        // the type only when it has no valid current screen.
        if (StateActivated != null) StateActivated(CurrentGameState);
    }

    private void AddObjects()
    {
        // The whole root object is registered, so DestroyObjectsRelatedToState destroys this
        // holder together with all its children.
        if (!AddToDictionary(CurrentGameState, gameObject))
        {
            Debug.LogError("There is already objects registered to the state " + CurrentGameState);
        }
    }

    private void DeleteObjects()
    {
        // Only forgets this object's own registration; the object itself is already being destroyed.
        if (object.ReferenceEquals(GetObjectsRelatedToState(CurrentGameState), gameObject))
            RemoveFromDictionary(CurrentGameState);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Should be overridden with the type of game state this GO is related to
    /// </summary>
    public abstract GameState.Type CurrentGameState { get; }

    #endregion

    #region Abstract methods

    /// <summary>
    /// Called first in Awake, before registration and notification.
    /// </summary>
    protected abstract void InitObjectHolder();

    /// <summary>
    /// Called last in Awake, after StateActivated has been raised.
    /// </summary>
    protected abstract void AddUnits();

    /// <summary>
    /// Called from AddUnitObject after go has been parented under the dynamic objects child with
    /// unit scale.
    /// </summary>
    protected abstract void SetPosition(Unit unit, GameObject go);

    #endregion

    #region Event stuff
    private void RegisterEventListeners()
    {
        // The static events keep a reference to this instance until OnDestroy unsubscribes it.
        GameStateControl.StateChanged += this.HandleStateChanged;

        HasGameObject.ObjectCreated += HandleObjectCreatedEvent;
        HasGameObject.ObjectDestroyed += HandleObjectDestroyedEvent;
    }

    private void UnregisterEventListeners()
    {
        GameStateControl.StateChanged -= this.HandleStateChanged;

        HasGameObject.ObjectCreated -= HandleObjectCreatedEvent;
        HasGameObject.ObjectDestroyed -= HandleObjectDestroyedEvent;
    }

    private void HandleStateChanged(GameState.Type stateType)
    {
        // Shows the root only when the new screen is this holder's own; hiding it does not destroy
        // anything, so the registration and unit views survive. For example, switching to Mission
        // hides the Map holder, and switching back re-enables it, which sets ActiveGameState to
        // Map through OnEnable.
        gameObject.SetActive(stateType == CurrentGameState);
    }

    // When objects are created this is called and added to the dictionary, then you can ask for the GO by a
    // IHasGameObject instance.
    private void HandleObjectCreatedEvent(IHasGameObject model, GameObject view)
    {
        // Every holder receives every creation event, whatever its screen; a later view for the
        // same model replaces the earlier one.
        _stateRelatedObjects.AddOrSet(model, view);
    }

    private void HandleObjectDestroyedEvent(IHasGameObject model)
    {
        // Removing a model that isn't known does nothing.
        _stateRelatedObjects.Remove(model);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Finds the game object related to a model
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public GameObject GetObjectRelatedToModel(IHasGameObject model)
    {
        // Check that we known this model
        if (_stateRelatedObjects.ContainsKey(model))
        {
            // Return the object
            return _stateRelatedObjects[model];
        }

        // Object not found
        return null;
    }

    /// <summary>
    /// Getter for managers
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetManager<T>() where T : class
    {
        // Returns the first manager whose runtime type is exactly T, so subclasses of T are not
        // matched; null when there is none.
        return _managers.Find(manager => manager.GetType() == typeof(T)) as T;
    }

    /// <summary>
    /// Getter for managers, including subclasses
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetManager<T>(bool includeSubtypes) where T : class
    {
        // With includeSubtypes true, the first manager assignable to T in list order matches;
        // false behaves like the overload without the flag.
        return includeSubtypes ? _managers.Find(manager => manager is T) as T :
                                 _managers.Find(manager => manager.GetType() == typeof(T)) as T;
    }

    #endregion
}
