/*
 * Reports contact with ground or floor colliders through GroundHit. Entering one passes false and
 * leaving one passes true, even if another such collider is still touched.
 */
using UnityEngine;
using System;
using Fragment.Utility;

public class BasketHitRecognizer : MonoBehaviour 
{
	public Action<bool> GroundHit;
	
	void OnTriggerEnter(Collider collider) 
	{
		if(collider.gameObject.layer == LayerTools.ToInt(Layer.Ground) || collider.gameObject.layer == LayerTools.ToInt(Layer.Floor))
		{
			if (GroundHit != null)
				this.GroundHit(false);
		}
	}
	
	void OnTriggerExit(Collider collider) 
	{
		if(collider.gameObject.layer == LayerTools.ToInt(Layer.Ground) || collider.gameObject.layer == LayerTools.ToInt(Layer.Floor))
		{
			if (GroundHit != null)
				this.GroundHit(true);
		}
	}
}
