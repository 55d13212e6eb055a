using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SCRIPT FOUND ON THE FIRETRUCKS THAT ARE IN RESCUE MOBILE.
/// THIS SCRIPT ALLOWS FOR THE WHEELS TO SPIN
/// 
/// </summary>
public class FindAndRotateWheels : MonoBehaviour { 
	
	
	List<Transform> tires = new List<Transform>();
	// Use this for initialization
	void Start ()
	{
		// Only direct children whose names contain "tire" or "wheel", in any case, are spun. The
		// list is built once in Start.
		for(int i = 0; i < transform.childCount; i++)
		{
			if(transform.GetChild(i).name.ToLower().Contains("tire") || transform.GetChild(i).name.ToLower().Contains("wheel"))
			{
				tires.Add(transform.GetChild(i));
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(tires.Count > 0)
        {
			//TELLS THE WHEELS TO SPIN
			for (int i = 0; i < tires.Count; i++)
			{
				// Spins at a fixed 800 degrees per second about local X, whatever the vehicle's
				// speed.
				tires[i].Rotate(new Vector3(Time.deltaTime * 800f, 0f, 0f));
			}
        }
	}
}
