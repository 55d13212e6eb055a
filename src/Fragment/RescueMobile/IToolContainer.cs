/*
 * Holds BaseTool instances, with add and remove methods that report success as bool, a typed
 * lookup that can also remove the tool, and events carrying the container and tool.
 */
using System.Collections.Generic;


namespace Fragment.RescueMobile
{
    public interface IToolContainer
    {
        IEnumerable<BaseTool> Tools { get; }

        bool AddTool(BaseTool tool);

        bool RemoveTool(BaseTool tool);

        TTool GetToolByType<TTool>(bool removeFromContainer = false) where TTool : BaseTool;

        event ToolContainerEventHandler ToolAdded;

        event ToolContainerEventHandler ToolRemoved;
    }

    public delegate void ToolContainerEventHandler(IToolContainer container, BaseTool tool);
}
