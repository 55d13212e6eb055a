/*
 * Reverses the ambulance deployment. The button is visible for an Ambulance-type vehicle whose
 * movement is blocked, which is the exact opposite of DeploySupportAmbulance's flag test, so at
 * most one of the two shows for a given vehicle. Clicking unblocks the selected vehicle, drops any
 * supply hose held by its hydrant, calls the deployer animation with false and turns off the
 * deployment lights.
 */
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	public class UnDeploySupportAmbulance : VehicleActionButton 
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
						engine.currentSpecialType == SupportVehicleDialog.SpecialVehicleType.Ambulance &&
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
                    // Cleared first so the vehicle can drive again; this also swaps the visible
                    // button back to the deploy one.
                    mover.BlockAllMovement = false;

					var hydrant = SelectionController.ActiveInstance.CurrentSelection.GetComponentInChildren<HydrantObject>();
					// Only a hydrant that currently holds a supply hose needs this step.
					if ((hydrant != null) && (hydrant.supplyHoseObject != null))
					{
						hydrant.supplyHoseObject.Drop();
					}

					var deployer = SelectionController.ActiveInstance.CurrentSelection.GetComponentInChildren<SupportAmbulanceDeployer>();
					if (deployer != null)
					{
						deployer.DoAnimation(false);
					}
				}

				// Lights are switched off even when the selection lacks RestrictedMovement, unlike
				// the steps above.
				var lightManager = SelectionController.ActiveInstance.CurrentSelection.transform.GetComponentInChildren<LightManager>();
				if(lightManager != null) {
					lightManager.SetDeploymentLights(false);
				}
			}
		}
	}
}
