/*
 * Sizes this widget to cover the whole screen in the root's virtual units, at Awake or from the
 * "Scale now" context menu.
 */
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    [RequireComponent(typeof(UIWidget))]
    public class ScaleToFitScreen : MonoBehaviour
    {
        UIWidget _widget;

        UIWidget WidgetComponent
        {
            get { _widget = _widget ?? GetComponent<UIWidget>(); return _widget; }
        }

        int ActiveHeight
        {
            get { return WidgetComponent.root.activeHeight; }
        }

        int ActiveWidth
        {
            get
            {
                Vector2 aspectRatio = NGUITools.screenSize;
                float ratio = (aspectRatio.x / aspectRatio.y);
                // Width is the root's active height times the screen aspect; for example, 720 on a
                // 1920×1080 screen gives 1280.
                return (int)(WidgetComponent.root.activeHeight * ratio);
            }
        }

        void Awake()
        {

            DoScale();
        }

        [ContextMenu("Scale now")]
        void DoScale()
        {
            WidgetComponent.width = ActiveWidth;
            WidgetComponent.height = ActiveHeight;
        }
    }
}
