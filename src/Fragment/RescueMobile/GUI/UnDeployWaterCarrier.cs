/*
 * Reverses the water-carrier deployment. The button is visible for a WaterCarrier-type vehicle
 * whose movement is blocked, the opposite of DeployWaterCarrier's check. Clicking lets the
 * selected vehicle move again, drops any supply hose held by its hydrant and turns off the
 * deployment lights; no animation is played.
 */
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	public class UnDeployWaterCarrier : VehicleActionButton 
	{
		/// <inheritdoc />
		public override void Init()
		{
		}

		/// <inheritdoc />
		public override void UpdateVisibility(UnityEngine.Transform target)
		{
			if (target != null)
			{
				var obj = target.gameObject;
				if (obj != null) 
				{
					var mover = obj.GetComponent<RestrictedMovement>();
					var engine = obj.GetComponent<FireEngineObject>();

					if (mover == null) {
						UnityEngine.Debug.LogError("DropFiremanButton::UpdateVisibility -mover null");
					}


					gameObject.SetActive(
						engine != null &&
						engine.currentSpecialType == SupportVehicleDialog.SpecialVehicleType.WaterCarrier &&
						mover != null &&
						mover.BlockAllMovement 
					);               
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		/// <inheritdoc />
		public override void PerformAction()
		{
			if (SelectionController.ActiveInstance.CurrentSelection != null)
			{
				var mover = SelectionController.ActiveInstance.CurrentSelection.GetComponent<RestrictedMovement>();
				if (mover != null)
                {
                    // Clearing the flag hides this button and re-enables DeployWaterCarrier on the
                    // next visibility pass.
                    mover.BlockAllMovement = false;

					var hydrant = SelectionController.ActiveInstance.CurrentSelection.GetComponentInChildren<HydrantObject>();
					if ((hydrant != null) && (hydrant.supplyHoseObject != null))
					{
						hydrant.supplyHoseObject.Drop();
					}
				}

				// Runs for any non-null selection, even one without RestrictedMovement.
				var lightManager = SelectionController.ActiveInstance.CurrentSelection.transform.GetComponentInChildren<LightManager>();
				if(lightManager != null) {
					lightManager.SetDeploymentLights(false);
				}
			}
		}
	}
}
