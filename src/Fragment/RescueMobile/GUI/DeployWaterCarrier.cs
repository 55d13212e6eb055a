/*
 * Same deploy flow for a water carrier. The button is visible only while the target's special type
 * is WaterCarrier and its movement is not blocked. Clicking locks the selected vehicle in place,
 * halts its path following, notifies the mission controller and enables the deployment lights.
 * Unlike the ambulance button, it plays no deployer animation.
 */
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;

namespace Fragment.RescueMobile.GUI
{
	public class DeployWaterCarrier : VehicleActionButton 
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

					gameObject.SetActive(
						engine != null &&
						engine.currentSpecialType == SupportVehicleDialog.SpecialVehicleType.WaterCarrier &&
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
					// Blocking movement is what later hides this button and shows
					// UnDeployWaterCarrier, since both test this flag.
					mover.BlockAllMovement = true;
					var followMovementTarget = SelectionController.ActiveInstance.CurrentSelection.GetComponent<FollowMovementTarget>();
					if (followMovementTarget != null)
					{
						followMovementTarget.EmergencyStop();
					}

					// Reported only when the selection has a RestrictedMovement component; a
					// selection without one gets no deployment at all.
					MonoSingleton<MissionController>.Instance.SupportVehicleDeployed(SupportVehicleDialog.SpecialVehicleType.WaterCarrier);

					var lightManager = SelectionController.ActiveInstance.CurrentSelection.transform.GetComponentInChildren<LightManager>();
					if(lightManager != null) {
						lightManager.SetDeploymentLights(true);
					}
				}
			}
		}
	}
}
