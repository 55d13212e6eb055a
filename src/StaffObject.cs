/*
 * The view for a staff unit. It caches the child transform named `ToolNode` at `Awake`, so tools
 * can be attached there. When the base drawing is toggled, it marks any child `HeatReceiver` as
 * safe whenever the staff member is not drawn.
 */
using Fragment.RescueMobile;
using UnityEngine;
using Fragment.RescueMobile.FireSimulation;

public class StaffObject : UnitObject
{
    private const string ToolNodeName = "ToolNode";
    private Transform _toolNode;

    protected override void Awake()
    {
        base.Awake();
        SetToolNode();
    }

    public void InitAssociatedVehicle()
    {

    }


    private void SetToolNode()
    {
        // Runs once in `Awake`; `GetToolNode` returns this cached result and may return null if no
        // such child exists.
        Transform node = transform.FindByName(ToolNodeName, true, false);
        _toolNode = node;
    }

    public Transform GetToolNode()
    {
        return _toolNode;
    }

    public override void DrawObject(bool doDraw)
    {
        base.DrawObject(doDraw);

        var heatReceiver = GetComponentInChildren<HeatReceiver>();
        if (heatReceiver != null)
        {
            // Hidden staff are kept safe, and visible staff can take heat again.
            heatReceiver.IsSafe = !doDraw;
        }
    }
}
