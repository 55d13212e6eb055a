/*
 * Gesture handler bound to TapGesture, adding no members of its own.
 */
namespace Fragment.Mobile.Input
{
    public interface ITapHandler : IGestureHandler<TapGesture>
    {
    }
}
