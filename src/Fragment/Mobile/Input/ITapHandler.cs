// The game's own tap-handler contract: whatever takes a tap gesture (for example selecting the tapped unit).
namespace Fragment.Mobile.Input
{
    public interface ITapHandler : IGestureHandler<TapGesture>
    {
    }
}
