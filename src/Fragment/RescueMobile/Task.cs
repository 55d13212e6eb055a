using System.Collections;
using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Runs a coroutine for code that is not a MonoBehaviour: the coroutine starts at once on a
    /// shared runner object that survives scene loads. (Not System.Threading.Tasks.Task; it sits
    /// in this namespace so it does not hide that one elsewhere.)
    /// </summary>
    public class Task
    {
        private static TaskRunner _runner;

        public Task(IEnumerator routine)
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("TaskRunner");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TaskRunner>();
            }
            _runner.StartCoroutine(routine);
        }
    }

    /// <summary>
    /// The MonoBehaviour that runs the coroutines of Task.
    /// </summary>
    public class TaskRunner : MonoBehaviour
    {
    }
}
