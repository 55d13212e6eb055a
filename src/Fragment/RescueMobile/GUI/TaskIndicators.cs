/*
 * Turns task-creation messages into floating text labels, one per named task, grouped under a
 * parent object for each AI beneath this transform. Each label gets a TaskIndicator, which
 * destroys it when its task ends.
 */
using System.Collections.Generic;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Messages;
using Fragment.Utility.TransformExtensions;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	public class TaskIndicators : MonoBehaviour
	{
		public GameObject labelPrefab;

        private readonly Dictionary<UnitAI, GameObject> _parents = new Dictionary<UnitAI, GameObject>(); 
		protected virtual void Start()
		{
			RegisterEventHandlers();
		}

		protected virtual void OnDestroy()
		{
			UnregisterEventHandlers();
		}

		void RegisterEventHandlers()
		{
		}

		void UnregisterEventHandlers()
		{
		}

		void HandleTaskCreatedMessage(TaskCreatedMessage message)
		{
		    // Tasks with a null or empty name get no label.
		    if (string.IsNullOrEmpty(message.Task.TaskName))
		        return;
			GameObject parent = GetParent(message.Task.PerformingAI);
			// labelPrefab must carry a UILabel for the text to be set.
			GameObject labelGO = Instantiate(labelPrefab) as GameObject;
			UILabel label = labelGO.GetComponent<UILabel>();
			label.text = message.Task.TaskName;
            labelGO.transform.Reparent(parent.transform);
		    label.AnchorToWorldObject(message.WorldTarget.gameObject, 20, 0);
		    labelGO.AddComponent<TaskIndicator>().Task = message.Task;
		}

        GameObject GetParent(UnitAI ai)
        {
            GameObject parent;
            // Groups are cached per UnitAI for this component's lifetime. An AI's first task
            // creates an empty object named after that AI, parented here and given a
            // UnitSpecificGameObject owned by the AI's unit.
            if (_parents.TryGetValue(ai, out parent))
                return parent;
            parent = new GameObject(ai.name);
            parent.transform.Reparent(transform);
            parent.AddComponent<UnitSpecificGameObject>().Owner = ai.Unit;
            _parents.Add(ai, parent);
            return parent;
        }
	}
}
