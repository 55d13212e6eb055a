/*
 * The nozzle at the end of an attack hose: an extinguisher with no tank of its own. It sprays with
 * the power of the water source its hose comes from and draws the agent from that source.
 */
using Fragment.RescueMobile;
using UnityEngine;

public class Nozzle : ExtinguishantConnectionPoint
{
    public Nozzle()
        : base(1, 0, PlayerData.Instance.ExtinguisherSettings.GetValue(typeof(Nozzle)).power, 0f, true, false)
    {
        Type = ToolType.Nozzle;
        ConnectionType = Hose.ConnectionType.Input;
    }

    /// <summary>
    /// The point at the other end of the nozzle's hose, or null while no hose is connected.
    /// </summary>
    public ExtinguishantConnectionPoint WaterSource
    {
        get
        {
            foreach (Hose hose in InputHoses)
            {
                if (hose.IsFirstVertexConnected() && hose.ConnectionInput() != null)
                {
                    return hose.ConnectionInput();
                }
            }
            return null;
        }
    }

    public override void CreateToolObject(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        ToolObject = CreateEmptyGameObject();
        SetTransform(ref position, ref rotation, parent);
    }

    public override bool ConsumeExtinguishant()
    {
        ExtinguishantConnectionPoint source = WaterSource;
        return source != null && source.ConsumeExtinguishant();
    }

    public override bool HasExtinguishant
    {
        get
        {
            ExtinguishantConnectionPoint source = WaterSource;
            return source != null && source.HasExtinguishant;
        }
    }

    public override float ExtinguishantAmount
    {
        get
        {
            ExtinguishantConnectionPoint source = WaterSource;
            return source != null ? source.ExtinguishantAmount : 0f;
        }
        set { base.ExtinguishantAmount = value; }
    }

    public override float ExtinguishingPower
    {
        get
        {
            ExtinguishantConnectionPoint source = WaterSource;
            return source != null ? source.ExtinguishingPower : base.ExtinguishingPower;
        }
        protected set { base.ExtinguishingPower = value; }
    }

    public override bool HasRange
    {
        get { return true; }
    }

    public override float Range
    {
        get { return PlayerData.Instance.ExtinguisherSettings.GetValue(typeof(Nozzle)).range; }
    }
}
