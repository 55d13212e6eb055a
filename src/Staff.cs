/*
 * Serves as the abstract base for crew members. Each instance is registered in StaffManager when
 * it is built. It holds the current tool, which falls back to a Hand, and passes tool changes on
 * through the static ToolChanged event. The vehicle a member belongs to is not stored but looked
 * up in AppManager.Game each time. Entering a vehicle hides the member and clears any selection on
 * it. Leaving picks the first exit point with no obstacle, first counting player units as
 * obstacles and then ignoring them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fragment.RescueMobile;

public abstract class Staff : Unit
{    
    public enum Status
    {
        StandBy = 0,
        OnMission = 1,
        Injured = 2,
        InTraining = 3,
        Absent = 4,
        NotHired = 5
    }

    private BaseTool _currentTool;

    public abstract void DrawStaffMember(bool doDraw);
    public abstract bool PickUpTool(BaseTool tool);
    public abstract void PlaceTool(ToolType tool);
    protected abstract void InitToolTypes();
     
    /// <summary>
    /// Starting with empty delegates lets these events be raised without null checks.
    /// </summary>
    public event Action EnteredVehicleEvent = delegate {};
    public event Action LeftVehicleEvent = delegate {};
        
    public static event Action<Staff, BaseTool> ToolChanged = delegate {};    
    protected List<ToolType> _toolTypes = new List<ToolType>();

    /// <summary>
    /// InitToolTypes is a virtual call made before the subclass constructor body runs, so an
    /// override must not depend on fields that body sets.
    /// </summary>
    public Staff()
    {
        IsInVehicle = false;
        InitToolTypes();
        RegisterEventListeners();
        StaffManager.Instance.allUnits.Add(this);
    }        

    public event Action<Staff> ViewCreated;

    private void RegisterEventListeners() {
    }

    private void HandleNoMoreCommandsEvent(Unit obj) {
    }

    /// <summary>
    /// The getter never returns null, because it stores a new Hand when the field is empty.
    /// </summary>
    public virtual BaseTool CurrentTool
    {
        get 
        { 
            _currentTool = _currentTool ?? new Hand();
            return _currentTool;
        }
        // The old tool's handler is removed before the swap. ToolChanged receives the value that
        // was passed in, which can be null even though a Hand is stored.
        set
        {
            UnregisterToolEvents();
            _currentTool = value ?? new Hand();
            RegisterToolEvents();
            ToolChanged(this, value);
        }
    }

    private void RegisterToolEvents() {
        // Removing first keeps the handler from being attached twice to the same tool.
        UnregisterToolEvents();
        CurrentTool.StatusChanged += HandleToolStatusChanged;
    }

    private void UnregisterToolEvents() {
        CurrentTool.StatusChanged -= HandleToolStatusChanged;
    }

    private void HandleToolStatusChanged(BaseTool obj) {
        ToolChanged(this, CurrentTool);
    }

    /// <summary>
    /// The vehicle is looked up on each call; without a running game, the result is null.
    /// </summary>
    public virtual Vehicle AssociatedVehicle
    {
        get
        {
            if(AppManager.Game != null)
            {
                return AppManager.Game.GetVehicleByAssociatedStaff(this);
            }
            return null;
        }
    }
    
    protected Hose RelatedHose
    {
        get;
        set;
    }

    public new StaffObject RelatedObject
    {
        get
        {
            return base.RelatedObject as StaffObject;
        }
    }

    public ToolType[] ToolTypes
    {
        get
        {
            return _toolTypes.ToArray();
        }
    }
    
    public bool IsInVehicle
    {
        get;
        private set;
    }

    public virtual int NumberOfStaff { get { return 1; } }
    
    public bool HasExtinguisher()
    {
        return CurrentTool != null && CurrentTool is Extinguisher;
    }
    
    public void EnterVehicle()
    {
        IsInVehicle = true;
        DrawStaffMember(false);
        // Runs after the member is hidden, so listeners already see it drawn off.
        EnteredVehicleEvent();

        // A member inside a vehicle cannot stay selected, so the selection controller is cleared.
        if(SelectedUnit == this)
        { 
            Fragment.RescueMobile.SelectionSystem.SelectionController.ActiveInstance.CurrentSelection = null;
        }
    }

    protected void SendViewCreatedEvent() {
        if(ViewCreated != null) {
            ViewCreated(this);
        }
    }

    /// <summary>
    /// Without a running game, the association is silently skipped.
    /// </summary>
    public virtual void SetAssociatedVehicle(Vehicle vehicle)
    {
        if(AppManager.Game != null)
        {
            AppManager.Game.AssociateStaffWithVehicle(this, vehicle);
        }
    }
    
    public Staff[] GetStaffAssociatedWithMyVehicle()
    {
        if(AppManager.Game != null)
        {
            return AppManager.Game.GetStaffAssociatedWithVehicle(AssociatedVehicle);
        }
        
        return null;
    }
    
    public virtual bool ExitVehicle(Transform[] exitMovePoints)
    {
        // Needs a view with a FollowMovementTarget; without one, nothing moves and false is
        // returned.
        if(RelatedObject == null || RelatedObject.GetComponent<FollowMovementTarget>() == null)
        {
            return false;
        }
        
        int layers = (int)RelatedObject.GetComponent<FollowMovementTarget>().Target.GetComponent<BlockedByObstacles>().obstacleLayers;
        
        // The first pass adds the PlayerUnit layer to the mask, so points where other units stand
        // are avoided. If every point is blocked only by units, the second pass takes the first
        // one that is free of obstacles.
        return ExitToFreePoint(exitMovePoints, layers | (int)Fragment.Utility.LayerTools.CreateMask(Fragment.Utility.Layer.PlayerUnit))
            || ExitToFreePoint(exitMovePoints, layers);
    }
    
    private bool ExitToFreePoint(Transform[] points, int layers)
    {
        foreach(Transform pos in points)
        {
            Vector3 position = pos.position;
            // A point counts as free when a sphere of radius 1 around it touches nothing in the
            // given layers.
            if(!Physics.CheckSphere(position, 1f, layers))
            {
                ExitToPoint(position);
                return true;
            }
        }
        return false;
    }
    
    private void ExitToPoint(Vector3 position)
    {
        // On a Firefighter, this also moves the movement target; the leftover path is then dropped
        // so the unit doesn't walk off.
        Position = position;
        var followMovementTarget = RelatedObject.GetComponent<FollowMovementTarget>();
        if(followMovementTarget != null && followMovementTarget.Target != null)
        {
            followMovementTarget.Target.DiscardPath();
        }
        IsInVehicle = false;
        LeftVehicleEvent();
        DrawStaffMember(true);
    }

    public virtual void ExitVehicle()
    {
        // Requires an associated vehicle, which does the actual unloading.
        AssociatedVehicle.ExitStaffMember(this);
    }

    private void SetToolParent(Transform parent)
    {
        if(CurrentTool != null && CurrentTool.ToolObject != null)
        {
            CurrentTool.ToolObject.transform.parent = parent;
        }
    }

    public void StopCurrentAction()
    {
        // Requires a view. It aborts the AI task only if a UnitAI is present.
        var unitAi = RelatedObject.GetComponent<Fragment.RescueMobile.AI.UnitAI>();
        if(unitAi != null)
        {
            unitAi.AbortCurrentTask();   
        }
    }     
}
