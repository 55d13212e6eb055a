/*
 * Tracks the rough-terrain areas a vehicle is in, tells its FollowMovementTarget whether any
 * remain, and toggles roughEffectParent to match. Awake picks up the FollowMovementTarget on the
 * same object, and assigning MovementTarget also initializes a TireMudThrower on roughEffectParent
 * if one is present.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;
using System.Collections.Generic;

/** Holds reference to actually vehicle status **/
public class MovementTargetReference : MonoBehaviour {

	Fragment.RescueMobile.FollowMovementTarget _movementTarget;

	public Fragment.RescueMobile.FollowMovementTarget MovementTarget
	{
		get {
			return _movementTarget;
		}

		set {
			_movementTarget = value;

			// The mud thrower is initialized only at assignment, so roughEffectParent must already
			// be set when the setter runs.
			if (_movementTarget != null && roughEffectParent != null)
			{
				var mudThrower = roughEffectParent.GetComponent<TireMudThrower>();
				if (mudThrower != null)
				{
					mudThrower.Initialize(_movementTarget);
				}
			}
		}
	}

	public GameObject roughEffectParent;

	/** Holds vehicle emergency lights **/
	public LightManager lightManager;

	/** Holds currently active rough terrains the vehicle is travelling on **/
	List<RoughTerrainModifier> currentRoughEffetcs = new List<RoughTerrainModifier>();

	void Awake()
	{
		var m = GetComponent<Fragment.RescueMobile.FollowMovementTarget>();
		if (m != null)
		{
			MovementTarget = m;
		}
	}

	/** Called when vehicle enters rough terrain **/
	public void AddRoughTerrain(RoughTerrainModifier other)
	{
		if (!currentRoughEffetcs.Contains(other))
		{
			currentRoughEffetcs.Add(other);
		
			// Objects tagged SupportAmbulance skip this call; every other object needs
			// _movementTarget to be non-null here.
			if (gameObject.tag != "SupportAmbulance")
			{
				_movementTarget.MovesOnRoughTerrain((currentRoughEffetcs.Count > 0));
			}

			if (roughEffectParent != null)
			{
				roughEffectParent.gameObject.SetActive((currentRoughEffetcs.Count > 0));
			}
		}
	}

	/** Called when vehicle exits rough terrains **/
	public void RemoveRoughTerrain(RoughTerrainModifier other)
	{
		// Remove returns false for areas not in the list, so a duplicate or unknown exit changes
		// nothing.
		if (currentRoughEffetcs.Remove(other))
		{
			if (gameObject.tag != "SupportAmbulance")
			{
				_movementTarget.MovesOnRoughTerrain((currentRoughEffetcs.Count > 0));
			}

			if (roughEffectParent != null)
			{
				roughEffectParent.gameObject.SetActive((currentRoughEffetcs.Count > 0));
			}
		}
	}
}
