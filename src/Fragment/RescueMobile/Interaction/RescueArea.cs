/*
 * Shows a highlight and emergency lights on a rescue zone while the selected unit carries a
 * victim, unless the zone is overridden. OnEnable sizes the object to the rescue radius and
 * subscribes to selection and victim events; every handler calls UpdateStatus. OnDisable removes
 * those subscriptions.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	public class RescueArea : MonoBehaviour
	{
		public GameObject highlightEffect;
		public LightManager lights;
		public EffectBehaviour rescueEffect;
		public SupportAmbulanceDeployer deployer;

		private bool rescueAreaOverridden;

		private void OnEnable()
		{
			// The diameter is twice IxberioStatics.rescueVictimAreaRadius; a radius of 5 gives a
			// scale of 10 by 0.1 by 10.
			transform.localScale = new Vector3(IxberioStatics.rescueVictimAreaRadius * 2, 0.1f, IxberioStatics.rescueVictimAreaRadius * 2);

			// Without a highlight effect, no status update runs and no handlers are attached.
			if(highlightEffect != null)
			{
				UpdateStatus();
				SelectionController.ActiveInstance.SelectionChanged += HandleUnitSelectionChanged;
				Victim.VictimPickedUp += HandleVictimEvent;
				Victim.VictimRescued += HandleVictimEvent;
			}
		}

		private void OnDisable()
		{
			SelectionController.ActiveInstance.SelectionChanged -= HandleUnitSelectionChanged;
			Victim.VictimPickedUp -= HandleVictimEvent;
			Victim.VictimRescued -= HandleVictimEvent;
		}

		private void HandleUnitSelectionChanged(Selectable selected)
		{
			UpdateStatus();
		}

		private void HandleVictimEvent(Victim victim)
		{
			UpdateStatus();
		}

		public void OverrideRescueArea(bool overrideThis)
		{
			// While overridden, UpdateStatus does nothing, so this call alone controls the
			// highlight and lights.
			rescueAreaOverridden = overrideThis;
			highlightEffect.SetActive(overrideThis);
			if(lights != null)
			{
				lights.EnableEmergencyLights(overrideThis);
			}
		} 

		public bool IsRescueAreaOverridden()
		{
			return rescueAreaOverridden;
		}

		private void UpdateStatus()
		{
			if (rescueAreaOverridden == false)
			{
				Selectable selected = SelectionController.ActiveInstance.CurrentSelection;
				ObjectCarrier carrier = selected != null ? selected.GetComponent<ObjectCarrier>() : null;
				bool isValid = carrier != null && carrier.CurrentCarried != null && carrier.CurrentCarried.GetComponent<VictimObject>() != null;
				// An assigned support ambulance that is not yet deployed keeps the area dark, even
				// while a victim is carried.
				if (deployer != null && !deployer.isDeployed)
				{
					isValid = false;
				}

				highlightEffect.SetActive(isValid);
				if (lights != null)
				{
					lights.EnableEmergencyLights(isValid);
				}
			}
		}

    }
}
