/*
 * Treats an object's Fire component as a burnable item: Mass reads and writes the fire's health,
 * and IsBurning comes from the fire. Awake records the starting mass and registers the object with
 * FireManager.
 */
using UnityEngine;
using Fragment.RescueMobile;
using Fragment.RescueMobile.FireSimulation;
using Fragment.Utility;

public class FlammableObject : WarmableObject
{
	public bool dontCountInScore = false;

	public float Mass
	{
		get { return Fire.Health; }
		set { Fire.Health = value; }
	}

	public Vector3 Position
	{
		get { return transform.position; }
	}

	public bool IsBurning
	{
		get { return Fire.IsBurning; }
	}

	public float OriginalMass { get; private set; }

	private Fire _fireComponent;
	private Fire Fire
	{
		// Looks up the Fire on first use and reuses it after that.
		get { return _fireComponent ?? (_fireComponent = GetComponent<Fire>()); }
	}

	protected virtual void Awake()
	{
		OriginalMass = Mass;

		FireManager.Instance.flammableObjects.Add(this);
		gameObject.layer = LayerTools.ToInt(Layer.Fire);

	    if (collider != null)
	        collider.isTrigger = true;
	}
}
