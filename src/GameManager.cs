/*
 * Holds scene-wide game state: the extinguishing system graph and two lookup tables that map each
 * staff member and each tool to a vehicle. `Awake` creates the graph and tables before anything
 * else can register associations. Each association method replaces any earlier vehicle for the
 * same key and then raises a static event. Reverse lookups scan every entry. Destroying the
 * manager raises `ResetEvent`, which resets static counters such as the vehicle ID counter.
 */
using System;
using System.Collections.Generic;
using Fragment;
using UnityEngine;
using System.Linq;
using Fragment.RescueMobile;


public class GameManager : MonoBehaviour
{
    #region Enums
    public enum GameMode { None, Inspect, Action, All }
    #endregion

    public const bool UseInvisibleBackPack = true;

    #region Events
    public static event Action<Vehicle, Staff> StaffAssociatedWithVehicle;
    public static event Action<Vehicle, BaseTool> BaseToolAssociatedWithVehicle;
    public static event Action ResetEvent;
    #endregion

    private ExtinguishingSystemGraph _graph;
    /// <summary>
    /// Keyed by staff, so each staff member maps to at most one vehicle at a time.
    /// </summary>
    private Dictionary<Staff, Vehicle> _staffVehicleAssociations;
    private Dictionary<BaseTool, Vehicle> _vehicleBaseToolAssociations;

    private void Awake()
    {
        CreateExtinguishSystem();
        Initialize();
    }

    /// <summary>
    /// Fires the static reset so the next scene starts with fresh counters.
    /// </summary>
    private void OnDestroy()
    {
        if (ResetEvent != null)
        {
            ResetEvent();
        }
    }

    private void CreateExtinguishSystem()
    {
        _graph = new ExtinguishingSystemGraph();
    }

    private void Initialize()
    {
        _staffVehicleAssociations = new Dictionary<Staff, Vehicle>();
        _vehicleBaseToolAssociations = new Dictionary<BaseTool, Vehicle>();
    }

    private void RegisterEventListeners()
    {
    }

    private void UnregisterEventListeners()
    {
    }

    public ExtinguishingSystemGraph ExtinguishingSystem
    {
        get
        {
            return _graph;
        }
    }

    /// <summary>
    /// The parent is set first, so the position and rotation given are local to that parent.
    /// </summary>
    public GameObject InstantiatePrefab(string pathToPrefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        var prefab = Instantiate(Resources.Load(pathToPrefab)) as GameObject;
        prefab.transform.parent = parent;
        prefab.transform.localPosition = position;
        prefab.transform.localRotation = rotation;
        return prefab;
    }

    /// <summary>
    /// Only records the link and notifies listeners; it does not seat the staff member in the
    /// vehicle.
    /// </summary>
    public void AssociateStaffWithVehicle(Staff staff, Vehicle vehicle)
    {
        _staffVehicleAssociations.AddOrSet(staff, vehicle);


        if (StaffAssociatedWithVehicle != null)
        {
            StaffAssociatedWithVehicle(vehicle, staff);
        }

    }

    public void AssociateToolWithVehicle(Vehicle vehicle, BaseTool tool)
    {
        _vehicleBaseToolAssociations.AddOrSet(tool, vehicle);

        if (BaseToolAssociatedWithVehicle != null)
        {
            BaseToolAssociatedWithVehicle(vehicle, tool);
        }
    }

    /// <summary>
    /// Scans every association in O(n). An empty array means no staff is linked to that vehicle.
    /// </summary>
    public Staff[] GetStaffAssociatedWithVehicle(Vehicle vehicle)
    {
        List<Staff> staffMembers = new List<Staff>();

        foreach (var association in _staffVehicleAssociations)
        {
            if (association.Value == vehicle)
            {
                staffMembers.AddUnique(association.Key);
            }
        }

        return staffMembers.ToArray();
    }

    /// <summary>
    /// Returns null for tools that were never associated.
    /// </summary>
    public Vehicle GetVehicleWhereToolIs(BaseTool tool)
    {
        if (_vehicleBaseToolAssociations.ContainsKey(tool))
        {
            return _vehicleBaseToolAssociations[tool];
        }
        return null;
    }

    /// <summary>
    /// Like the staff lookup, a full scan; the result has no set order.
    /// </summary>
    public BaseTool[] GetToolsInVehicle(Vehicle vehicle)
    {
        List<BaseTool> tools = new List<BaseTool>();

        foreach (var association in _vehicleBaseToolAssociations)
        {
            if (association.Value == vehicle)
            {
                tools.AddUnique(association.Key);
            }
        }

        return tools.ToArray();
    }

    public Vehicle GetVehicleByAssociatedStaff(Staff staff)
    {
        if (_staffVehicleAssociations.ContainsKey(staff))
        {
            return _staffVehicleAssociations[staff];
        }
        return null;
    }


}
