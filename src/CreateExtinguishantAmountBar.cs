/*
 * At Start, instantiates the ExtinguishantAmountBar prefab from Resources and links its bar script
 * to this object's FireEngineInfo. The bar is moved under the object tagged MainUIRoot and
 * anchored beside this object, and the instance is destroyed together with this component.
 */
using UnityEngine;
using Fragment.Utility.TransformExtensions;

public class CreateExtinguishantAmountBar : MonoBehaviour 
{
	GameObject _extinguishantAmountDisplay;
	
	// Use this for initialization
	void Start () 
	{
		var resource = Resources.Load("Prefabs/GUI/ExtinguishantAmountBar") as GameObject;
		this._extinguishantAmountDisplay = GameObject.Instantiate(resource) as GameObject;
		
		var script = this._extinguishantAmountDisplay.GetOrAddComponent<Fragment.RescueMobile.GUI.ExtinguishantAmountBar>();
		script.fireEngine = this.GetComponent<Fragment.RescueMobile.FireEngineInfo>();
		var mainRoot = GameObject.FindGameObjectWithTag("MainUIRoot");
		script.transform.Reparent(mainRoot.transform);
		var widget = this._extinguishantAmountDisplay.GetComponent<UIWidget>();
		
		// Anchors put the bar 50 units to the right of this object, vertically centred. For a
		// 100x20 widget this gives left 50, right 150, bottom -10 and top 10.
		var center = 50;
		var verticalCenter = -widget.height / 2;
		
		var left = center;
		var right = center + widget.width;
		
		widget.SetAnchor(this.gameObject, left, verticalCenter, right, verticalCenter + widget.height);
	}
	
	void OnDestroy()
	{
		GameObject.Destroy(this._extinguishantAmountDisplay);
	}
}
