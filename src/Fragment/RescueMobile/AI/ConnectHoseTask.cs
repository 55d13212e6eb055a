/*
 * Hands the unit a new nozzle and asks the extinguishing system to hose it to the water source.
 * The task finishes or fails within Begin itself, so ActiveUpdate has nothing to do.
 */
using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

namespace Fragment.RescueMobile.AI {
	/// <summary>
    /// IUnitTask for giving the unit a nozzle and connecting it with a hose to a water source.
    /// </summary>
	public class ConnectHoseTask : AITask {

		private readonly ExtinguishantConnectionPoint _waterSource;

		public ConnectHoseTask(UnitAI performingAI, ExtinguishantConnectionPoint waterSource)
			: base(performingAI) {
				_waterSource = waterSource;
		}

		public override string TaskName {
			get { return "Connect Hose"; }
		}

		public override void Begin()
		{
			Nozzle nozzle = new Nozzle();
			nozzle.CreateToolObject(Vector3.zero, Quaternion.identity);
				
			NozzleObject nozzleObject = nozzle.ToolObject.AddComponent<NozzleObject>();
			nozzleObject.Nozzle = nozzle;

			PerformingAI.GetComponent<ObjectCarrier>().PickUp(nozzleObject);

			// If no game is running or the connection fails, the task fails but the nozzle stays
			// carried.
			if ( AppManager.Game != null && AppManager.Game.ExtinguishingSystem.CreateHoseAndConnectIt(nozzle, _waterSource) )
				Finish();

			else
				Fail();
		}

        protected override void ActiveUpdate() {}
	}
}
