/*
 * Copies the parent UILabel's text into this label whenever it changes, so the shadow label drawn
 * behind it stays in step.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// This class is needed to make dynamic text lines work with the drop shadow effect.
  /// </summary>
  [RequireComponent(typeof(UILabel))]
  public class DropShadowLabel : MonoBehaviour
  {
    private UILabel _target;
    private UILabel _label;
    private string _previousText = string.Empty;

    void OnEnable()
    {
      _target = transform.parent == null ? null : transform.parent.GetComponent<UILabel>();
      _label = GetComponent<UILabel>();

      // The component disables itself when either label is missing, which stops Update from
      // running.
      enabled = _target != null && _label != null;
    }

    void Update()
    {
      if (_label != null && _target != null && _target.text != _previousText)
      {
        _label.text = _target.text;
        _previousText = _label.text;
      }
    }
  }
}
