/*
 * On Awake sets the attached camera's event mask to 0, so no layer receives its mouse events.
 */
using UnityEngine;

public class SetLayerMaskToZero : MonoBehaviour 
{
	void Awake () 
	{
		camera.eventMask = 0;
	}
}
