/*
 * Keeps this widget's height equal to the tallest monitored widget and re-checks whenever any of
 * them changes. After a resize it asks a ChildWatcher on the parent, if there is one, to
 * reposition its table.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class WidgetHeigthMonitor : MonoBehaviour
{
	public UIWidget[] monitoredWidgets;
    UIWidget myWidget;
    ChildWatcher tableWatcher;
	void Start()
	{
        myWidget = gameObject.GetComponent< UIWidget >();
        // The object must have a parent, but the ChildWatcher is optional.
        if(transform.parent.GetComponent< ChildWatcher >() != null)
            tableWatcher = transform.parent.GetComponent< ChildWatcher >();
		if(monitoredWidgets != null)
		{
			foreach(UIWidget widget in monitoredWidgets)
			{
				widget.onChange += MonitoredHeigthChanged;
			}
		}
	}

	void OnDestroy()
	{
		foreach(UIWidget widget in monitoredWidgets)
		{
			if(widget != null)
			{
				widget.onChange -= MonitoredHeigthChanged;
			}
		}
	}

    int _previousHeigth;
	void MonitoredHeigthChanged()
	{
        int heigth = 0;

		if(monitoredWidgets != null)
		{
			foreach(UIWidget widget in monitoredWidgets)
			{
                if(widget.height > heigth)
                {
                    heigth = widget.height;
                }
			}
            // The last height starts at 0, so monitored heights 40 and 65 set this widget to 65.
            // An unchanged result skips both the resize and the reposition.
            if(_previousHeigth != heigth)
            {
                _previousHeigth = heigth;
                myWidget.height = heigth;

                if (tableWatcher != null)
                    tableWatcher.InvokeTableReposition();
            }
		}
	}
}
