/*
 * Models an emergency vehicle's crew seats, tools, pump and link to its scene object, and moves
 * staff in and out of it. Derived vehicle types fill in `_staffSlots` and `_tools` through the two
 * abstract init methods, which the base constructor calls. Boarding and exiting go through the
 * staff slots: each change updates the slot, tells the `Staff` unit, then raises
 * `StaffEnteredVehicle` or `StaffExittedVehicle`. Exiting stops the vehicle's movement and uses
 * the exit points of the related `VehicleObject`. IDs come from a static counter that
 * `GameManager.ResetEvent` sets back to zero.
 */
using System;
using System.Linq;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Audio;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;

public abstract class Vehicle : Unit
{

    #region Enums

    public enum State
    { OnMission, AtStation, AtRepair, NotPurchased }
    #endregion

    protected const string PathToVehicleObjectPrefab = "Prefabs/UnitObject";
    #region EventHandling
    public event Action<Staff> StaffEnteredVehicle;
    public event Action<Staff> StaffExittedVehicle;
    /// <summary>
    /// Raised by `SendVehicleViewCreatedEvent`, which derived types call once their view exists.
    /// </summary>
    public static event Action<Vehicle> VehicleViewCreated;
    #endregion
    #region Instance Variables
    private readonly ToolContainer _toolContainer = new ToolContainer();
    private static int _idCounter = 0;
    protected int _condition;
    protected StaffSlot[] _staffSlots;
    /// <summary>
    /// Filled by `InitEquipmentInVehicle` in derived types; `ToolTypes` reads it and assumes it is
    /// non-null.
    /// </summary>
    protected BaseTool[] _tools;

    protected int _equipmentSlotAmount;
    protected Pump _pump;
    protected int _id;
    protected int _price;
    public AudioBase doorSlam;
    protected GameObject _vehicleGameObject;


    #endregion

    /// <summary>
    /// The abstract init methods run here, before any derived constructor body. Derived fields with
    /// initializers are already set, but fields assigned in a derived constructor are not yet set
    /// when the overrides run. The pump's water output is looked up by the runtime type, so every
    /// instance of one vehicle class shares the same configured output.
    /// </summary>
    protected Vehicle()
    {
        InitStaffSlots();
        InitEquipmentInVehicle();
        int outputWater = PlayerData.Instance.PumpOutputs.GetValue(GetType());
        _pump = new Pump(1, outputWater, Config.GetExtinguishingPower(ToolType.WaterPump), Config.GetExtinguishantAmount(ToolType.WaterPump), true, false);
        Id = GetNewId();
    }
    /// <summary>
    /// Subscribes once per app domain. `GameManager.OnDestroy` raises the reset, so vehicles
    /// created after that start again from ID 0.
    /// </summary>
    static Vehicle()
    {
        GameManager.ResetEvent += HandleReset;
    }
    private static int GetNewId()
    {
        return _idCounter++;
    }
    private static void HandleReset()
    {
        _idCounter = 0;
    }
    /// <summary>
    /// Builds a new array on every call, with each tool's `Type` collected through `AddUnique`.
    /// </summary>
    public ToolType[] ToolTypes
    {
        get
        {
            var types = new List<ToolType>();
            foreach (var tool in _tools)
            {
               types.AddUnique(tool.Type);
            }
            return types.ToArray();
        }
    }
    public VehicleObject RelatedObject
    {
        get
        {
            return base.RelatedObject as VehicleObject;
        }
    }
    public Vector3 AnimationPoint
    {
        get
        {
            return RelatedObject.AnimationPoint;
        }
    }
    public Pump AssociatedPump
    {
        get
        {
            return _pump;
        }
    }
    #region Getter / Setter - Stuff
    public int Id
    {
        get
        {
            return _id;
        }
        private set
        {
            _id = value;
        }
    }
    public int EquipmentSlotAmount
    {
        get
        {
            return _equipmentSlotAmount;
        }
        set
        {
            _equipmentSlotAmount = value;
        }
    }
    public int Price {
        get { return -99999; }
        protected set { _price = value; }
    }
    #endregion



    /// <summary>
    /// Loads and instantiates the prefab, then hands it to the `GameObject` overload. That overload
    /// does nothing here, so derived types override it to attach the view.
    /// </summary>
    protected override void InitUnitObject(string pathToPrefab = PathToVehicleObjectPrefab)
    {
        _vehicleGameObject = Object.Instantiate(Resources.Load(pathToPrefab)) as GameObject;
        InitUnitObject(_vehicleGameObject);
    }
    protected override void InitUnitObject(GameObject viewObject)
    {
    }

    /// <summary>
    /// After the base arrival handling, the vehicle's view reserves the grid nodes it now covers.
    /// </summary>
    protected override void TargetReached()
    {
        base.TargetReached();


        #region DisembarkArea stuff

        RelatedObject.ReserveNodesUnderVehicle();
        #endregion

    }

    #region Other Methods

    private StaffSlot GetFreeSlot()
    {
        return Array.Find(_staffSlots, slot => slot.IsFree());
    }

    public void SetPosition(Vector3 position)
    {
        _unitGameObjectScript.transform.position = position;
    }
    
    /// <summary>
    /// Counts occupied slots by checking `GetUnit()` for null, not with `IsFree()`.
    /// </summary>
    public int GetNumberOfStaffInVehicle()
    {
        int staff = 0;
        foreach (var slot in _staffSlots)
        {
            if (slot.GetUnit() != null)
                staff++;
        }
        return staff;
    }

