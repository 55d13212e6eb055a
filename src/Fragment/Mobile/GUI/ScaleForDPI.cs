/*
 * Sets the NGUI root's manual height from the screen height and pixel density so the UI keeps a
 * steady physical size, or from the static override scale when one is set. The live instance
 * stores itself in a static field from Awake to OnDestroy, so SetWPOverrideScale can rescale it at
 * once. Each rescale then notifies MenuRotator.
 */
using UnityEngine;

namespace Fragment.Mobile.GUI
{
	[RequireComponent(typeof(UIRoot))]
	public class ScaleForDPI : MonoBehaviour 
	{
        public static float overrideScale = 0;

		UIRoot _uiRootComponent;
		
		public float defaultDPI = 160f;

        public static ScaleForDPI instance = null;

        public float DPI
        {
            get { 
                // Unity reports 0 when the density is unknown, so this falls back to defaultDPI,
                // multiplied by overrideScale when that is positive.
                if (Screen.dpi == 0)
                {
                    return overrideScale > 0 ? overrideScale * defaultDPI : defaultDPI;
                }
                return Screen.dpi;
            }
        }
		
		int ScreenHeight
		{
			get { return Screen.height; }
		}

		UIRoot UIRoot
		{
            // Lazy setup lets ScaleScreenHeight run through SetWPOverrideScale before Start has
            // run.
            get { if (_uiRootComponent == null) InitUIRoot();
                return _uiRootComponent; }
		}
        void Awake()
        {
            instance = this;
        }
        void OnDestroy()
        {
            instance = null;
        }

		void Start () 
		{
            InitUIRoot();
			ScaleScreenHeight();
		}

        void InitUIRoot()
        {
            _uiRootComponent = GetComponent<UIRoot>();
            _uiRootComponent.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;
        }
		
		void ScaleScreenHeight()
		{
			if(UIRoot == null)
				return;
		    int scaled = 0;
            if (overrideScale == 0)
            {
                // Example: a 1080-pixel-high screen reporting 320 DPI with defaultDPI 160 gives
                // 540; in the override branch a scale of 0.5 also gives 540.
                scaled = (int)(ScreenHeight*(defaultDPI/DPI));
            } else
            {
                scaled = (int)(ScreenHeight * overrideScale);
            }
			// The result is kept within the root's minimumHeight to maximumHeight range.
			_uiRootComponent.manualHeight = Mathf.Clamp(
				scaled, 
				_uiRootComponent.minimumHeight, 
				_uiRootComponent.maximumHeight);

            MenuRotator.ScaleChanged();
		}

        public static void SetWPOverrideScale(float scale)
        {
            overrideScale = scale;
            if (instance != null)
            {
                instance.ScaleScreenHeight();
            }
        }
	}
}
