/*
 * A path follower for vehicles that will not move while the vehicle's pump output is connected in
 * the game's extinguishing system. The output is looked up lazily from the VehicleObject's current
 * unit and then cached. Each read of CanMove recomputes the flag, and writing it through the base
 * setter also stops any ongoing movement.
 */
namespace Fragment.RescueMobile.AI
{
    public class VehiclePathFollower : HOTweenPathFollower
    {
        private ExtinguishantConnectionPoint _output;
        /// <summary>
        /// Cached after the first non-null result. While no VehicleObject is present it stays null
        /// and is looked up again on every read. The cast expects the current unit to be a Vehicle.
        /// </summary>
        private ExtinguishantConnectionPoint MyOutput
        {
            get
            {
                if (_output != null)
                {
                    return _output;
                }
                var unitObject = GetComponent<VehicleObject>();
                if (unitObject != null)
                {
                    _output = ((Vehicle)unitObject.CurrentUnit).AssociatedPump;
                }
                return _output;
            }
        }

        public override bool CanMove
        {
            get
            {
                // Without a running game, the last stored value is returned unchanged. Writing
                // through base.CanMove means a mere read can stop movement once the output has
                // become connected.
                if (AppManager.Game != null)
                {
                    base.CanMove = !AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(MyOutput);
                }

                return base.CanMove;
            }
            set
            {
                base.CanMove = value;
            }
        }


        protected void Start()
        {
            RegisterEventHandlers();
        }


        protected void OnDestroy()
        {
            UnregisterEventHandlers();
        }


        private void RegisterEventHandlers()
        {
        }


        private void UnregisterEventHandlers()
        {
            // do nothing
        }


        private void HandleHoseConnected(HoseConnectedMessage hoseConnectedMessage)
        {
            if (MyOutput != null && hoseConnectedMessage.Output == MyOutput)
            {
                CanMove = false;
            }
        }
    }
}
