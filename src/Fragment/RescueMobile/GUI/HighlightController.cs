/*
 * Keeps named groups of highlight effects and records which names are switched on, so a highlight
 * can be turned on by id before or after its effects register. Instance builds the controller on
 * demand as a persistent object. Once the application is quitting, it falls back to a do-nothing
 * controller. All groups and active ids are cleared when a level loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// Highlight controller that does nothing, used once the application is quitting.
  /// </summary>
  public class DummyHighlightController : IHighlightController
  {
    public void RegisterHighlight(string id, HighlightEffect effect) { }
    public void UnregisterHighlight(string id, HighlightEffect effect) { }

    public void UnregisterHighlight(HighlightEffect effect)
    {
    }

    public void EnableHighlight(string id) { }
    public void DisableHighlight(string id) { }
    public void SetHighlight(string id, bool isActive) { }
    public bool IsHighlightActive(string id) { return false; }
  }

  /// <summary>
  /// Controls highlighting of registered highlight effects.
  /// </summary>
  public class HighlightController : MonoBehaviour, IHighlightController
  {
    private static IHighlightController _instance;
    private static bool _blockInstantiation;
    private readonly Dictionary<string, List<HighlightEffect>> _effects = new Dictionary<string, List<HighlightEffect>>();
    private readonly List<string> _activeHighlights = new List<string>();

    public static IHighlightController Instance
    {
      get
      {
        if (_instance != null) return _instance;
        // After OnApplicationQuit, a no-op controller is handed out instead of a new GameObject
        // being created during shutdown, and it then stays as the instance.
        if (!_blockInstantiation)
        {
          var go = new GameObject("HighlightController");
          _instance = go.AddComponent<HighlightController>();
        }
        else
        {
          _instance = new DummyHighlightController();
        }
        return _instance;
      }
    }

    public void RegisterHighlight(string id, HighlightEffect effect)
    {
      GetList(id).Add(effect);
      // A late-registering effect takes on the current state of its id, so enabling first and
      // registering later still lights it.
      effect.IsActive = IsHighlightActive(id);
    }
    public void UnregisterHighlight(string id, HighlightEffect effect)
    {
      // The effect is switched off before it leaves the group, so it is not left highlighted.
      effect.IsActive = false;
      GetList(id).Remove(effect);
    }

    public void UnregisterHighlight(HighlightEffect effect)
    {
      // Removes the effect from every group whatever its id, without changing IsActive.
      foreach (var list in _effects)
      {
        list.Value.Remove(effect);
      }
    }

    public void EnableHighlight(string id){ SetHighlight(id, true); }
    public void DisableHighlight(string id){ SetHighlight(id, false); }

    public void SetHighlight(string id, bool isActive)
    {
      if (isActive)
      {
        if (!_activeHighlights.Contains(id)) _activeHighlights.Add(id);
      }
      else
        _activeHighlights.Remove(id);

      // Every effect under the id follows the new state; for an id with no effects, an empty group
      // is simply created.
      foreach (var effect in GetList(id))
      {
        effect.IsActive = isActive;
      }
    }
    public bool IsHighlightActive(string id)
    {
      return _activeHighlights.Contains(id);
    }

    private List<HighlightEffect> GetList(string id)
    {
      List<HighlightEffect> list;
      if (!_effects.TryGetValue(id, out list))
      {
        list = new List<HighlightEffect>();
        _effects.Add(id, list);
      }
      return list;
    }

    protected virtual void Awake()
    {
      if (_instance != null)
      {
        // A second controller removes itself, keeping one instance across scenes.
        Destroy(gameObject);
      }
      else
      {
        _instance = this;
        DontDestroyOnLoad(this);
      }
    }
    protected virtual void OnDestroy()
    {
      if (_instance == this) _instance = null;
    }
    protected virtual void OnApplicationQuit()
    {
      _blockInstantiation = true;
    }
    protected virtual void OnLevelWasLoaded(int level)
    {
      // The controller outlives scenes, so groups from the old scene are dropped and all
      // highlights start off.
      _activeHighlights.Clear();
      _effects.Clear();
    }
  }
}
