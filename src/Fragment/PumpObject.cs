/*
 * Wraps a Pump model in a scene object that acts as a water source for the extinguishing system.
 * The pump is built lazily by InitPump, called from Start and from the Pump and WaterSource
 * getters, and uses fire-engine stats when the parent is a pre-placed fire engine. Connection
 * changes and the targeter count both feed CheckMovability, which locks the parent's
 * RestrictedMovement while the pump is in use.
 */
using Fragment.RescueMobile;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.CarrySystem; 
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment 
{
    public class PumpObject : WaterSourceObject
    {
        public int                  inputs = 1;
        public int                  outputs = 4;

        public float                maxPower = 20;
        public float                extinguishantAmount = 500;

        public bool				isFromFireEngine;

        int                         _currentTargeters;

        Pump _pump;
        /// <summary>
        /// Setting the count re-runs CheckMovability, so any value above zero blocks the parent's
        /// movement.
        /// </summary>
        public int CurrentTargeters
        {
            get { return _currentTargeters; }
            set
            {
                _currentTargeters = value;
                CheckMovability();
            }
        }

        /// <summary>
        /// True when the extinguishing system reports either side of the pump as connected or the
        /// pump flags its own input; with no running game it is false.
        /// </summary>
        public bool IsConnected()
        {
            if (AppManager.Game != null)
            {
                return AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(_pump) ||
                    AppManager.Game.ExtinguishingSystem.IsNodeInputConnected(_pump) ||
                        (_pump != null && _pump.InputConnected);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Calls InitPump first, so it can still return null while a fire-engine parent has no info
        /// or an empty tank.
        /// </summary>
        public Pump                 Pump {
            get {
                InitPump();
                return _pump;
            }
        }

        void Start()
        {
            InitPump();
        }

        protected override void OnConnectionStatusChanged()
        {
            base.OnConnectionStatusChanged();
            CheckMovability();
        }

        /// <summary>
        /// Builds only while _pump is null and reads transform.parent, so the object needs a
        /// parent. For a fire-engine parent it returns without building when FireEngineInfo is
        /// absent or tankSize is 0, leaving a later call to try again.
        /// </summary>
        void InitPump()
        {
            if (_pump == null)
            {
                float hoseLenght = 15;

                float powerMultiplier = 1;

                if (gameObject.transform.parent.GetComponent<PrePlacedFireEngine>() != null)
                {
                    isFromFireEngine = true;

                    FireEngineInfo info = gameObject.transform.parent.GetComponentInChildren<FireEngineInfo>();

                    if (info != null)
                    {
                        // cannot fire - yet!
                        if (info.tankSize == 0)
                            return;

                        // Upgrades scale the base stats: tankPower 10 with tankPowerIncrease 0.5
                        // gives maxPower 15 and powerMultiplier 1.5.
                        powerMultiplier = 1 + info.upgrades.tankPowerIncrease;

                        maxPower = info.tankPower * (1 + info.upgrades.tankPowerIncrease);
                        extinguishantAmount = info.tankSize * (1 + info.upgrades.tankCapacityIncrease);
                        hoseLenght = info.fireHoseLenght *(1 + info.upgrades.fireHoseLenghtIncrease);
                    }
                    else
                        return;
                }

                _pump = new Pump(inputs, outputs, maxPower, extinguishantAmount, isFromFireEngine, false, powerMultiplier);
                _pump.hoseLenght = hoseLenght;

                // The added ExtinguisherObject and the pump are linked both ways through
                // RelatedTool and ToolObject.
                global::ExtinguisherObject extinguisher = gameObject.AddComponent<global::ExtinguisherObject>();
                _pump.ToolObject = gameObject;
                extinguisher.RelatedTool = _pump;

                RegisterEventHandlers();
            }
        }

        /// <summary>
        /// Movement is blocked while the output is connected, the input is connected or targeters
        /// exist; here the input counts only through the pump's own flag.
        /// </summary>
        void CheckMovability()
        {
            if (transform.parent == null)
                return;

            RestrictedMovement move = transform.parent.GetComponent<RestrictedMovement>();
            if (move != null && AppManager.Game != null)
            {
                move.BlockAllMovement = (_pump != null && (AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(_pump) ||
                    _pump.InputConnected)) || CurrentTargeters > 0;
            }
        }

        public override ExtinguishantConnectionPoint WaterSource
        {
            get { return Pump; }
        }
    }
}
