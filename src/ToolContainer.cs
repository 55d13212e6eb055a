/*
 * The tools a vehicle carries: a plain list that raises ToolAdded and ToolRemoved and links each
 * tool back to it through RelatedContainer.
 */
using System.Collections.Generic;
using Fragment.RescueMobile;

/// <summary>
/// Keeps a vehicle's tools in insertion order, with no null entry and no duplicate. AddTool links
/// each tool to this container before it raises ToolAdded, so handlers already see that link.
/// RemoveTool raises ToolRemoved only when the tool was in the list. GetToolByType returns the
/// first tool that is a TTool or derives from it, and can take it out through RemoveTool so that
/// ToolRemoved still fires.
/// </summary>
public class ToolContainer : IToolContainer
{
    private readonly List<BaseTool> _tools = new List<BaseTool>();

    public event ToolContainerEventHandler ToolAdded;
    public event ToolContainerEventHandler ToolRemoved;

    public IEnumerable<BaseTool> Tools
    {
        // A read-only view, so outside code cannot change the list without raising the events.
        get { return _tools.AsReadOnly(); }
    }

    public bool AddTool(BaseTool tool)
    {
        if (tool == null || _tools.Contains(tool))
        {
            return false;
        }

        _tools.Add(tool);
        tool.RelatedContainer = this;

        if (ToolAdded != null)
        {
            ToolAdded(this, tool);
        }
        return true;
    }

    public bool RemoveTool(BaseTool tool)
    {
        if (!_tools.Remove(tool))
        {
            return false;
        }

        if (ToolRemoved != null)
        {
            ToolRemoved(this, tool);
        }
        return true;
    }

    public TTool GetToolByType<TTool>(bool removeFromContainer = false) where TTool : BaseTool
    {
        foreach (BaseTool tool in _tools)
        {
            TTool found = tool as TTool;
            if (found != null)
            {
                if (removeFromContainer)
                {
                    RemoveTool(found);
                }
                return found;
            }
        }
        return null;
    }
}
