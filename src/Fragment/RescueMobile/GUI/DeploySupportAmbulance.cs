/*
 * Action button that puts a selected ambulance-type vehicle into deployed mode. UpdateVisibility
 * shows it only for a vehicle whose current special type is Ambulance and which can still move.
 * PerformAction works on the current selection rather than the last target passed in: it locks the
 * vehicle's movement, stops its path following, plays the deployer animation, reports the
 * deployment to the mission controller and switches on the deployment lights. Once
 * BlockAllMovement is set, this button's own check fails, so the next visibility pass hides it.
 */
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;

namespace Fragment.RescueMobile.GUI
{
	public class DeploySupportAmbulance : VehicleActionButton 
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

					// All four conditions must hold; a missing component hides the button instead
					// of throwing.
					gameObject.SetActive(
						engine != null &&
						engine.currentSpecialType == SupportVehicleDialog.SpecialVehicleType.Ambulance &&
						mover != null &&
						!mover.BlockAllMovement 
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
					// Set first so the vehicle stays parked; UnDeploySupportAmbulance tests the
					// same flag, so this swaps which of the two buttons shows.
					mover.BlockAllMovement = true;
					var followMovementTarget = SelectionController.ActiveInstance.CurrentSelection.GetComponent<FollowMovementTarget>();
					if (followMovementTarget != null)
					{
						followMovementTarget.EmergencyStop();
					}
					
					var deployer = SelectionController.ActiveInstance.CurrentSelection.GetComponentInChildren<SupportAmbulanceDeployer>();
					if (deployer != null)
					{
						deployer.DoAnimation(true);
					}
					// Reached only when the selection has a RestrictedMovement component; without
					// one, nothing in this method runs.
					MonoSingleton<MissionController>.Instance.SupportVehicleDeployed(SupportVehicleDialog.SpecialVehicleType.Ambulance);
					
					var lightManager = SelectionController.ActiveInstance.CurrentSelection.transform.GetComponentInChildren<LightManager>();
					if(lightManager != null) {
						lightManager.SetDeploymentLights(true);
					}
				}
			}
		}
	}
}
