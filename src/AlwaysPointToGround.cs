/*
 * Each frame, eases this object's X rotation toward a target angle while keeping its current Y and
 * Z. The target is the X it had at Start when the ladder controller reports idle or when no
 * controller is set, and zero while the ladder is busy. The blend factor is deltaTime times 5, or
 * times 10 when no controller is set.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;

public class AlwaysPointToGround : MonoBehaviour 
{
	public Transform parentRotator;
	public LadderVehicleController ladderController;
	private float originalX;
	private bool rotationInitialized;
	
	// Use this for initialization
	void Start () 
	{
		// Read once, before any easing, so the resting tilt survives later frames that overwrite
		// the rotation.
		originalX = transform.rotation.eulerAngles.x;
		rotationInitialized = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (ladderController != null && ladderController.IsIdle() && rotationInitialized == true)
		{
			var targetRot = new Vector3(originalX, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
			// Lerp with deltaTime * 5 covers a share of the remaining angle each frame. At 60 fps
			// that share is about 0.083, so the approach slows as it nears the target instead of
			// moving at a fixed speed.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(targetRot), Time.deltaTime * 5);
		}
		else if (ladderController != null && ladderController.IsIdle() == false && rotationInitialized == true)
		{
			var targetRot = new Vector3(0, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(targetRot), Time.deltaTime * 5);
		}

		else if (ladderController == null)
		{
			var localTarget = new Vector3(originalX, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(localTarget), Time.deltaTime * 10);
		}
	}
}
