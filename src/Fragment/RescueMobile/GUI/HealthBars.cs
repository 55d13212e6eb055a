/*
 * Adds a health bar under this object for every Firefighter spawned while it exists, using the
 * static UnitSpawned event.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  /// <summary>
  /// This class is needed to automatically generate all staff health bars.
  /// </summary>
  public class HealthBars : MonoBehaviour
  {
    public GameObject healthBarPrefab;

    void Awake()
    {
      UnitObject.UnitSpawned += CreateHealthBar;
    }

    void OnDestroy()
    {
      // The event is static, so unsubscribing stops callbacks into this object after it is
      // destroyed.
      UnitObject.UnitSpawned -= CreateHealthBar;
    }

    private void CreateHealthBar(Unit createdUnit)
    {
      if (createdUnit is Firefighter)
      {
        var go = NGUITools.AddChild(this.gameObject, healthBarPrefab);
        var hb = go.GetComponent<HealthBar>();
        hb.TargetUnit = createdUnit;
      }
    }
  }
}
