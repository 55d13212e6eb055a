/*
 * A node of the extinguishing system: a tool that hoses can be connected to (a water source, a
 * pump or a nozzle). It holds how many input and output hoses it takes, keeps the hoses connected
 * to it, and raises Connected and Disconnected when its connections change.
 */
using System;
using System.Collections.Generic;
using Fragment.Graph;

public abstract class ExtinguishantConnectionPoint : Extinguisher, IVertex
{
    private static int _nextId;

    private readonly int _inputs;
    private readonly int _outputs;
    private readonly bool _hasTank;
    private readonly List<Hose> _inputHoses = new List<Hose>();
    private readonly List<Hose> _outputHoses = new List<Hose>();

    protected Hose.Type _inputHoseType = Hose.Type.AttackHose;
    protected Hose.Type _outputHoseType = Hose.Type.AttackHose;

    public event Action Connected = delegate { };
    public event Action Disconnected = delegate { };

    /// <summary>
    /// maxPower is the extinguishing power, amount the size of the tank; hasTank tells whether the
    /// point stores agent of its own (a pump) or only passes it on.
    /// </summary>
    protected ExtinguishantConnectionPoint(int inputs, int outputs, float maxPower, float amount, bool doesGeneratePressure, bool hasTank)
        : base(doesGeneratePressure, amount)
    {
        _inputs = inputs;
        _outputs = outputs;
        _hasTank = hasTank;
        ExtinguishingPower = maxPower;
        Id = ++_nextId;
        SetupHoseType();
    }

    public int Id { get; private set; }

    public Hose.ConnectionType ConnectionType { get; set; }

    public int Inputs
    {
        get { return _inputs; }
    }

    public int Outputs
    {
        get { return _outputs; }
    }

    public bool HasTank
    {
        get { return _hasTank; }
    }

    public Hose.Type InputHoseType
    {
        get { return _inputHoseType; }
    }

    public Hose.Type OutputHoseType
    {
        get { return _outputHoseType; }
    }

    public IList<Hose> InputHoses
    {
        get { return _inputHoses.AsReadOnly(); }
    }

    public IList<Hose> OutputHoses
    {
        get { return _outputHoses.AsReadOnly(); }
    }

    protected virtual void SetupHoseType()
    {
    }

    /// <summary>
    /// True while an output is free.
    /// </summary>
    public virtual bool CanOutputBeConnected()
    {
        return _outputHoses.Count < _outputs;
    }

    public virtual bool CanInputBeConnected()
    {
        return _inputHoses.Count < _inputs;
    }

    /// <summary>
    /// Adds the amount to the tank, up to its maximum, and returns what went in. A point without
    /// a tank takes nothing.
    /// </summary>
    public virtual float RefillTank(float amount)
    {
        return 0f;
    }

    /// <summary>
    /// Called by the graph when a hose is joined to one of this point's ends.
    /// </summary>
    public void AttachHose(Hose hose, Hose.ConnectionType end)
    {
        if (end == Hose.ConnectionType.Input)
        {
            _inputHoses.Add(hose);
            OnInputConnected();
        }
        else
        {
            _outputHoses.Add(hose);
            OnConnected();
        }
    }

    /// <summary>
    /// Called by the graph when a hose is taken off one of this point's ends.
    /// </summary>
    public void DetachHose(Hose hose)
    {
        if (_inputHoses.Remove(hose))
        {
            OnInputDisconnected();
        }
        if (_outputHoses.Remove(hose))
        {
            OnDisconnected();
        }
    }

    protected void OnInputConnected()
    {
        OnConnected();
    }

    public void OnInputDisconnected()
    {
        OnDisconnected();
    }

    protected virtual void OnConnected()
    {
        Connected();
    }

    protected virtual void OnDisconnected()
    {
        Disconnected();
    }
}
