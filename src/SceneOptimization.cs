/*
 * Merges this object's static child meshes for static batching once, on wake.
 */
using UnityEngine;

public class SceneOptimization : MonoBehaviour
{
	void Awake() 
	{
		StaticBatchingUtility.Combine(gameObject);
	}
}
