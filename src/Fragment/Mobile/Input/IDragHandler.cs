// The game's own drag-handler contract: whatever takes a whole drag gesture (camera pan or unit drag).
namespace Fragment.Mobile.Input
{
    /// <summary>
    /// Takes the states of a drag gesture, from Started to Ended or Failed.
    /// </summary>
    public interface IDragHandler : IGestureHandler<DragGesture>
    {
    }
}
