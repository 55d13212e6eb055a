/*
 * Drifts a cloud across the XZ plane on a fixed random heading while its speed eases toward a
 * target speed that a coroutine redraws at random intervals.
 */
using UnityEngine;
using System.Collections;

public class CloudSystem : MonoBehaviour {

	public const float minSpeed = 0.5f;
	public const float maxSpeed = 1.0f;
	public float minRepeatRate;
	public float maxRepeatRate;
	
	public float speed = 0.75f;
	public float z;
	public float x;
	public float angle;
	float _speedUnit = 0.0001f;
	float _targetSpeed;
	float _repeatRate;

	// Use this for initialization
	void Start () {
		StartCoroutine(RandomizeNewParameters());
		
		// The integer overload of Random.Range gives a heading of 0 to 359 degrees.
		angle = Random.Range(0, 360);
		speed = Random.Range(minSpeed, maxSpeed);
	}

	IEnumerator RandomizeNewParameters(){
		while(true){
			// _repeatRate is 0 on the first pass, so the first target is drawn almost at once.
			yield return new WaitForSeconds(_repeatRate);
			_repeatRate = Random.Range(minRepeatRate, maxRepeatRate);
			_targetSpeed = Random.Range(minSpeed, maxSpeed);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Speed moves 0.0001 per frame toward the target and snaps to it when within one step, so
		// going from 0.5 to 1.0 takes 5000 frames.
		if(speed < _targetSpeed){
			if(speed + _speedUnit > _targetSpeed){
				speed = _targetSpeed;
			} else {
				speed += _speedUnit;
			}
		} else if(speed - _speedUnit < _targetSpeed){
			speed = _targetSpeed;
		} else {
			speed -= _speedUnit;
		}

		float z = speed * Mathf.Cos(angle * Mathf.Deg2Rad) * Time.deltaTime;
		float x = speed * Mathf.Sin(angle * Mathf.Deg2Rad) * Time.deltaTime;
		 
		transform.position += new Vector3(x, 0, z);
	
	}
}
