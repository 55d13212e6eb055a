/*
 * Tilts this object about local X in a cycle driven by Update. Start records the rest angle.
 * Deploy snaps back to that angle and lowers X at 15 degrees per second until it passes
 * rotationAtMax, raises deployComplete and then holds the reached world X every frame. UnDeploy
 * raises X at 15 degrees per second back to the rest angle and stops.
 */
using UnityEngine;

public class CraneLifterController : MonoBehaviour
{
	public System.Action deployComplete;

	private enum RotationState
	{
		None	= 0,
		Deploy	= 1,
		Monitor	= 2,
		Undeploy	= 3,
	}

	private float rotationXAtDeploy;
	private float rotationAtMax;
	private float rotationToGround;

	private RotationState currentState;

	// Use this for initialization
	void Start () {
	
		rotationXAtDeploy = transform.localRotation.eulerAngles.x;
	}

	public void Deploy()
	{
		transform.localRotation = Quaternion.Euler(rotationXAtDeploy,transform.localRotation.eulerAngles.y,transform.localRotation.eulerAngles.z);
		currentState = RotationState.Deploy;
	}

	public void UnDeploy()
	{
		currentState = RotationState.Undeploy;
	}
	
	void Update()
	{
		switch(currentState)
		{
		case RotationState.None:
			break;
		case RotationState.Deploy:
			// rotationAtMax holds its default 0 in this code, so a rest X of 30 steps down toward
			// 0. One step below 0 reads back as about 359, which the check over 180 catches.
			if(transform.localRotation.eulerAngles.x > rotationAtMax)
			{
				Vector3 tempNew = transform.localRotation.eulerAngles;
				tempNew.x -= Time.deltaTime * 15.0f;

				transform.localRotation = Quaternion.Euler(tempNew);

				if( transform.localRotation.eulerAngles.x < rotationAtMax || transform.localRotation.eulerAngles.x > 180.0f )
				{
					if( deployComplete != null )
						deployComplete();
					
					
					rotationToGround = transform.rotation.eulerAngles.x;
					// Moves Deploy on to Monitor.
					currentState = currentState + 1;
				}
			}
			break;
		case RotationState.Monitor:
			// Rewrites world X each frame so the tilt stays put as the parent turns; the other
			// world axes are kept.
			Vector3 tempRot = transform.rotation.eulerAngles;
			tempRot.x = rotationToGround;
			transform.rotation = Quaternion.Euler(tempRot);
			break;
		case RotationState.Undeploy:
			// DeltaAngle gives the signed shortest gap, so rest 30 and current 359 gives -31 and X
			// keeps rising. If it is already at or past rest, nothing happens and the state stays
			// Undeploy.
			if(Mathf.DeltaAngle(rotationXAtDeploy, transform.localRotation.eulerAngles.x) < 0.0f)
			{
				Vector3 temp = transform.localRotation.eulerAngles;
				temp.x += Time.deltaTime * 15.0f;

				transform.localRotation = Quaternion.Euler(temp);

				if(Mathf.DeltaAngle(rotationXAtDeploy, transform.localRotation.eulerAngles.x) >= 0.0f)
				{
					// Snaps the overshoot from the last step to the exact rest angle.
					temp.x = rotationXAtDeploy;
					transform.localRotation = Quaternion.Euler(temp);
                    currentState = RotationState.None;
				}
			}
			break;
		}
	}
}
