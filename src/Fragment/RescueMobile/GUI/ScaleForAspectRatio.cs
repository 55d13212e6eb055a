/*
 * Rescales the NGUI root's manual height once at Start by comparing the screen aspect with
 * defaultAspect, starting from the height set on the root.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	[RequireComponent(typeof(UIRoot))]
	public class ScaleForAspectRatio : MonoBehaviour {
		
		UIRoot _uiRoot;
		float _startingHeight;
		
		public Vector2 defaultAspect = new Vector2(16, 9);
		
		
		float CurrentAspect
		{
			get { return (float)Screen.width / (float)Screen.height; }
		}
		
		void Start ()
		{
			_uiRoot = GetComponent<UIRoot>();
			_uiRoot.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;
			_startingHeight = _uiRoot.manualHeight;
			
			DoScaling();
		}
		
		void DoScaling()
		{
			float defaultAspectMultiplier = defaultAspect.x / defaultAspect.y;
			
			// Example: starting height 720, a 16:9 default and a 4:3 screen give 720 × 1.778 /
			// 1.333 = 960, so narrower screens get a taller virtual height.
			_uiRoot.manualHeight = (int)( _startingHeight * defaultAspectMultiplier / CurrentAspect);

			MenuRotator.ScaleChanged ();
		}
	}
}
