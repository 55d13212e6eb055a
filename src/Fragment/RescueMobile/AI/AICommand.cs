/*
 * Runs queued unit tasks one after another as a single task. Begin starts the first queued task,
 * and ActiveUpdate drives the current task and reacts to its status. Running out of tasks
 * completes the command. Timing mirrors the current task, and a failure or an abort discards
 * everything still queued.
 */
using System.Collections.Generic;

namespace Fragment.RescueMobile.AI {
	/// <summary>
	/// A complex task, consisting of tons of other IUnitTask, which are executed in specified order
	/// </summary>
	public class AICommand : AITask {

		private readonly Queue<IUnitTask> _tasks;
		private IUnitTask _currentTask;

		public AICommand(UnitAI performingAI)
			: base(performingAI) {
			_tasks = new Queue<IUnitTask>();
		}

		public override void Begin() {
			base.Begin();
			RunNextTask();
		}

		/// <summary>
		/// Sets _currentTask to the next queued task, or to null when the queue is empty, and
		/// reports which of the two happened.
		/// </summary>
		private bool DequeueTask() {
			var exist = _tasks != null && _tasks.Count > 0;
			_currentTask = exist ? _tasks.Dequeue() : null;

			return exist;
		}

		public override float TotalTime {
			get { return (_currentTask != null) ? _currentTask.TotalTime : 0.0f; }
			// Setting is ignored, because the value is always read from the current task.
			set {}
		}

		public override float RemainingTime {
			get { return (_currentTask != null) ? _currentTask.RemainingTime : 0.0f; }
		}

		protected override void ActiveUpdate() {
			_currentTask.Update();

			// A completed child starts the next one and a failed child fails the whole command. A
			// paused child pauses the command too, so a later Resume reaches it.
			switch(_currentTask.Status) {
				case TaskStatus.Completed:
					RunNextTask();
					break;

				case TaskStatus.Failed:
					Fail();
					AbortRemainingTasks();
					break;

				case TaskStatus.Aborted:
					Abort();
					break;

				case TaskStatus.Paused:
					base.Pause();
					break;

				default:
					break;
			}
		}


		private void RunNextTask() {
			if(DequeueTask())
				_currentTask.Begin();

			else
				Finish();
		}

		public override void Pause() {
			if( (Status == TaskStatus.Active && _currentTask == null) || (_currentTask != null && _currentTask.Status == TaskStatus.Active))
				base.Pause();
		}

		public override void Abort() {
			AbortCurrentTask();
			AbortRemainingTasks();
			base.Abort();
		}

		private void AbortRemainingTasks() {
			foreach (var t in _tasks)
				t.Abort();

			_tasks.Clear();
		}

		private void AbortCurrentTask() {
			if(_currentTask != null) {
				_currentTask.Abort();
				_currentTask = null;
			}
		}

		public override void Resume() {
			if(_currentTask != null)
				_currentTask.Resume();
			base.Resume();
		}

		public void AddTask(IUnitTask task) {
			_tasks.Enqueue(task);
		}

	}
}
