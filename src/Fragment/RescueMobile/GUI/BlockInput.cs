namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// Marker component for objects that capture input events.
  /// </summary>
  public class BlockInput : UnityEngine.MonoBehaviour { }
}
