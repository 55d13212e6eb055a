/*
 * Shows the glow before ignition and scales its emission with progress; both effects start hidden.
 */
using UnityEngine;

namespace Fragment.RescueMobile.FireSimulation
{
  /// <summary>
  /// Used for those orange balls that appear before a fire igntion.
  /// </summary>
  public class IgnitionEffect : MonoBehaviour
  {
    public ParticleSystem glow;
    public ParticleSystem smoke;

    void Awake()
    {
      glow.gameObject.SetActive(false);
      smoke.gameObject.SetActive(false);
    }

    public void SetProgress(float progress)
    {
      glow.gameObject.SetActive(progress > 0.01f);
      // Progress 0.5 gives 5 particles per second, 0.05 is raised to 1, and anything over 1 is
      // capped at 10.
      glow.emissionRate = Mathf.Clamp(progress * 10, 1, 10);
    }
  }
}
