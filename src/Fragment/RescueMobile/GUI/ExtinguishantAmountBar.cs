/*
 * Sizes a foreground sprite against its background by the share of agent left in an extinguisher
 * or a fire engine.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
  [ExecuteInEditMode]
  public class ExtinguishantAmountBar : MonoBehaviour
  {
      public UISprite background;
      public UISprite foreground;

      public Extinguisher targetExtinguisher;
      public FireEngineInfo fireEngine;

      void Update()
      {
        if (targetExtinguisher != null)
        {
          // An amount of 30 out of 120 gives 0.25, so a 200-wide background shows a 50-wide bar.
          float value = Mathf.Clamp01(targetExtinguisher.ExtinguishantAmount / targetExtinguisher.MaxAmountOfExtinguishant);
          foreground.width = (int)(background.width * value);
        }

        // When both sources are set, the fire engine's value is written last and wins.
        if (fireEngine != null)
        {
          float value = fireEngine.GetTankStatus();
          foreground.width = (int)(background.width * value);
        }
      }

  }
}
