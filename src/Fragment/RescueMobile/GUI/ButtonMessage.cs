/*
 * Turns an NGUI click into two events: one carries the button's id, action, random-level flag and
 * mission, and the other is a plain call with no data.
 */
using System;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// Forwards a button click together with its configured data.
  /// </summary>
  public class ButtonMessage : MonoBehaviour
  {
    /// <summary>
    /// The values are set explicitly so settings saved in the inspector keep their meaning if
    /// members are reordered.
    /// </summary>
    public enum ButtonActions
    {
      LoadScene = 0,
      SelectRegion = 1,
      PassLevel = 2
    }

    public event Action<int, ButtonActions, bool, MissionObjective.Missions> ButtonClicked;
    public event Action simpleClick;

    public MissionObjective.Missions relatedMission;
    public int buttonId;
    public bool isRandomLevelButton;
    public ButtonActions buttonAction;

    public void OnClick()
    {
      if (ButtonClicked != null) ButtonClicked(buttonId, buttonAction, isRandomLevelButton, relatedMission);
      if (simpleClick != null) simpleClick();
    }
  }
}
