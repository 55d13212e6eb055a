using Fragment.RescueMobile;
using Fragment.RescueMobile.DragPaths;
using UnityEngine;

namespace Fragment
{
	/// <summary>
	/// The object that a Fire Engine has to make it a pump
	/// </summary>
	public class PumpObjectSupportVehicle : WaterSourceObject
	{
		/// <summary>
		/// Set by InitPump when the parent carries an InvokableSupportVehicle; passed to the Pump
		/// constructor, so changing it after init has no effect.
		/// </summary>
		public bool isFromFireEngine;
		public int inputs = 1;
		public int outputs = 4;
		public float maxPower = 20;
		public float extinguishantAmount = 500;
		public bool AllowInit = false;
		public bool IsFloatingPump = false;
		//reference to the pump's logic class
		private Pump _pump;
		private int _currentTargeters;
		
		/// <summary>
		/// How many objects are currently going to the firePumpObject
		/// </summary>
		public int CurrentTargeters
		{
			get{return _currentTargeters;}
			// Every change re-evaluates whether the parent vehicle may move, so a vehicle with
			// units heading to it stays parked.
			set
			{
				_currentTargeters = value;
				CheckMovability();
			}
		}
		
		/// <summary>
		/// Is the object connected to something
		/// </summary>
		/// <returns></returns>
		public bool IsConnected()
		{
			// False whenever no game is running, even if the pump reports a connected input.
			return AppManager.Game != null && (AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(_pump) || AppManager.Game.ExtinguishingSystem.IsNodeInputConnected(_pump)
					|| (_pump != null && _pump.InputConnected));
		}		
		
		public Pump Pump
		{
			get
			{
				// Lazily creates the pump, so the first read may add an ExtinguisherObject
				// component and hook connection events; still null if AllowInit is false or the
				// vehicle has no tank.
				InitPump();
				return _pump;
			}
		}
		
		protected override void OnConnectionStatusChanged()
		{
			base.OnConnectionStatusChanged();
			CheckMovability();
		}
		
		//creates and assigns the pump with given parameters
		public void InitPump()
		{
			// Runs at most once: after the pump exists, later calls return immediately.
			if(_pump == null && AllowInit)
			{
				//if this object is on a fireEngine
				float hoseLenght = 15.0f;
				// Upgrades scale power, capacity and hose length from the FireEngineInfo; for
				// example tankPower 20 with a 0.25 power upgrade gives maxPower 25 and powerShare
				// 1.25.
				float powerShare = 1.0f;
				
				if(transform.parent.GetComponent<InvokableSupportVehicle>() != null)
				{
					isFromFireEngine = true;					
					FireEngineInfo vehicleInfo = transform.parent.GetComponentInChildren<FireEngineInfo>();
					
					//check if we already have a configuration provded by the editor
					if(vehicleInfo != null)
					{
						// A vehicle with no tank gets no pump at all, so Pump stays null for it.
						if (vehicleInfo.tankSize == 0)
                        {
							return;
						}
						powerShare = 1.0f + vehicleInfo.upgrades.tankPowerIncrease;
						maxPower = vehicleInfo.tankPower * (1.0f + vehicleInfo.upgrades.tankPowerIncrease);
						extinguishantAmount = vehicleInfo.tankSize * (1.0f + vehicleInfo.upgrades.tankCapacityIncrease);
						hoseLenght = vehicleInfo.fireHoseLenght * (1.0f + vehicleInfo.upgrades.fireHoseLenghtIncrease);
					}
					else
					{
						//in a tutorial or a mission..
						return;
					}
				}
				//create the pump
				_pump = new Pump(inputs, outputs, maxPower, extinguishantAmount, isFromFireEngine, IsFloatingPump, powerShare);
				_pump.hoseLenght = hoseLenght;
				
				//attach an extinguisher object
				global::ExtinguisherObject extObj = gameObject.AddComponent<global::ExtinguisherObject>();
				_pump.ToolObject = gameObject;
				extObj.RelatedTool = _pump;
				// Hooks into the pump's Connected and Disconnected events, so it must come after
				// _pump is assigned, since WaterSource reads Pump.
				RegisterEventHandlers();
			}
		}
		
		private void CheckMovability()
		{
			// Connection state is read from _pump only when it exists; targeters alone still
			// block movement.
			if (transform.parent == null) return;
			
			var mover = transform.parent.GetComponent<RestrictedMovement>();
			if(mover != null && AppManager.Game != null)
			{
				// The vehicle is locked while it feeds a hose, is being fed, or has units
				// travelling to it.
				mover.BlockAllMovement = (_pump != null && (AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(_pump) || _pump.InputConnected))
					 || CurrentTargeters > 0;
			}
		}

		public override ExtinguishantConnectionPoint WaterSource
		{
			get { return Pump; }
		}

	}
}
