/*
 * Action button that is shown while the target vehicle's UnitAI is busy; clicking aborts the
 * current task. It remembers the last target and re-checks visibility whenever that AI's task
 * changes.
 */
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;

namespace Fragment.RescueMobile.GUI
{
	public class StopExtinguishingButton : VehicleActionButton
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
				_lastTarget = target;
				// Drop the old AI's handler before switching, so only the current target's task
				// changes reach this button.
				if (_ai != null)
				{
					_ai.TaskChanged -= HandleTaskChanged;
				}

				_ai = target.GetComponent<UnitAI>();
				if (_ai != null)
				{
					_ai.TaskChanged += HandleTaskChanged;
				}

                gameObject.SetActive(
                    _ai != null &&
                    _ai.IsBusy
				);				
			}
		}

		/// <inheritdoc />
		public override void PerformAction()
		{
            // Re-checks IsBusy because the task may have ended between the last visibility update
            // and the click.
            if(_ai != null && _ai.IsBusy)
            {
                _ai.AbortCurrentTask();
            }
		}
	}
}
