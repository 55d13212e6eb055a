/*
 * Listens for unit spawns while alive. For each spawned unit whose related object has a UnitAI, it
 * adds a TaskProgressBar prefab instance as a child and points it at that AI.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;

namespace Fragment.RescueMobile.GUI
{
	public class TaskProgressBars : MonoBehaviour
	{
		public GameObject progressBarPrefab;
		
		void Awake()
		{
			UnitObject.UnitSpawned += CreateHealthBar;
		}
		
		void OnDestroy()
		{
			UnitObject.UnitSpawned -= CreateHealthBar;
		}
		void CreateHealthBar(Unit createdUnit)
		{
			UnitAI ai = createdUnit.RelatedObject.GetComponent<UnitAI>();
			if(ai != null)
			{
				GameObject go = NGUITools.AddChild(gameObject, progressBarPrefab);
				TaskProgressBar bar = go.GetComponent<TaskProgressBar>();
				bar.TargetAI = ai;
			}
		}
	}
}
