/*
 * Runs a ladder vehicle's rescue as a state machine stepped in Update. The basket is lowered and
 * waits for a crew member. Each ladder motor is then driven forward in turn until the basket
 * pickup point is within 2.5 of the target. After the victim pickup the motors retract in reverse
 * order, the basket is lowered for the crew to exit, and it is raised again to Idle. Reports from
 * the basket crew recognizer move the states on at boarding and exit and abort on collisions. The
 * boarded performer's status event ends the victim wait. Sibling support movers extend during a
 * run and retract otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fragment.RescueMobile.AI
{
    public class LadderVehicleController : MonoBehaviour
    {
        /// <summary>
        /// The ordinal order is relied upon: states advance with ++, and the comparisons below
        /// pick groups of states.
        /// </summary>
        public enum State
        {
            Idle,
            LowerToPickUpFirefighter,
            WaitForFireman,// to enter basket
            RaiseBasket,
            Forward,
            PickUpVictim,
            WaitToPickupVictim,
            Backward,
            LowerBasketToGround,
            WaitForFiremanExit,// to exit baskte
            ReturnToIdle,
        }

        /// <summary>
        /// Filled in Start from the parent's children that carry a SupportMover.
        /// </summary>
        List<SupportMover> supportMovers = new List<SupportMover>();
        public System.Action StatusChanged;
        Transform currentTarget;
        /// <summary>
        /// Order matters: Forward drives them from index 0 upward, Backward from the last one
        /// reached down to 0.
        /// </summary>
        public LadderMotorBase[] ladderComponents;
        public Transform basketPickupPoint;
        int currentMotorIndex;
        public BasketLadder basketController;
        public BasketCrewRecognizer crewInBasket;
        Fragment.RescueMobile.Interaction.ActionPerformer _currentPerformer;
        Firefighter.FirefighterSpecialSkill _currentSpecialSkill;
        /// <summary>
        /// Set while a critical collision holds the basket up during final lowering; it keeps
        /// vehicle movement blocked when the run returns to Idle.
        /// </summary>
        bool errorStateOn = false;
        public Fragment.RescueMobile.DragPaths.RestrictedMovement vehicleMover;
        /// <summary>
        /// Set by a CriticalCollision report during either lowering state; cleared by the
        /// recognizer's cleared event or TryToClearErrorState.
        /// </summary>
        bool hasCriticalCollision = false;
        public LightManager lightManager;
        public GameObject ladderHighlight;
        /// <summary>
        /// Allows one cancel per run; cleared when ReturnToIdle completes.
        /// </summary>
        bool cancelCalled = false;

        /// <summary>
        /// Horizontal distance to the parent, ignoring height.
        /// </summary>
        public float OffsetFromCenter
        {
            get
            {
                Vector3 v1 = this.transform.position;
                Vector3 v2 = this.transform.parent.position;
                return Vector2.Distance(new Vector2(v1.x, v1.z), new Vector2(v2.x, v2.z));
            }
        }

        State currentState;
        public State CurrentState
        {
            get { return currentState; }
            // Every assignment fires StatusChanged, even with an unchanged value, and so does each
            // ++ on the property.
            set
            {
                currentState = value;
                if (StatusChanged != null)
                {
                    StatusChanged();
                }
            }
        }

        public bool IsIdle()
        {
            return CurrentState == State.Idle;
        }

        void Start()
        {
            ladderHighlight.SetActive(false);
            crewInBasket.onBoardStatusChanged += OnBoardStatusChanged;
            crewInBasket.criticalErrorCleared += CurrentCriticalColliderCleared;
            for (int i = 0; i < this.transform.parent.childCount; ++i)
            {
                SupportMover mover = transform.parent.GetChild(i).GetComponent<SupportMover>();
                if (mover != null)
                {
                    supportMovers.Add(mover);
                }
            }
        }
        /// <summary>
        /// Last state reported to the mission controller, compared at the end of Update.
        /// </summary>
        State _prevState;
        public void CancelDeployment()
        {
            // Idle passes this check too and goes to ReturnToIdle. Up to WaitForFireman nothing
            // has extended, so only the basket is raised. Later states retract the motors through
            // Backward.
            if (!cancelCalled && CurrentState <= State.WaitToPickupVictim)
            {
                cancelCalled = true;
                Debug.LogError("LadderVehicleController::CancelDeployment");
                if (CurrentState <= State.WaitForFireman)
                {
                    CurrentState = State.ReturnToIdle;
                }
                else
                {
                    CurrentState = State.Backward;
                }
            }
        }

        void OnDestroy()
        {
            crewInBasket.onBoardStatusChanged -= OnBoardStatusChanged;
            crewInBasket.criticalErrorCleared -= CurrentCriticalColliderCleared;
        }

        public bool CheckErrorStatus()
        {
            return errorStateOn;
        }

        public void TryToClearErrorState()
        {
            hasCriticalCollision = false;
            // Jumps to final lowering from any state; the critical flag is cleared first so that
            // state lowers instead of holding.
            CurrentState = State.LowerBasketToGround;
        }

        void CurrentCriticalColliderCleared()
        {
			hasCriticalCollision = false;
        }

        void OnBoardStatusChanged(BasketCrewRecognizer.CollisionState state, Fragment.RescueMobile.Interaction.ActionPerformer currentPerformer,int layer)
        {
            // A collision with anything outside the listed layers while lowering or driving
            // forward stops the tilt boom's monitoring and aborts the run.
            if(state == BasketCrewRecognizer.CollisionState.CollisionOther)
            {
				if(CurrentState == State.LowerToPickUpFirefighter || CurrentState == State.Forward)
				{
					if(layer == Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.Floor)
						   || layer == Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.Ground)
						   || layer == Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.TransparentFX)
							|| layer == Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.Fire)
							|| layer == Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.TouchReceiver)
							|| layer == Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.IgnoreRaycast)
					   					
					  		)
						return;


					for(int i = 0 ; i < ladderComponents.Length; ++i)
					{
						LadderTiltBoomUp tiltUp = ladderComponents[i] as LadderTiltBoomUp;
						if(tiltUp != null)
						{
							tiltUp.CriticalHit();
							break;
						}
					}
					// Of the two states allowed here, only LowerToPickUpFirefighter passes, so it
					// just raises the basket; Forward retracts instead.
					if (CurrentState <= State.LowerToPickUpFirefighter)
					{
						CurrentState = State.ReturnToIdle;
					}
					else
					{
						CurrentState = State.Backward;
					}
				}
            }

           if(state != BasketCrewRecognizer.CollisionState.CollisionOther)
            {
				if(CurrentState == State.WaitForFireman)
				{
					// The performer is only replaced while waiting for boarding; unsubscribing
					// first keeps the handler from being attached twice.
					if (_currentPerformer != null)
						_currentPerformer.StatusChanged -= currentPerformer_StatusChanged;
					_currentPerformer = currentPerformer;
					if (_currentPerformer != null)
						_currentPerformer.StatusChanged += currentPerformer_StatusChanged;
				}
				
				if(_currentPerformer != null) 
				{
					UnitAI ai = _currentPerformer.GetComponent<UnitAI>();
					ladderHighlight.SetActive(false);
					if( ai != null)
					{
						// An OperateLadder skill doubles ladder speed in Update.
						_currentSpecialSkill = ai.UnitSkill;
					}
					else Debug.LogError("LadderVehicleController::OnBoardStatusChanged - firefighter null");
				}
				else Debug.LogError("LadderVehicleController::OnBoardStatusChanged - performer null");
				
				if( CurrentState == State.WaitForFireman && state == BasketCrewRecognizer.CollisionState.CrewOnBoard)
				{
					// WaitForFireman to RaiseBasket.
					CurrentState++;
					
				}
				else if( CurrentState == State.WaitForFiremanExit && state == BasketCrewRecognizer.CollisionState.CrewExited )
				{
					_currentSpecialSkill = Firefighter.FirefighterSpecialSkill.None;
					// WaitForFiremanExit to ReturnToIdle. The performer is then released from this
					// controller and made to re-evaluate its targets and status.
					CurrentState++;
					if(_currentPerformer != null) 
					{
						_currentPerformer.StatusChanged -= currentPerformer_StatusChanged;
						_currentPerformer.ForceCheckTargets();
						_currentPerformer.GetComponent<FollowMovementTarget>().Target.ForceCheckStatus();
						_currentPerformer.ForceCheckStatus();
						_currentPerformer = null;
					}
					
					
				}
				else if(state == BasketCrewRecognizer.CollisionState.CriticalCollision)
				{
					// Critical collisions count only in the two lowering states.
					if(CurrentState == State.LowerToPickUpFirefighter || CurrentState == State.LowerBasketToGround)
						hasCriticalCollision = true;
				}
				}
            
        }

        void currentPerformer_StatusChanged()
        {
            // Ends the victim wait once the performer carries an object with a VictimObject.
            // Unlike the collision loop, this notifies every tilt motor. Backward then starts from
            // the motor index where Forward stopped.
            if(CurrentState == State.WaitToPickupVictim)
            {
                if(_currentPerformer != null)
                {
                    Fragment.RescueMobile.CarrySystem.CarriedObject obj = _currentPerformer.GetCurrentCarried();
                    if(obj != null)
                    {
                        if(obj.gameObject.GetComponent<VictimObject>() != null)
                        {
                            for (int i = 0; i < ladderComponents.Length; ++i)
                            {
                                LadderTiltBoomUp tiltUp = ladderComponents[i] as LadderTiltBoomUp;
                                if (tiltUp != null)
                                {
                                    tiltUp.TargetReached();
                                }
                            }

                            CurrentState = State.Backward;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sum of the reach of every ExtendableLadder motor plus the distance from this object to
        /// the pickup point; two ladders of 0.368 at a distance of 5 give 5.736.
        /// </summary>
        public float MaxRange()
        {
            float max = 0;
            for(int i = 0;i < ladderComponents.Length; ++i)
            {
                ExtendableLadder ladder = ladderComponents[i] as ExtendableLadder;
                if(ladder != null)
                {
                    max += ladder.MaxReach;
                }
            }
            float distToCenter = Vector3.Distance(this.transform.position, basketPickupPoint.transform.position);
           
            max += distToCenter;

            return max;
        }

        public void Deploy()
        {
            // Re-checks the stored target and only starts from Idle.
            if (!CheckForVictims(currentTarget) || CurrentState != State.Idle)
                return;
			vehicleMover.BlockAllMovement = true;
            // Tilt motors drop any old target and re-record the basket height; base rotators
            // forget their recorded yaw.
            for (int i = 0; i < ladderComponents.Length; ++i)
            {
                LadderTiltBoomUp tiltUp = ladderComponents[i] as LadderTiltBoomUp;
                if (tiltUp != null)
                {
                    tiltUp.TargetReached();
                    tiltUp.Reset();
                }
                LadderBaseRotator ladderBase = ladderComponents[i] as LadderBaseRotator;
                if (ladderBase != null)
                {
                    ladderBase.Reset();
                }
            }
            currentMotorIndex = 0;
			CurrentState = State.LowerToPickUpFirefighter;
			lightManager.SetDeploymentLights(true);
        }

        public bool CheckForVictims(Transform target)
        {
            // Stores the target only when it is more than 2.5 above the vehicle: at vehicle height
            // 0 a target at 3 is stored, one at 2 is not. The result is true if any target is
            // stored, including an earlier one.
            if (this.transform.position.y + 2.5f < target.transform.position.y)
            {
                currentTarget = target;
            }

            return currentTarget != null;
        }

		void Update () {
            float delta = Time.deltaTime;
            if(_currentSpecialSkill == Firefighter.FirefighterSpecialSkill.OperateLadder)
            {
                delta *= 2;
            }
            // Support movers extend from LowerToPickUpFirefighter through WaitForFiremanExit and
            // retract in Idle and ReturnToIdle.
            if (CurrentState >= State.LowerToPickUpFirefighter && CurrentState < State.ReturnToIdle)
            {
                for (int i = 0; i < supportMovers.Count; ++i)
                {
                    supportMovers[i].MoveForward(delta);
                }
            }
            if(CurrentState == State.ReturnToIdle || CurrentState == State.Idle)
            {
                for (int i = 0; i < supportMovers.Count; ++i)
                {
                        supportMovers[i].MoveBackwards(delta);
                }
            }


            switch (CurrentState)
			{
			case State.Idle:
				break;
			case State.LowerToPickUpFirefighter:
                    if (hasCriticalCollision)
                    {
                        basketController.Reset();
                        CurrentState = State.ReturnToIdle;
                    }
                    else
                    {
                        // DeployToGound returns false once the basket has landed.
                        if (!basketController.DeployToGound(delta, currentTarget))
                        {
                            CurrentState++;
                        }
                    }
                
				break;
			case State.WaitForFireman:
				// Shown each frame while waiting; OnBoardStatusChanged hides it once a performer
				// is found.
				ladderHighlight.SetActive(true);
				break;
			case State.RaiseBasket:
                    errorStateOn = false;
                    // Done once the tilt and slide are both back; the motor index is reset for
                    // Forward.
                    if (!basketController.RaiseToStandby(delta, currentTarget))
                {
						currentMotorIndex = 0;
						CurrentState++;
                    }
				break;
			case State.Forward:
                        if(!(ladderComponents[currentMotorIndex].MoveForward(delta,currentTarget)))
						{
							// A motor that can go no further hands over to the next. Past the last
							// one the index is stepped back so Backward starts on a valid motor.
							currentMotorIndex++;
							if(currentMotorIndex >= ladderComponents.Length)
							{
                            Debug.LogError("LadderVehicleController::Update - failed to reach victim!!!");
							CurrentState = State.Backward;
							currentMotorIndex--;
							}
						}
					
					// Reaching within 2.5 units of the target ends Forward no matter which motor
					// is running, also on the frame the last motor stopped short.
					if(Vector3.Distance(basketPickupPoint.position, currentTarget.transform.position) < 2.5f)
					{
						CurrentState = State.PickUpVictim;
					}
				break;
			case State.PickUpVictim:
					
                    if (_currentPerformer != null)
                    {
                        _currentPerformer.ForceCheckTargets();
                        _currentPerformer.ForceCheckStatus();
                        _currentPerformer.GetComponent<FollowMovementTarget>().Target.ForceCheckStatus();
                        // With a performer aboard this waits for the pickup. Without one it skips
                        // to Backward with two increments, each firing StatusChanged.
                        CurrentState++;
                    }
                    else
                    {
                        CurrentState++;
                        CurrentState++;
                    }
				break;
			case State.WaitToPickupVictim:
				break;
			case State.Backward:
			    if(!(ladderComponents[currentMotorIndex].MoveBackward(delta,currentTarget)))
					{
						// Each motor retracts until it reports done, then the previous one takes
						// over; going below index 0 moves on to final lowering.
						currentMotorIndex--;
						if(currentMotorIndex < 0)
							CurrentState++;
					}
				break;
			case State.LowerBasketToGround:
				if (hasCriticalCollision)
				{
                        // While blocked by a critical collision the basket is held up and the
                        // state does not advance.
                        errorStateOn = true;
                        basketController.RaiseToStandby(delta, currentTarget);
				} else {
						if(!basketController.DeployToGound(delta, currentTarget))
						{
							CurrentState++;
						}
					}
				break;
			case State.WaitForFiremanExit:
                    errorStateOn = false;
				break;
				
			case State.ReturnToIdle:
				if(!basketController.RaiseToStandby(delta, currentTarget))
				{
					cancelCalled = false;
					CurrentState = State.Idle;
					lightManager.SetDeploymentLights(false);
						// Vehicle movement stays blocked if the run ended in the error state.
						if(!errorStateOn)
							vehicleMover.BlockAllMovement = false;
				}
				break;
				}
            // At most one report per frame, so a state passed through within the same frame is not
            // reported; entering WaitForFiremanExit also releases the performer from the basket.
            if (_prevState != CurrentState)
            {
                MonoSingleton<MissionController>.Instance.LadderVehicleStatusChanged(CurrentState);
                if (CurrentState == State.WaitForFiremanExit && _currentPerformer != null)
                {
                    _currentPerformer.GetComponent<FollowMovementTarget>().SoftReleaseFromBasket();
                }

                _prevState = CurrentState;
            }
                        
		}

 		internal bool CanCancel () {
			// Idle is excluded here, although CancelDeployment itself would accept it.
			return CurrentState <= State.WaitToPickupVictim && CurrentState > State.Idle;
		}
                
	}
}//eof namespace Fragment.RescueMobile.AI
