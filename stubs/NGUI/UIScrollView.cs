// Stand-in for NGUI's UIScrollView: a scrolled area whose content is not moved here; it holds its scroll bar.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;

    /// <summary>
    /// Scrolls back to the start: the scroll bar goes to 0.
    /// </summary>
    public void ResetPosition()
    {
        if (verticalScrollBar != null)
        {
            verticalScrollBar.value = 0f;
        }
    }
}
