/*
 * Keeps an NGUI widget anchored to whichever object is currently selected: it applies the current
 * selection at start and then follows SelectionChanged.
 */
using Fragment.RescueMobile.Interaction;
using UnityEngine;

namespace Fragment.RescueMobile
{
  [RequireComponent(typeof(UIWidget))]
  public class AnchorToSelectedUnit : MonoBehaviour
  {
    private UIWidget _rect;

    protected virtual void Awake()
    {
      _rect = gameObject.GetOrAddComponent<UIWidget>();
    }

    protected virtual void Start()
    {
      HandleSelectionChanged(SelectionSystem.SelectionController.ActiveInstance.CurrentSelection);
      RegisterEventHandlers();
    }

    protected virtual void OnDestroy()
    {
      UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
      // Removing the handler first keeps it from being attached twice.
      UnregisterEventHandlers();
      SelectionSystem.SelectionController.ActiveInstance.SelectionChanged += HandleSelectionChanged;
    }

    private void UnregisterEventHandlers()
    {
      SelectionSystem.SelectionController.ActiveInstance.SelectionChanged -= HandleSelectionChanged;
    }

    private void HandleSelectionChanged(SelectionSystem.Selectable selectable)
    {
      // A cleared selection leaves the widget anchored to the last selected unit.
      if (selectable != null)
      {
        _rect.SetAnchor(selectable.transform);
      }
    }
  }
}
