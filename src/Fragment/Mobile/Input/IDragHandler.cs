namespace Fragment.Mobile.Input
{
    /// <summary>
    /// Takes the states of a drag gesture, from Started to Ended or Failed.
    /// </summary>
    public interface IDragHandler : IGestureHandler<DragGesture>
    {
    }
}
