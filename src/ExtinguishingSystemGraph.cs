/*
 * The hose network of a mission, kept on a Fragment.Graph.Graph: connection points (water
 * sources, pumps, nozzles) are its vertices and hoses its edges. It connects a nozzle to a source
 * with a new attack hose (and its drawing), answers which nodes are connected, and frees all the
 * hoses of a node, which ends them.
 */
using System.Collections.Generic;
using Fragment.Graph;
using UnityEngine;

public class ExtinguishingSystemGraph
{
    private readonly Graph _graph = new Graph();

    /// <summary>
    /// Joins the source's output to the nozzle's input with a new hose. False when either is
    /// missing, the source has no free output or the nozzle already has its hose.
    /// </summary>
    public bool CreateHoseAndConnectIt(Nozzle nozzle, ExtinguishantConnectionPoint source)
    {
        if (nozzle == null || source == null || nozzle == source)
        {
            return false;
        }
        if (!source.CanOutputBeConnected() || !nozzle.CanInputBeConnected())
        {
            return false;
        }

        Hose hose = new Hose(source.OutputHoseType, Color.white, 0.2f);
        hose.Connect(source, nozzle);

        _graph.AddVertex(source);
        _graph.AddVertex(nozzle);
        _graph.AddEdge(hose);

        CreateHoseDrawing(hose);

        source.AttachHose(hose, Hose.ConnectionType.Output);
        nozzle.AttachHose(hose, Hose.ConnectionType.Input);

        // The message names the points by the end of them the hose takes: the nozzle's input and
        // the source's output.
        Fragment.RescueMobile.GlobalMessageBus.Instance.Publish(new Fragment.RescueMobile.HoseConnectedMessage(nozzle, source));

        return true;
    }

    private static void CreateHoseDrawing(Hose hose)
    {
        if (hose.ConnectionInput().ToolObject == null || hose.ConnectionOutput().ToolObject == null)
        {
            return;
        }

        HoseObject drawing = new GameObject("Hose").AddComponent<HoseObject>();
        drawing.HoseColor = hose.Color;
        drawing.HoseThickness = hose.Diameter;
        drawing.SetAssociatedHose(hose);
    }

    /// <summary>
    /// True while a hose leaves the node's output.
    /// </summary>
    public bool IsNodeOutputConnected(ExtinguishantConnectionPoint node)
    {
        if (node == null)
        {
            return false;
        }

        foreach (IEdge edge in _graph.Edges)
        {
            if (edge.FirstVertex == node && edge.IsFirstVertexConnected() && edge.IsSecondVertexConnected())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True while a hose comes into the node's input.
    /// </summary>
    public bool IsNodeInputConnected(ExtinguishantConnectionPoint node)
    {
        if (node == null)
        {
            return false;
        }

        foreach (IEdge edge in _graph.Edges)
        {
            if (edge.SecondVertex == node && edge.IsFirstVertexConnected() && edge.IsSecondVertexConnected())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The nodes whose hoses feed the given node, nearest first.
    /// </summary>
    public ExtinguishantConnectionPoint[] ConnectedInputNodes(ExtinguishantConnectionPoint node)
    {
        var result = new List<ExtinguishantConnectionPoint>();
        if (node == null)
        {
            return result.ToArray();
        }

        foreach (IEdge edge in _graph.Edges)
        {
            if (edge.SecondVertex == node && edge.IsFirstVertexConnected() && edge.IsSecondVertexConnected())
            {
                result.Add((ExtinguishantConnectionPoint)edge.FirstVertex);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Frees every hose of the node: the hoses leave the graph and end, and both ends of each are
    /// told (a nozzle that loses its hose is put down by its carrier).
    /// </summary>
    public void DisconnectNode(ExtinguishantConnectionPoint node)
    {
        if (node == null)
        {
            return;
        }

        var hoses = new List<Hose>();
        foreach (IEdge edge in _graph.Edges)
        {
            Hose hose = edge as Hose;
            if (hose != null && (edge.FirstVertex == node || edge.SecondVertex == node))
            {
                hoses.Add(hose);
            }
        }

        // The graph is brought up to date first, so handlers that disconnect again find it done.
        foreach (Hose hose in hoses)
        {
            hose.DisconnectFirstVertex();
            hose.DisconnectSecondVertex();
            _graph.RemoveEdge(hose);
        }
        RemoveIfUnconnected(node);
        foreach (Hose hose in hoses)
        {
            ExtinguishantConnectionPoint other = hose.ConnectionInput() == node ? hose.ConnectionOutput() : hose.ConnectionInput();
            RemoveIfUnconnected(other);
        }

        foreach (Hose hose in hoses)
        {
            hose.Destroy();
            hose.ConnectionInput().DetachHose(hose);
            hose.ConnectionOutput().DetachHose(hose);
        }
    }

    private void RemoveIfUnconnected(ExtinguishantConnectionPoint node)
    {
        foreach (IEdge edge in _graph.Edges)
        {
            if (edge.FirstVertex == node || edge.SecondVertex == node)
            {
                return;
            }
        }
        _graph.RemoveVertex(node);
    }
}
