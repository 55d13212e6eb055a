/*
 * Pushes the target's Unit into the sibling HealthBar whenever the target field changes, for
 * example in the inspector.
 */
using UnityEngine;

namespace Fragment
{
  public class HealthBarTest : MonoBehaviour
  {
    public Fragment.RescueMobile.AI.UnitAI target;
    private Fragment.RescueMobile.AI.UnitAI _prevTarget;

    void Update()
    {
      if (_prevTarget != target) GetComponent<Fragment.RescueMobile.GUI.HealthBar>().TargetUnit = target != null ? target.Unit : null;
      _prevTarget = target;
    }
  }
}
