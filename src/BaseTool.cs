/*
 * Base class for tools a staff member can carry: it tracks the tool's scene object, its current
 * user, and an optional container it belongs to. CreateToolObject instantiates the prefab at
 * GetPathToPrefab through the game instance, and only when one exists. Position follows that
 * object and falls back to a stored value. PickUp and DropTool move the user. Range, movement and
 * container behaviour are virtual defaults for subclasses, and StatusChanged notifies observers
 * whenever OnStatusChanged runs.
 */
using UnityEngine;
using System;
using Fragment.RescueMobile;

/// <summary>
/// This class is the base class for all tools in the game.
/// It should be subclassed with the proper Unity3D assets and
/// the more specific properties for the different instruments
/// </summary>
public abstract class BaseTool : HasGameObject, IObservable<BaseTool>
{
    protected Staff user;
    private Vector3 _toolPosition;

	#region Public properties/variables
    /// <summary>
    /// Event for subscribing to for observation of this instance
    /// </summary>
	public event Action<BaseTool> StatusChanged = delegate {};

    public GameObject ToolObject { get; set; }

	public Staff User
	{
		get { return user; }
	}

	/// <summary>
	/// The setter only stores the fallback: while ToolObject exists, the getter returns the
	/// object's world position, so setting Position does not move the object.
	/// </summary>
	public virtual Vector3 Position
    {
        get
        {
            if (ToolObject != null)
                return ToolObject.transform.position;

            return _toolPosition;
        }
        set { _toolPosition = value; }
    }

    /// <summary>
    /// Returns a string representation of the path to the prefab of the tool
    /// as stored in the project's Asset folder
    /// If it's empty, overridden in extending class with what we need
    /// </summary>
    /// <returns>The path to prefab</returns>
    public virtual string GetPathToPrefab()
    {
        return string.Empty;
    }

	public ToolType Type { get; protected set; }
    
    public virtual void CreateToolObject(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var prefabPath = GetPathToPrefab();

        // An empty path, which is the default here, means the tool has no scene object, so nothing
        // is created.
        if (string.IsNullOrEmpty(prefabPath))
            return;

        if (AppManager.Game != null)
        {
            ToolObject = AppManager.Game.InstantiatePrefab(prefabPath, position, rotation, parent);
        }
    }

    /// <summary>
    /// ToolObject is not cleared; after destruction, Unity's null comparison treats it as null.
    /// </summary>
    public virtual void DeleteToolObject()
    {
        if (ToolObject != null)
        {
            Debug.Log("Delete tool: " + ToolObject);

            GameObject.Destroy(ToolObject);
        }
    }

    /// <summary>
    /// When someone already holds the tool, DropTool is called first, with the new user as its
    /// argument; the user is then set no matter what that override did.
    /// </summary>
    public void PickUp(Staff user)
    {
        if (this.user != null)
        {
            DropTool(user);
        }

        this.user = user;
    }

    /// <summary>
    /// Moves the object to the scene root, so its local values become world values; its height is
    /// set to 0 and its rotation reset. The user is cleared only when an object exists, so a tool
    /// without one keeps its user.
    /// </summary>
    public virtual void DropTool(Staff user)
    {
        if (ToolObject != null)
        {
            ToolObject.transform.parent = null;
            ToolObject.transform.localPosition = new Vector3(ToolObject.transform.localPosition.x, 0, ToolObject.transform.localPosition.z);
            ToolObject.transform.localRotation = Quaternion.identity;

            this.user = null;
        }
    }
    

    #endregion

	#region Public methods

    public virtual bool HasRange
    {
        get { return false; }
    }

    public virtual float Range
    {
        get { return 0; }
    }

    public IToolContainer RelatedContainer { get; set; }

    /// <summary>
    /// Both container calls do nothing when no container is set.
    /// </summary>
    public void ReturnToContainer()
    {
        if(RelatedContainer != null)
        {
            RelatedContainer.AddTool(this);
        }
    }

    public void RemoveFromContainer()
    {
        if (RelatedContainer != null)
        {
            RelatedContainer.RemoveTool(this);
        }
    }

    public virtual bool RestrictsMovement
    {
        get { return false; }
    }

    public virtual MovementAnchor MovementAnchor
    {
        // Returns a new default anchor on every read.
        get { return new MovementAnchor();  }
    }

    #endregion

    #region Event triggers
    /// <summary>
    /// Subclasses call this after a change; Extinguisher calls it on every ExtinguishantAmount
    /// write.
    /// </summary>
    protected virtual void OnStatusChanged()
    {
        if (StatusChanged != null) StatusChanged(this);
    }

	#endregion
}