    public int GetNumberOfStaffSlots()
    {
        return _staffSlots.Length;
    }

    public bool IsStaffMemberInVehicle(Staff staffMember)
    {

        return System.Array.Exists(_staffSlots, slot => slot.IsFree() == false && slot.GetUnit() == staffMember);
    }

    /// <summary>
    /// Refuses when every slot is taken or the member is already aboard. Otherwise the first free
    /// slot gets the member before `Staff.EnterVehicle` runs and the event fires.
    /// </summary>
    public bool EnterStaff(Staff staffMember)
    {
        // check if the vehicle is full
        if (GetNumberOfStaffInVehicle() >= GetNumberOfStaffSlots())
        {
            return false;
        }

        // check if the entering member isn't already in the vehicle
        if (IsStaffMemberInVehicle(staffMember))
        {
            return false;
        }

        StaffSlot tempSlot = GetFreeSlot();
        if (tempSlot != null)
        {
            tempSlot.SetUnit(staffMember);
            staffMember.EnterVehicle();

            if (StaffEnteredVehicle != null)
            {
                StaffEnteredVehicle(staffMember);
            }
            return true;

        }
        return false;

    }

    public DisembarkArea.DisembarkAreaPoint GetFreeDisembarkpoint()
    {
        return
            RelatedObject.GetFreeDisembarkPoint();
    }

    public bool ExitStaff()
    {
        
        // Exit points are read before stopping, so every member uses the same set.
        Transform[] exitPoints = RelatedObject.GetExitPoints().points;
        
        // stop moving at the latest possible time
        StopMoving();

        // True whenever the selected unit has no `StaffAI`. In that case selection passes to
        // each member that gets out, so the last successful exiter ends up selected.
        bool vehicleSelected = Unit.SelectedUnit.RelatedObject.GetComponent<Fragment.RescueMobile.AI.StaffAI>() == null;

        bool success = true;
        foreach (var slot in _staffSlots)
        {
            if (slot.IsFree())
            {
                continue;
            }
            Staff staff = slot.GetUnit();

            // A member whose exit fails keeps their slot and makes the result false, but the loop
            // goes on with the others.
            if (!staff.ExitVehicle(exitPoints))
            {
                success = false;
            }
            else
            {
                slot.SetFree();
                if (StaffExittedVehicle != null)
                {
                    StaffExittedVehicle(staff);
                }
                if (vehicleSelected)
                {
                    Fragment.RescueMobile.SelectionSystem.SelectionController.ActiveInstance.CurrentSelection = staff.RelatedObject.GetComponent<Fragment.RescueMobile.SelectionSystem.Selectable>();
                }
            }            
        }
        // The door sound plays once per call, whether or not anyone got out.
        if (doorSlam != null)
        {
            doorSlam.PlayBaseSound();
        }
        return success;
    }

    /// <summary>
    /// Halts immediately and drops the current path, so the vehicle does not resume driving after
    /// staff leave.
    /// </summary>
    public void StopMoving()
    {
        FollowMovementTarget followMovementTarget = RelatedObject.GetComponent<FollowMovementTarget>();
        if (followMovementTarget != null)
        {
            followMovementTarget.EmergencyStop();
            followMovementTarget.Target.DiscardPath();
        }
    }

    /// <summary>
    /// Returns false if the member is not in any slot or cannot exit; in both cases the slot stays
    /// as it was. On success the slot is freed, and the door sound and event follow.
    /// </summary>
    public bool ExitStaffMember(Staff staff)
    {
        VehicleExitPoints exitPoints = RelatedObject.GetExitPoints();

        // stop moving at the latest possible time
        StopMoving();

        foreach (var slot in _staffSlots)
        {
            if (slot.GetUnit() != staff)
            {
                continue;
            }
            Staff unit = slot.GetUnit();
            if (!unit.ExitVehicle(exitPoints.points))
            {
                return false;
            }
            slot.SetFree();
            if (doorSlam != null)
            {
                doorSlam.PlayBaseSound();
            }
            if (StaffExittedVehicle != null)
            {
                StaffExittedVehicle(unit);
            }
            return true;
        }

        return false;
    }


    public Staff[] GetAllStaffMembersInVehicle()
    {
        List<Staff> members = new List<Staff>();

        foreach (StaffSlot slot in _staffSlots)
        {
            if (slot.IsFree() == false)
            {
                members.Add(slot.GetUnit());
            }
        }

        return members.ToArray();
    }

    public virtual bool CanMove()
    {
        return true;
    }

    protected void SendVehicleViewCreatedEvent()
    {
        if (VehicleViewCreated != null)
        {
            VehicleViewCreated(this);
        }
    }

    #endregion

    #region Abstract And Virtual Methods
    protected abstract void InitStaffSlots();
    protected abstract void InitEquipmentInVehicle();
    #endregion


    /// <summary>
    /// Selection and deselection only forward to the view; deselecting checks for null because the
    /// view may already be gone.
    /// </summary>
    public override void SelectUnit()
    {
        RelatedObject.UnitSelected();
    }
    public override void DeselectUnit()
    {
        if (RelatedObject != null)
        {
            RelatedObject.UnitDeselected();
        }
    }

    public IToolContainer ToolContainer
    {
        get { return _toolContainer; }
    }
}
