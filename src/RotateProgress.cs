/*
 * Spins the object about z by 20 degrees per second in the negative direction, starting from zero
 * rotation each time it is enabled.
 */
using UnityEngine;

public class RotateProgress : MonoBehaviour {

	void Update () {
		transform.Rotate(new Vector3(0, 0, -Time.deltaTime * 20));
	}

	void OnEnable()
	{
		transform.rotation = Quaternion.Euler(Vector3.zero);
	}
}
