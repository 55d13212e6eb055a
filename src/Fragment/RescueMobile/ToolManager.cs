/*
 * The mission's tool manager, kept by the state object holder beside the other managers. No code
 * gives it tools yet, so cleaning up has nothing to release.
 */
namespace Fragment.RescueMobile
{
    public class ToolManager : IManager
    {
        public void CleanUp()
        {
        }
    }
}
