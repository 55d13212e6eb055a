/*
 * Keeps the parent UIScrollView in step with this object's children. Whenever the child count
 * changes, and on enable, it resets the scroll view while keeping the vertical scrollbar value. It
 * also offers a delayed table reposition, counted down in Update on unscaled time.
 */
using UnityEngine;

public class ChildWatcher : MonoBehaviour {

    /// <summary>
    /// -1 never matches a real count, so the first Update with a scroll view always resets it.
    /// </summary>
    private int previousChildCount = -1;
    private UIScrollView scrollView;
    public UITable table;

    /// <summary>
    /// float.MaxValue keeps the countdown from reaching zero until InvokeTableReposition sets it;
    /// after it fires, the value stays at or below zero and Update skips it.
    /// </summary>
    private float targetRealtimeForReposition = float.MaxValue;

	void Start () {
        if (this.gameObject.transform.parent != null)
        {
            scrollView = this.gameObject.transform.parent.GetComponent<UIScrollView>();
        }
	}

    public void InvokeTableReposition()
    {
        // Repeated calls within the 0.1 s restart the delay, so a burst of calls repositions the
        // table once.
        targetRealtimeForReposition = 0.1f;
    }

    public void RepositionTable()
    {
        if (table != null)
        {
            table.Reposition();
        }
    }
	
    void OnEnable()
    {
        if (scrollView == null)
        {
            scrollView = this.gameObject.transform.parent.GetComponent<UIScrollView>();
        }

        if (scrollView != null)
        {
            // ResetPosition (NGUI function) moves the scrollview to its correct position and also moves the Slider to the right position.
            //also , hop it's not a massive performance hit.

            float scrollValue = -1.0f;

            if (scrollView.verticalScrollBar != null)
            {
                // -1 marks that no scrollbar value was read; ResetPosition moves the scrollbar, so
                // the saved value is written back afterwards.
                scrollValue = (scrollView.verticalScrollBar.value);
            }

            scrollView.ResetPosition();

            if (scrollView.verticalScrollBar != null)
            {
                if (scrollValue >= 0)
                {
                    scrollView.verticalScrollBar.value = scrollValue;
                }
            }

        }

    }

	void Update () {
	
        // countdown for the reposition
        if (targetRealtimeForReposition > 0)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0.
            targetRealtimeForReposition -= Time.unscaledDeltaTime;
            if (targetRealtimeForReposition <= 0)
            {
                RepositionTable();
            }
        }

        if (scrollView != null)
        {
            if (this.transform.childCount != previousChildCount) 
            {
                // ResetPosition (NGUI function) moves the scrollview to its correct position and also moves the Slider to the right position.
                //also , hop it's not a massive performance hit.

                float scrollValue = -1.0f;

                if (scrollView.verticalScrollBar != null)
                {
                    scrollValue = (scrollView.verticalScrollBar.value);
                }

                scrollView.ResetPosition();

                previousChildCount = this.transform.childCount;

                if (scrollView.verticalScrollBar != null)
                {
                    if (scrollValue >= 0)
                    {
                        scrollView.verticalScrollBar.value = scrollValue;
                    }
                }

            }
        }

	}

}
