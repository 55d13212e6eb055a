/*
 * A ladder vehicle view that, whenever its unit changes, hands that vehicle to its disembark area
 * as the new owner.
 */
using UnityEngine;

public class LadderVehicleObject : VehicleObject
{
    public override Unit CurrentUnit
    {
        get
        {
            return base.CurrentUnit;
        }
        set
        {
            base.CurrentUnit = value;

            _disembarkArea.Owner = CurrentUnit as Vehicle;
        }
    }
}
