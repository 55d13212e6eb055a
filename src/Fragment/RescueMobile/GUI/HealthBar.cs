/*
 * Draws a unit's health as a bar whose width and gradient color follow Health clamped to 0..1,
 * optionally anchored to the unit. Unless alwaysVisible is set, the bar shows only for visible
 * units that are not victims and whose health lies strictly between empty and full.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// The basic health bar, that shows a firefighter's health.
  /// </summary>
  public class HealthBar : MonoBehaviour
  {
    public Gradient gradient;
    public int width = 80, xOffset, yOffset = 100;
    public bool alwaysVisible, anchorToUnit;
    private Unit _targetUnit;
    private UIRect _anchor;
    /// <summary>
    /// Fetched on first use and cached.
    /// </summary>
    private UIRect Anchor { get { return _anchor ?? (_anchor = GetComponent<UIRect>()); } }
    public UISprite foreground, background;

    public Unit TargetUnit
    {
      get
      {
        return _targetUnit;
      }
      set
      {
        _targetUnit = value;
        if (anchorToUnit && _targetUnit != null)
        {
          Anchor.SetAnchor(_targetUnit.RelatedObject.gameObject, xOffset, yOffset, xOffset, yOffset); // Note: We need both items here or our Y offset will change when the anchor is more than 5% off the screen.
        }
      }
    }

    void Start()
    {
      SetWidths();
    }

    void Update()
    {
      // Without a target, the bar is left exactly as it was.
      if (_targetUnit == null) { return; }

      float health = Mathf.Clamp01(_targetUnit.Health);

      bool validForDisplay = false;
      if (!alwaysVisible)
      {
        if (!(_targetUnit.isVictim || !_targetUnit.RelatedObject.IsVisible || Mathf.Approximately(health, 0.0f) || Mathf.Approximately(health, 1.0f)))
        {
          validForDisplay = true;
        }
      }

      if (alwaysVisible || validForDisplay)
      {
        background.enabled = true;
        foreground.enabled = true;
        // Health 0.5 with a width of 80 gives a 40-pixel bar colored from the gradient's midpoint.
        foreground.width = (int)(health * width);
        foreground.color = gradient.Evaluate(health);
      }
      else
      {
        background.enabled = false;
        foreground.enabled = false;
      }
    }

    void SetWidths()
    {
      background.width = width;

      // Before a target exists, the bar starts at full width.
      foreground.width = _targetUnit == null ? width : (int)(_targetUnit.Health * width);
    }
  }
}
