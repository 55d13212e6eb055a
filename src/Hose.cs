/*
 * The model of a hose: an edge of the extinguishing system graph that carries water from the
 * connection point at its input end (the source) to the one at its output end. Each end can be
 * disconnected on its own; Destroy announces the end of the hose through HoseDestroyed, so its
 * drawing goes with it.
 */
using System;
using Fragment.Graph;
using UnityEngine;

public class Hose : IEdge
{
    public enum Type
    {
        SupplyHose,
        AttackHose
    }

    public enum ConnectionType
    {
        Input,
        Output
    }

    public static event Action<Hose> HoseCreated;
    public static event Action<Hose> HoseDestroyed;

    protected Color _color = Color.white;
    protected Type _type = Type.AttackHose;
    protected float _diameter = 0.2f;

    private ExtinguishantConnectionPoint _input;
    private ExtinguishantConnectionPoint _output;
    private bool _inputConnected;
    private bool _outputConnected;

    public Hose()
    {
    }

    public Hose(Type type, Color color, float diameter)
    {
        _type = type;
        _color = color;
        _diameter = diameter;
        SendHoseCreatedEvent();
    }

    public Type HoseType
    {
        get { return _type; }
    }

    public Color Color
    {
        get { return _color; }
    }

    public float Diameter
    {
        get { return _diameter; }
    }

    /// <summary>
    /// Joins the source end and the receiving end.
    /// </summary>
    public void Connect(ExtinguishantConnectionPoint input, ExtinguishantConnectionPoint output)
    {
        _input = input;
        _output = output;
        _inputConnected = input != null;
        _outputConnected = output != null;
    }

    public ExtinguishantConnectionPoint ConnectionInput()
    {
        return _input;
    }

    public ExtinguishantConnectionPoint ConnectionOutput()
    {
        return _output;
    }

    public void Destroy()
    {
        _inputConnected = false;
        _outputConnected = false;
        if (HoseDestroyed != null)
        {
            HoseDestroyed(this);
        }
    }

    protected void SendHoseCreatedEvent()
    {
        if (HoseCreated != null)
        {
            HoseCreated(this);
        }
    }

    #region IEdge

    public IVertex FirstVertex
    {
        get { return _input; }
    }

    public IVertex SecondVertex
    {
        get { return _output; }
    }

    public bool IsFirstVertexConnected()
    {
        return _inputConnected;
    }

    public bool IsSecondVertexConnected()
    {
        return _outputConnected;
    }

    public void DisconnectFirstVertex()
    {
        _inputConnected = false;
    }

    public void DisconnectSecondVertex()
    {
        _outputConnected = false;
    }

    /// <summary>
    /// The length of the hose between its ends' objects, or 1 where an end has none.
    /// </summary>
    public float Cost
    {
        get
        {
            if (_input != null && _output != null && _input.ToolObject != null && _output.ToolObject != null)
            {
                return Vector3.Distance(_input.ToolObject.transform.position, _output.ToolObject.transform.position);
            }
            return 1f;
        }
    }

    #endregion
}
