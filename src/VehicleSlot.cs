/*
 * Typed slot that stores Vehicles and reads back null when the stored unit is not one.
 */
using UnityEngine;


public class VehicleSlot : UnitSlot
{
	public VehicleSlot()
	{
		SetUnit(null);
	}
	
	public VehicleSlot(Vehicle vehicle)
	{
		SetUnit(vehicle);
	}
	
	public void SetUnit(Vehicle vehicle)
	{
		base.SetUnit(vehicle);
	}
	
	public Vehicle GetUnit()
	{
		return base.GetUnit() as Vehicle;
	}
}
