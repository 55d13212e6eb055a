using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.SelectionSystem;

namespace Fragment.RescueMobile.GUI
{
	/// <summary>
	/// Shown only while the vehicle is locked in place and its ladder reports an error status, its
	/// basket held up; clicking attempts to clear that error.
	/// </summary>
	public class DropFiremanButton : VehicleActionButton 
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

					if (mover == null)
					{
						UnityEngine.Debug.LogError("DropFiremanButton::UpdateVisibility -mover null");
					}

					// If the selection has no fire engine component, the button stays hidden.
					gameObject.SetActive(
                    	obj != null &&
                        mover != null &&
                        mover.BlockAllMovement &&
                        engine != null &&
                        engine._ladderController != null &&
                        engine._ladderController.CheckErrorStatus() &&
						!engine._ladderController.IsIdle()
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
                FireEngineObject vehicle = SelectionController.ActiveInstance.CurrentSelection.GetComponent<FireEngineObject>();
				if(vehicle._ladderController != null) {
					vehicle._ladderController.TryToClearErrorState();
				}
			}
		}
	}
}
