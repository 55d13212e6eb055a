/*
 * Slides one menu panel sideways into place according to the menu's current rotation. SetMeActive
 * takes that rotation and reads the panel width from MenuRotator.instance. It offsets this panel
 * by whole widths, tweens it in when it is the front panel and snaps it otherwise, and returns
 * whether it is the front panel.
 */
using Fragment.RescueMobile.GUI;
using Holoville.HOTween;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    public class MenuView : MonoBehaviour
    {
        /// <summary>
        /// Rotation at which this panel is the one shown; each IxberioStatics.menuAngle of
        /// difference from the current rotation moves the panel one panel width sideways.
        /// </summary>
        public int rotationIn3d;
        public MenuRotator.ViewStates view;
        public UIGrid gridToReposition;
        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        void Awake()
        {
            HOTween.Init();
        }

        void OnEnable()
        {
            if (gridToReposition != null)
            {
                gridToReposition.Reposition();
            }
        }

        public bool SetMeActive(int currentRotation)
        {
            if (MenuRotator.instance == null)
            {
                return false;
            }
            // place this panel on the correct place on the screen
            UIPanel panel = MenuRotator.instance.GetComponent<UIPanel>();
            if (panel != null)
            {
                int width = (int)panel.width;
                var target = this.gameObject.transform.localPosition;

                // determine position translation based on rotation
                target.x = (rotationIn3d - currentRotation)/IxberioStatics.menuAngle*width;
                // pull it back
                if (target.x >= width*2)
                {
                    // Panels two or more widths away wrap to one width off on the opposite side;
                    // for example, with a width of 1000 and an offset of 2000, x becomes -1000.
                    target.x = -width;
                }
                else if (target.x <= -(width*2))
                {
                    target.x = width;
                }

                if (currentRotation == rotationIn3d)
                {
                    HOTween.Kill(this.gameObject.transform);
                    HOTween.To(this.gameObject.transform, .5f, "localPosition", target, false, EaseType.EaseOutBack, 0);
                }
                else
                {
                    HOTween.Kill(this.gameObject.transform);
                    this.gameObject.transform.localPosition = target;
                }
            }
            else
            {
                Debug.LogError("MEnuView::SetMeActive - can't set active, panel not found");
            }
            return (currentRotation == rotationIn3d);
        }
    }
}
