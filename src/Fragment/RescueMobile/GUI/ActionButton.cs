/*
 * One button in the per-unit action menu, bound to a PerformableAction. It shows itself only while
 * its action belongs to the selected unit and can be performed. It re-checks this whenever the
 * action or its performer changes status, and it reports taps through ActionSelected. It also
 * registers its highlight effect under an id built from the action's type name.
 */
using System;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// The button for the action selection panel.
  /// </summary>
  public class ActionButton : MonoBehaviour
  {
    public event Action VisibilityChanged;
    public event Action<PerformableAction> ActionSelected;

    private PerformableAction _action;

    private TouchReceiver _touchReceiver;

    public HighlightEffect highlightEffect;

    public PerformableAction Action {
      get
      {
        return _action;
      }
      set
      {
        // Unregistering before the assignment detaches the handlers and the highlight from the
        // previous action; otherwise the old action would keep toggling this button.
        UnregisterActionEvents();
        _action = value;
        RegisterActionEvents();
        UpdateVisibility();
      }
    }

    private void UnregisterActionEvents()
    {
      if (Action != null)
      {
        Action.StatusChanged -= HandleActionStatusChanged;
        Action.Performer.StatusChanged -= UpdateVisibility;

        if (highlightEffect != null)
        {
          // The id is "Action_" plus the action's class name, so one highlight id covers every
          // button of that action type.
          HighlightController.Instance.UnregisterHighlight("Action_" + Action.GetType().Name, highlightEffect);
        }
      }
    }

    private void RegisterTouchEvents()
    {
      if (_touchReceiver != null)
      {
        _touchReceiver.Tapped += HandleTap;
      }
    }

    private void UnRegisterTouchEvents()
    {
      if (_touchReceiver != null)
      {
        _touchReceiver.Tapped -= HandleTap;
      }
    }

    private void RegisterActionEvents()
    {
      if (Action != null)
      {
        Action.StatusChanged += HandleActionStatusChanged;
        Action.Performer.StatusChanged += UpdateVisibility;

        if (highlightEffect != null)
        {
          HighlightController.Instance.RegisterHighlight("Action_" + Action.GetType().Name, highlightEffect);
        }
      }
    }

    private void HandleActionStatusChanged(PerformableAction obj)
    {
      UpdateVisibility();
    }

    private void UpdateVisibility()
    {
      ActionPerformer aperformer = SelectionController.ActiveInstance.CurrentSelection != null ? SelectionController.ActiveInstance.CurrentSelection.GetComponent<ActionPerformer>() : null;
      // Performers are compared by reference, so a button for another unit's action hides itself
      // even when that action can be performed.
      this.gameObject.SetActive(Action != null && Action.Performer == aperformer && Action.CanBePerformed);
      if (VisibilityChanged != null) {
        VisibilityChanged();
      }
    }

    protected virtual void Awake()
    {
      _touchReceiver = gameObject.GetOrAddComponent<TouchReceiver>();
      RegisterTouchEvents();

      // Taps need a collider to hit, so NGUITools adds one sized to the widget when none exists.
      if (collider == null)
      {
        NGUITools.AddWidgetCollider(this.gameObject);
      }

      if (highlightEffect == null)
      {
        highlightEffect = gameObject.GetComponent<HighlightEffect>() ?? gameObject.AddComponent<ScaleHighlight>();
        // Registration is left to RegisterActionEvents, which knows the action-based id.
        highlightEffect.registerAtStart = false;
      }
    }

    protected virtual void OnDestroy()
    {
      UnregisterActionEvents();
      UnRegisterTouchEvents();
    }

    protected virtual void HandleTap()
    {
      if (ActionSelected != null) ActionSelected(Action);
    }
  }
}
