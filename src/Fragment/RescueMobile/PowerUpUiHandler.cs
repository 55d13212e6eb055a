/*
 * Shows one shared label next to a power-up when it is granted, then hides it after a fixed
 * timeout. Power-ups register through AddObject, which subscribes to each instance's PowerUpGiven
 * event once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fragment.RescueMobile
{
	public class PowerUpUiHandler : MonoSingleton<PowerUpUiHandler> {
		public UILabel label;
		private List<PowerUp> powerUps = new List<PowerUp>();

		public void AddObject(PowerUp pu)
		{
			// The Contains check prevents a second subscription, which would run the handler twice
			// per grant.
			if (!powerUps.Contains(pu))
			{
				powerUps.Add(pu);
				pu.PowerUpGiven += new System.Action<GameObject, string>(pu_PowerUpGiven);
			}
		}

		void pu_PowerUpGiven (GameObject powerUpObject, string text)
		{
			label.gameObject.SetActive(true);
			label.SetAnchor(powerUpObject, -100, 0, 100, 80);
			label.text = text;
			label.effectStyle = UILabel.Effect.Shadow;

			// Earlier pending hides are cancelled, so a newer label is shown for its
			// full timeout.
			CancelInvoke("HideAfterTimeout");
			Invoke("HideAfterTimeout", MattisStatics.powerUpTextTimeout);
		}

		void HideAfterTimeout()
		{
			label.gameObject.SetActive(false);
		}
	}
}
