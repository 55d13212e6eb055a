/*
 * Shows a bar anchored at an offset from an AI unit. Its foreground grows as the unit's current
 * task counts down, and the bar hides when there is no target, no task or no remaining time.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;

namespace Fragment.RescueMobile.GUI
{
	public class TaskProgressBar : MonoBehaviour
	{
		public UISprite background;
		public UISprite foreground;
		public int xOffset = 0;
		public int yOffset = 50;
		
		
		[SerializeField] AI.UnitAI _targetAI;
		UIRect _anchor;
		UIRect Anchor
		{
			get { _anchor = _anchor ?? GetComponent<UIRect>(); return _anchor; }
		}
		public AI.UnitAI TargetAI
		{
			get { return _targetAI; }
			set
			{
				_targetAI = value;
				// Offsets are applied only here, so later changes to xOffset or yOffset take
				// effect only when TargetAI is set again. A UIRect must sit on the same object.
				Anchor.SetAnchor(_targetAI.gameObject, xOffset, yOffset, xOffset, yOffset);
			}
		}
		
		void Update ()
		{
			if(_targetAI == null)
			{
				Hide();
				return;
			}
			if(_targetAI.CurrentTask == null || _targetAI.CurrentTask.RemainingTime <= 0f)
			{
				Hide();
				return;
			}
			Show();
			// Example: total 10 and remaining 2.5 give a fill of 0.75, so a 200-wide background
			// yields a 150-wide foreground; Clamp01 keeps the fill within 0 to 1.
			float fillAmount = 1f - Mathf.Clamp01(_targetAI.CurrentTask.RemainingTime / TargetAI.CurrentTask.TotalTime);
			foreground.width = (int)(background.width * fillAmount);
		}
		
		public void Hide()
		{
			background.enabled = false;
			foreground.enabled = false;
		}
		
		public void Show()
		{
			background.enabled = true;
			foreground.enabled = true;
		}
	}
}
