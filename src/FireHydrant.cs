/*
 * A fixed water source (or the outlet of a tanker vehicle): hoses are taken from its outputs, and
 * it never runs dry. OutputConnected marks it busy while a supply hose is attached.
 */
using UnityEngine;

public class FireHydrant : ExtinguishantConnectionPoint
{
    public FireHydrant(int outputs, int maxPower)
        : base(0, outputs, maxPower, float.PositiveInfinity, true, false)
    {
        ConnectionType = Hose.ConnectionType.Output;
    }

    public bool OutputConnected { get; set; }

    public void SetToolObject(GameObject toolObject)
    {
        ToolObject = toolObject;
    }

    protected override void SetupHoseType()
    {
        _outputHoseType = Hose.Type.SupplyHose;
    }

    public override bool CanOutputBeConnected()
    {
        return !OutputConnected && base.CanOutputBeConnected();
    }

    public override bool HasExtinguishant
    {
        get { return true; }
    }

    public override float ExtinguishantAmount
    {
        get { return float.PositiveInfinity; }
        set { }
    }

    /// <summary>
    /// The supply does not run out.
    /// </summary>
    public override bool ConsumeExtinguishant()
    {
        return true;
    }
}
