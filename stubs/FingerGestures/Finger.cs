// Stand-in for the FingerGestures plugin's Finger and FingerPhase (held state only).
namespace Assets.Plugins.FingerGestures.Scripts.FingerGestures
{
    public enum FingerPhase
    {
        None,
        Begin,
        Moving,
        Stationary
    }

    public class Finger
    {
        public FingerPhase Phase { get; set; }
    }
}
