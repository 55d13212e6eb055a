/*
 * Each frame, once a ParticleSystem is found, sets global Physics.gravity to the shared wind
 * vector times 9.8.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AddWindForceToRain : MonoBehaviour 
{
	private ParticleSystem _mySystem;
	
	void Start () 
	{
		_mySystem = GetComponent<ParticleSystem>();
	}
	
	void Update () 
	{
		if(_mySystem != null)
			Physics.gravity = new Vector3(MobileFoliageWind._windPower.x, MobileFoliageWind._windPower.y, MobileFoliageWind._windPower.z) * 9.8f;
		
	}
}
