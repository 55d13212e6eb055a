namespace Fragment.RescueMobile.GUI
{
    using UnityEngine;

    /// <summary>
    /// Extensions for <see cref="UIWidget"/>
    /// </summary>
    public static class WidgetExtensions
    {
        /// <summary>
        /// Anchors to a GameObject, with an optional X or Y axis offset.
        /// </summary>
        public static void AnchorToWorldObject(this UIWidget widget, GameObject obj, int yOffset = 0, int xOffset = 0)
        {
            // Centres horizontally on the offset; for width 100 and xOffset 10, left is -40 and
            // right is 60.
            int left = xOffset - widget.width / 2;
            int right = xOffset + widget.width / 2;
            int bottom = yOffset;
            // The widget sits above the anchor point, extending upward by its own height.
            int top = yOffset + widget.height;

            widget.SetAnchor(obj, left, bottom, right, top);
        }
    }
}
