/*
 * Base class for the vehicle menu buttons. OnClick runs PerformAction and then raises Clicked.
 * Enabling or disabling a button repositions the UIGrid on its parent, so every button needs such
 * a parent.
 */
using System;

namespace Fragment.RescueMobile.GUI
{
	public abstract class VehicleActionButton : UnityEngine.MonoBehaviour {

		public event Action Clicked;

		public virtual void OnClick()
		{
			PerformAction();
			
			if(Clicked != null)
			{
				Clicked();
			}
		}

		public abstract void Init();
		
		public abstract void UpdateVisibility(UnityEngine.Transform target);

		public abstract void PerformAction();
		
		protected virtual void OnEnable()
		{
			transform.parent.GetComponent<UIGrid>().Reposition();
		}

		protected virtual void OnDisable()
		{
			transform.parent.GetComponent<UIGrid>().Reposition();
		}
	}
}
