/*
 * Action button that starts a fire engine's extinguish action. Each UpdateVisibility call
 * remembers the target and moves the TaskChanged subscription to that target's UnitAI, so any task
 * change re-runs the check on the same vehicle. The button shows only when the vehicle is locked
 * in place, its AI is not busy, its turret is active and its extinguish action has a valid target.
 */
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;

namespace Fragment.RescueMobile.GUI
{
	public class ExtinguishButton : VehicleActionButton
	{
		UnitAI _ai;
		UnityEngine.Transform _lastTarget;

		/// <inheritdoc />
		public override void Init()
		{
		}

		private void OnDestroy()
		{
			if (_ai != null)
			{
				_ai.TaskChanged -= HandleTaskChanged;
				_ai = null;
			}
		}

		void HandleTaskChanged(IUnitTask obj)
		{
			UpdateVisibility(_lastTarget);
		}

		/// <inheritdoc />
		public override void UpdateVisibility(UnityEngine.Transform target)
		{
			if (target != null)
			{
				// Unsubscribe from the previous AI before replacing it, so an AI never keeps a
				// handler for a vehicle that is no longer shown.
				if (_ai != null)
				{
					_ai.TaskChanged -= HandleTaskChanged;
				}

				_lastTarget = target;

				var mover = target.GetComponent<RestrictedMovement>();
				var fireEngine = target.GetComponent<FireEngineObject>();
				_ai = target.GetComponent<UnitAI>();
				if (_ai != null)
				{
					_ai.TaskChanged += HandleTaskChanged;
				}

                gameObject.SetActive(
					mover != null && 
					mover.BlockAllMovement &&
                    _ai != null &&
                   	fireEngine != null &&
                    !_ai.IsBusy &&
					fireEngine.TurretActive &&
					fireEngine.ExtinguishAction != null &&																													// and has an extinguish action
					fireEngine.ExtinguishAction.HasValidTarget 																												// with a valid target
				);
				
			}
		}

		/// <inheritdoc />
		public override void PerformAction()
		{
			UnityEngine.Debug.LogError("ExtinguishButton::PerformAction");
			// Acts on the remembered target, not on the current selection.
			var fireEngine = _lastTarget.GetComponent<FireEngineObject>();
			if (fireEngine != null && fireEngine.ExtinguishAction != null)
			{
				fireEngine.ExtinguishAction.Perform();
			}
		}


	}
}
