/*
 * Scene component that wraps a Unit. Assigning CurrentUnit stores the unit and raises the static
 * UnitSpawned event. IsVisible and DrawObject switch every renderer, collider and the projector
 * under the object at once. The AI accessor finds the UnitAI on the same object and caches it.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;
using System;

public class UnitObject : MonoBehaviour 
{
	#region Fields
	protected Unit _unit;

	protected ParticleSystem _selectedSystem;
	Transform _selectionIndicator;
	private const string SelectedEffectName = "SelectedEffect";
	private const string SelectionIndicatorName = "selectioncircle";
	
	protected CharacterController _controller;

	UnitAI _ai;
	bool _isVisible;
	#endregion


	#region Events
	/// <summary>
	/// Static, so one subscription hears spawns from every UnitObject; it fires on each CurrentUnit
	/// assignment, null included.
	/// </summary>
	public static event Action<Unit> UnitSpawned;
	#endregion


	#region Properties
	public UnitAI AI 
	{
		get
		{
			// GetComponent runs only while the cache is null, so later reads reuse the stored
			// component.
			_ai = _ai ?? GetComponent<UnitAI>();
			return _ai;
		}
	}

	public bool IsVisible 
	{
		get 
		{
			return _isVisible;
		}
		set
		{
			_isVisible = value;
			DrawObject(value);
		}
	}
	#endregion


	#region Unity loop
	protected virtual void Awake() {InitObject();}
	#endregion


	#region Methods
	void InitObject() {}

	public virtual Unit CurrentUnit 
	{
		get 
		{
			return _unit;
		}
		set 
		{
			_unit = value;

			if(UnitSpawned != null) 
			{
				UnitSpawned(value);
			}
		}
	}
	
	public Vector3 Position 
	{
		get 
		{
			return transform.position;
		}
		set 
		{
			transform.position = value;
		}
	}

	public virtual void DrawObject(bool doDraw) 
	{
		_isVisible = doDraw;
	    SetUnitActive(doDraw, transform);
	    // Passing true includes inactive children, so parts that are switched off are toggled too.
	    foreach(var renderer in GetComponentsInChildren<Renderer>(true)) 
		{
			renderer.enabled = doDraw;
	    }
	    foreach(var col in GetComponentsInChildren<Collider>(true)) 
		{
	        col.enabled = doDraw;
	    }
		
	    // Expects a Projector somewhere below this object.
	    GetComponentInChildren<Projector>().enabled = doDraw;
	}
	
	static void SetUnitActive(bool doDraw, Transform t) 
	{
	    if (t.renderer != null) 
		{
			t.renderer.enabled = doDraw;
	    }
	    if (t.collider != null) 
		{
	        t.collider.enabled = doDraw;
	    }
	}
	
	public void UnitSelected()
	{
	}
	
	public void UnitDeselected()
	{
	}
	
	void SetColor (Color color)
	{
		if (renderer != null)
		{
			renderer.material.color = color;
		}
		// Iterating a Transform yields only direct children, so deeper descendants keep their old
		// color.
		foreach(Transform child in transform)
		{
			if (child.renderer != null)
			{
				child.renderer.material.color = color;
			}
		}
	}
	#endregion
}
