// Stand-in for NGUI's UISlider: a progress bar that a horizontal drag on it moves.
using UnityEngine;

public class UISlider : UIProgressBar
{
    /// <summary>
    /// A drag by delta screen pixels moves the value by the same share of the bar's width.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        UIWidget bar = backgroundWidget != null ? backgroundWidget : foregroundWidget;
        if (bar == null)
        {
            bar = GetComponent<UIWidget>();
        }
        if (bar == null || bar.width <= 0)
        {
            return;
        }
        float units = delta.x * UIRoot.GetPixelSizeAdjustment(gameObject);
        value = mValue + units / bar.width;
    }
}
