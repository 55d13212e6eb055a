/*
 * Vehicle view that, on Awake, finds its exit points, disembark area and animation point among its
 * children. Requests for free unloading points are then passed to the disembark area. Assigning
 * CurrentUnit runs the base assignment first, so UnitSpawned subscribers run before the disembark
 * area's owner is updated.
 */
using UnityEngine;
using Fragment;

public class VehicleObject : UnitObject
{
	protected VehicleExitPoints _exitPoints;
	protected DisembarkArea _disembarkArea;
	protected Transform _animationPoint;
	
	protected override void Awake()
	{
		base.Awake();
		Init();
	}
	
	protected virtual void Init()
	{
		_exitPoints = transform.GetComponentInChildren<VehicleExitPoints>(true);
		_disembarkArea = transform.GetComponentInChildren<DisembarkArea>(true);
		
		_animationPoint = transform.FindByName("AnimationPoint", true, true);
	}
	
	protected void RegisterEventListeners()
	{
	}
	
	protected void UnregisterEventHandlers()
	{
	}
	
	public override Unit CurrentUnit 
	{
		get 
		{
			return base.CurrentUnit;
		}
		set 
		{
			base.CurrentUnit = value;
			// Owner becomes null when the assigned unit is not a Vehicle.
			_disembarkArea.Owner = CurrentUnit as Vehicle;
		}
	}
	
	public Vector3 AnimationPoint
	{
		get
		{
			return _animationPoint.position;
		}
	}
	
	public DisembarkArea.DisembarkAreaPoint[] GetDisembarkPoints(int numberOfPoints)
	{
		return _disembarkArea.GetFreePoints(numberOfPoints);
	}
	
	public DisembarkArea.DisembarkAreaPoint GetFreeDisembarkPoint()
	{
		var point = _disembarkArea.GetFreePoints(1);
		// Asks for exactly one free point and returns the first element of the array it gets back.
		return point[0];
	}
	
	public VehicleExitPoints GetExitPoints() 
	{
		return _exitPoints;
	}
	
	public void ReserveNodesUnderVehicle()
	{
	}
	
	public void ReleaseNodesUnderVehicle()
	{
	}
}
