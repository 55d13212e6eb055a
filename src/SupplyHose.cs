/*
 * Sets yellow color, supply type and 0.5 diameter, then announces creation.
 */
using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

public class SupplyHose : Hose
{
    public SupplyHose()
    {
        _color = Color.yellow;
        _type = Type.SupplyHose;
        _diameter = 0.5f;
        SendHoseCreatedEvent();
    }
}
