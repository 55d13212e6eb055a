/*
 * Defines the highlight controller contract and the base class for visual effects that it switches
 * through IsActive. An effect can register itself under id at Start, and it always leaves every
 * group when destroyed.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  public interface IHighlightController
  {
    void RegisterHighlight(string id, HighlightEffect effect);
    void UnregisterHighlight(string id, HighlightEffect effect);
    void UnregisterHighlight(HighlightEffect effect);
    void EnableHighlight(string id);
    void DisableHighlight(string id);
    void SetHighlight(string id, bool isActive);
    bool IsHighlightActive(string id);
  }

  public abstract class HighlightEffect : MonoBehaviour
  {
    public bool registerAtStart = false;
    public string id;

    protected IHighlightController Controller
    {
      get
      {
        return HighlightController.Instance;
      }
    }

    protected virtual void Start()
    {
      if (registerAtStart && Controller != null)
      {
        Controller.RegisterHighlight(id, this);
      }
    }

    protected virtual void OnDestroy()
    {
      if (Controller != null)
      {
        // Uses the overload without an id, so effects registered under another id, such as an
        // action button's, are removed too.
        Controller.UnregisterHighlight(this);
      }
    }

    public abstract bool IsActive { get; set; }
  }
}
