/*
 * Pulses the object's scale while highlighted. Setting IsActive to a new value lazily creates a
 * disabled TweenScale, then either starts an endless ping-pong between normal scale and
 * scaleFactor, or eases from the current scale back to normal.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	public class ScaleHighlight : HighlightEffect
	{
		public UITweener.Method easing = UITweener.Method.EaseInOut;
		public float disableEffectDuration = .1f;
		public float loopDuration = 1;
		public float scaleFactor = 1.1f;

		TweenScale _tweener;
		bool _isActive;
		
		public override bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				if(_isActive == value)
					return;
			
				// Init must run before either tween method, since both dereference _tweener.
				Init ();
				_isActive = value;
				if(value)
				{
					EnableHighlight ();
				}
				else
				{
					DisableHighlight ();
				}
			}
		}
		
		void EnableHighlight ()
		{
			_tweener.from = Vector3.one;
			_tweener.to = Vector3.one * scaleFactor;
			// Each ping-pong leg is half the loop, so loopDuration 1 gives 0.5 s up to scaleFactor
			// and 0.5 s back.
			_tweener.duration = loopDuration / 2;
			_tweener.style = UITweener.Style.PingPong;
			_tweener.method = easing;
			_tweener.PlayForward ();
		}
		
		void DisableHighlight ()
		{
			// Starting from the current value lets a highlight cut off mid-pulse shrink smoothly
			// from wherever it is.
			_tweener.SetStartToCurrentValue ();
			_tweener.to = Vector3.one;
			_tweener.duration = disableEffectDuration;
			_tweener.style = UITweener.Style.Once;
			_tweener.method = UITweener.Method.EaseOut;
			_tweener.PlayForward ();
		}
		
		void Init ()
		{
			if (_tweener == null)
			{
				_tweener = gameObject.GetOrAddComponent <TweenScale>();
				_tweener.enabled = false;
			}
		}
	}
}
