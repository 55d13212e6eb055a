/*
 * Contravariant handler, so one written for BaseGesture also serves wherever a handler for a
 * derived gesture type is expected.
 */
using Assets.Plugins.FingerGestures.Scripts.Base;


namespace Fragment.Mobile.Input
{
	public interface IGestureHandler<in TGesture> where TGesture : BaseGesture
	{
		void HandleGesture(TGesture gesture);
	}   
}
