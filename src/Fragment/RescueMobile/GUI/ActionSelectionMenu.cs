/*
 * Drives the menu of action buttons shown next to the selected unit. A selection change sets
 * Selector, which swaps event handlers, finds the unit's FollowMovementTarget, rebuilds the
 * buttons and re-anchors the panel to the unit. Buttons are created once per action type and then
 * reused. The panel hides once an action is picked, and otherwise shows only while the unit's
 * movement target is stationary or the basket check passes.
 */
using System;
using System.Collections.Generic;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.SelectionSystem;
using Fragment.Utility;
using Fragment.Utility.TransformExtensions;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// Controls the action selection panel off to the side of a unit.
  /// </summary>
  public class ActionSelectionMenu : MonoBehaviour
  {
    [SerializeField] private ActionSelector _selector;
    private UIRect _anchor;
    private UIRect Anchor { get { return _anchor ?? (_anchor = GetComponent<UIRect>()); } }

    /// <summary>
    /// Buttons are keyed by action class name, so each action type gets one button that is reused
    /// across units.
    /// </summary>
    private Dictionary<string, ActionButton> _buttons =
      new Dictionary<string, ActionButton>();

    public ActionSelector Selector
    {
      get
      {
        return _selector;
      }
      set
      {
        if (_selector == value) return;
        UnregisterSelectorEvents();
        _selector = value;

        if (_selector != null)
        {
          // The first RecheckTargets runs before any handlers are attached; the second runs after
          // RegisterSelectorEvents, so events raised during it reach this menu.
          _selector.RecheckTargets();
          _mover = _selector.Performer.GetComponent<FollowMovementTarget>();
        }

        RegisterSelectorEvents();

        if (_selector != null)
        {
          _selector.RecheckTargets();
        }

        CreateButtons();
        Reanchor();
      }
    }

    private FollowMovementTarget _mover;

    private void RegisterSelectorEvents()
    {
      if (_selector != null)
      {
        _selector.ActionAdded += HandleActionAdded;
        _selector.ActionSelected += HandleActionSelected;
      }

      if (_mover != null)
      {
        _mover.Target.StatusChanged += UpdateVisibility;
      }
    }

    private void HandleActionAdded(PerformableAction obj)
    {
      CreateButtons();
      UpdateVisibility();
    }

    private void HandleActionSelected(PerformableAction selected)
    {
      gameObject.SetActive(false);
    }

    private void UnregisterSelectorEvents()
    {
      if (_selector != null)
      {
        _selector.ActionAdded -= HandleActionAdded;
        _selector.ActionSelected -= HandleActionSelected;
      }

      if (_mover != null)
      {
        _mover.Target.StatusChanged -= UpdateVisibility;
      }
    }

    private void Start()
    {
      CreateButtons();
      Reanchor();
      RegisterEventHandlers();
    }

    private void OnDestroy()
    {
      UnregisterEventHandlers();
    }

    private void OnEnable()
    {
      // Re-lays out the grid each time the panel appears, because buttons may have toggled while
      // it was hidden.
      RepositionGrid();
    }

    private void RegisterEventHandlers()
    {
      SelectionController.ActiveInstance.SelectionChanged += HandleSelectionChanged;
    }

    private void UnregisterEventHandlers()
    {
      SelectionController.ActiveInstance.SelectionChanged -= HandleSelectionChanged;
      UnregisterSelectorEvents();
    }

    private void HandleSelectionChanged(Selectable selected)
    {
      ActionPerformer selectedActor = selected != null ? selected.GetComponent<ActionPerformer>() : null;
      Selector = selectedActor != null ? selectedActor.ActionSelector : null;
    }

    private void UpdateVisibility()
    {
      // Needs a selector, no action already chosen, and a movement target that is stationary or
      // basket-ready; _mover must already be set, which the Selector setter does.
      gameObject.SetActive(Selector != null && Selector.SelectedAction == null && (_mover.Target.IsStationary || _mover.GetBasketStatus()));
    }

    private void Reanchor()
    {
      if (_selector == null)
      {
        gameObject.SetActive(false);
        return;
      }
      Anchor.SetAnchor(_selector.gameObject, 0, 100, 0, 100);
    }

    private void CreateButtons()
    {
      // Hiding every child first means only buttons whose action passes ActionButton's visibility
      // check turn on again when their Action is assigned below.
      for (int i = 0; i < this.transform.childCount; i++)
      {
        transform.GetChild(i).gameObject.SetActive(false);
      }

      if (_selector == null)
      {
        // Pulls in the current selection through the Selector setter, which rebuilds the buttons
        // itself when it finds a selector.
        HandleSelectionChanged(SelectionController.ActiveInstance.CurrentSelection);
      }
      
      if (_selector == null)
      {
        return;
      }
      foreach (PerformableAction action in _selector.AllActions)
      {
        // Actions flagged AutoPerform get no button.
        if (!action.AutoPerform) CreateButton(action);
      }
      RepositionGrid();
    }

    private void CreateButton(PerformableAction action)
    {
      string actionName = action.GetType().Name;
      ActionButton button;
      if (!_buttons.TryGetValue(actionName, out button))
      {
        // The first time an action type appears, its prefab button is created on the GUI layer,
        // named after the action and parented under the grid.
        button = this.InstantiatePrefab<ActionButton>(action.ButtonPrefabPath, false);
        button.gameObject.layer = LayerTools.ToInt(Layer.GUI);
        button.gameObject.name = actionName;
        button.transform.Reparent(transform);
        button.VisibilityChanged += RepositionGrid;
        button.ActionSelected += HandleButtonPressed;
        _buttons.Add(actionName, button);
      }
      button.Action = action;
    }

    private void HandleButtonPressed(PerformableAction selected)
    {
      if (selected.Performer != null)
      {
        var ai = selected.Performer.GetComponent<StaffAI>();
        if (ai != null && ai.commandAudio != null)
          ai.commandAudio.PlayCommandAccepted();
      }
      // Setting SelectedAction hands the choice to the selector, and the menu stays hidden until
      // its visibility is re-evaluated.
      Selector.SelectedAction = selected;
      gameObject.SetActive(false);
    }

    private void RepositionGrid()
    {
      GetComponent<UIGrid>().Reposition();
    }
  }
}
