/*
 * Moves a unit toward a draggable MovementTarget that it creates in Awake. Drag input is passed to
 * that target, and each Update walks the unit along the target's remaining nodes through
 * RestrictedMovement. Vehicles ramp their speed up over IxberioStatics.maxAccelerationTime and
 * start braking once the remaining path length falls below their stopping distance, while other
 * units take full speed at once. For vehicles with a tiltable engine, a tilt state machine pitches
 * the body while speeding up or braking, and HOTween tweens bring it back level. Basket methods
 * freeze movement and hide the target while a unit rides a ladder basket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fragment.RescueMobile
{
    using static Firefighter;
    using AI;
	using DragPaths;
    using Interaction;
    using SelectionSystem;
    using Utility;
    using Mobile.Input;

	[RequireComponent(typeof(RestrictedMovement))]
    public class FollowMovementTarget : MonoBehaviour, IDraggable
    {
		#region Vehicle tilting
		/// <summary>
		/// Pitch states of the tiltable engine. CheckVehicleTilt moves between Idle, Accelerating,
		/// Braking and RotatingToNormal each frame. EndRotation marks a levelling tween started at
		/// the path's end, and Update stops writing the pitch directly while it is set.
		/// TweenCompleted returns the state to Idle.
		/// </summary>
		public enum VehicleTiltState
		{
			Idle,
			Accelerating,
			Braking,
			RotatingToNormal,
			EndRotation
		}
		private VehicleTiltState currentVehicleTiltState;
		#endregion
		
		public ActionSelector actionSelector;
        public GameObject targetPrefab;
		public bool stopWhenTargetMoving;

		/// <summary>
		/// Owned by this unit: created in Awake and destroyed in OnDestroy. Its Nodes list is the
		/// path still to travel.
		/// </summary>
		private MovementTarget _movementTarget;

		public event Action StatusChanged;

		protected virtual void OnStatusChanged()
		{
			var handler = StatusChanged;
			if (handler != null) handler();
		}

		public MovementTarget Target { get { return _movementTarget; } }

		public float speed = 5f;
		/// <summary>
		/// Speed applied this frame. For vehicles it ramps from 0 up to speed and back down to 0.
		/// </summary>
		private float _currentSpeed = 0f;
		private bool _deAccelerate = false;
		/// <summary>
		/// Speed captured when braking begins. Braking subtracts deltaTime * this /
		/// maxAccelerationTime each frame, so any starting speed reaches zero in about
		/// maxAccelerationTime seconds.
		/// </summary>
		private float _deAccelerationSpeed = 0f;
		/// <summary>
		/// Remaining path length returned by the last MoveTowardsTarget call in the forward-moving
		/// branch of Update.
		/// </summary>
		private float _deAccelerationRemaining = 0f;
		private bool _isVehicle = false;
		/// <summary>
		/// Set by MovesOnRoughTerrain and applied to every movement budget in MoveTowardsTarget.
		/// </summary>
		private float _moveSpeedMultiplier = 1f;
		public bool UnitOnBasket = false;

		public float CurrentSpeed { get { return _currentSpeed; } }
        private FireEngineObject _fireEngine;
		private bool _movementDisabled = false;
		private RestrictedMovement _mover;
		private bool _isMoving = false;




		/// <summary>
		/// Looks up FireEngineObject lazily and caches it. The checks on this and gameObject use
		/// Unity's overloaded equality, so a destroyed component returns the cached value instead
		/// of calling GetComponent.
		/// </summary>
		private FireEngineObject FireEngine{ get{ 
				if (_fireEngine == null && this != null && gameObject != null)
				{
					_fireEngine = GetComponent<FireEngineObject>();
				}

				return _fireEngine;
			}
		}
		public RestrictedMovement MovementRestrictors 
		{
			get
			{
				return _mover;
			}
		}
		public bool IsBlocked
		{
			get
			{
				return _mover != null && _mover.IsBlocked;
			}
		}

        void Awake()
        {
            _mover = GetComponent<RestrictedMovement>();

			// The target starts at the unit's position and is linked to this unit's Selectable and
			// transform, so selecting or following the target refers back to this unit.
			_movementTarget = this.InstantiatePrefab<MovementTarget>(targetPrefab, false);
            _movementTarget.name = this.name + "MovementTarget";
			_movementTarget.transform.position = transform.position;
			_movementTarget.gameObject.GetOrAddComponent<SelectionSpecificObject>().Target = GetComponent<Selectable>();
			_movementTarget.FollowerTransform = transform;
			
			// Inactive children are searched too. The selector and performer are linked in both
			// directions only when both exist.
			actionSelector = _movementTarget.GetComponentInChildren<ActionSelector>(true);
			var perf = GetComponent<ActionPerformer>();
			if(perf != null && actionSelector != null)
			{
				perf.ActionSelector = actionSelector;
				actionSelector.Performer = perf;
			}

			// initialize speed from firefighter stats or engine stats, whichever is appropriate
			if(this.gameObject.GetComponent<StaffAI>()!=null)
			{
				// Firefighter speed is the base strength scaled by one plus the stored "unitStr"
				// value. For example, a base of 5 with unitStr 0.2 gives 6.
				speed = IxberioStatics.firefighterStrenghtStart * (1f + CurrencyUtility.GetFloat("unitStr"));
			}
            else
            {
                // Any unit without StaffAI is treated as a vehicle, so it gets acceleration,
                // braking and tilting in Update.
                truck_RelatedVehicleChanged();
                _isVehicle = true;
            }
        }

		public void SetMovementTargetForHeightDifferences()
		{
			if(_movementTarget != null)
			{
				// Assumes the target's actionSelector carries a VectrosityRangeIndicator.
				_movementTarget.actionSelector.GetComponent<VectrosityRangeIndicator>().SetMovementTargetForHeightDifferences();
			}
			else
			{
				Debug.LogError("FollowMovementTarget::SetMovementTargetForHeightDifferences - movement target still null");

			}
		}

		void OnDestroy() {
			// Drops the path and destroys the target object that Awake created.
			if (_movementTarget != null)
			{
				_movementTarget.DiscardPath();
				Destroy(_movementTarget.gameObject);
			}
		}

		/// <summary>
		/// Subscribes until a related vehicle is set, then unsubscribes. A unit without a
		/// PrePlacedFireEngine keeps its own speed.
		/// </summary>
		private void truck_RelatedVehicleChanged()
		{
			PrePlacedFireEngine truck = this.gameObject.GetComponent<PrePlacedFireEngine>();
			if (truck == null)
			{
				return;
			}
			if (truck.RelatedVehicle != null)
			{
                truck.RelatedVehicleChanged -= truck_RelatedVehicleChanged;
            }
            else
            {
                truck.RelatedVehicleChanged += truck_RelatedVehicleChanged;
            }

            // Speed is replaced only when the related vehicle is a FireEngine. The turn speed
            // becomes half of it, so an engine speed of 8 gives a turnSpeed of 4.
            FireEngine fe = truck.RelatedVehicle as FireEngine;
            if (fe != null)
			{
				speed = fe.GetEngineSpeed();
				RotateTowardsVelocity rotation = this.gameObject.GetComponent<RotateTowardsVelocity>();
				if (rotation != null)
				{
					rotation.turnSpeed = speed / 2.0f;
				}
			}
		}

        public bool StartDrag(Vector3 screenPosition)
        {
			// Returns false while the mission disallows movement, so no drag begins.
			if (MonoSingleton<MissionController>.Instance.allowMove)
			{
				// update selected unit whenever we start moving this movement target
				if (SelectionController.ActiveInstance.CurrentSelection != GetComponent<Selectable>())
				{
					SelectionController.ActiveInstance.CurrentSelection = GetComponent<Selectable>();
				}

				var nodes = new List<Vector3>();
				nodes.AddRange(_movementTarget.Nodes);
				// Clears the old path and moves the target back onto the unit before the target
				// starts its own drag, so the new path starts where the unit stands.
				_movementTarget.DiscardPath();
				_movementTarget.transform.position = this.transform.position;
				_movementTarget.StartDrag(screenPosition);
				_movementTarget.transform.rotation = Quaternion.Euler(Vector3.zero);
				return true;
			}
			else
			{
				return false;
			}
        }

        public void OnDragActive(Vector3 screenPosition)
        {
			if (MonoSingleton<MissionController>.Instance.allowMove)
				_movementTarget.OnDragActive(screenPosition);
        }

        public void OnDropped(Vector3 screenPosition)
        {
			if (MonoSingleton<MissionController>.Instance.allowMove)
			{
				// Ends any running tilt tween and levels the engine through TweenCompleted, so the
				// new move starts from Idle.
				if (FireEngine != null && FireEngine.tiltableEngine != null)
				{
					Holoville.HOTween.HOTween.Kill(FireEngine.tiltableEngine.transform);
				}
				TweenCompleted();

				MonoSingleton<MissionController>.Instance.UnitMoved();
				_movementTarget.OnDropped(screenPosition);
			}
        }

		/// <summary>
		/// IsMoving is true while the target is active and either stationary or
		/// stopWhenTargetMoving is off. The three branches below handle driving along the path,
		/// coasting a vehicle that still has speed, and settling at rest.
		/// </summary>
		public void Update()
		{
			// update status
			IsMoving = _movementTarget.IsActive && (_movementTarget.IsStationary || !stopWhenTargetMoving);

			// it would be nicer if this were where the MovementTarget was moved, but the changes in its position are all over the place
			if (!_movementTarget.IsStationary)
			{
				// While the target is being dragged, any current AI task is aborted every frame.
				var ai = GetComponent<UnitAI>();
				if (ai != null)
				{
					ai.AbortCurrentTask();
				}
			}

			if (IsMoving)
			{
				// On the first moving frame from rest, the siren and emergency lights start.
				if (_currentSpeed == 0f)
				{
					if (FireEngine != null)
					{
						FireEngine.PlaySiren();
						if(FireEngine.topLights != null)
						   FireEngine.topLights.EnableEmergencyLights(true);
                    }
				}
				// Assumes FireEngine is present for vehicles. During an EndRotation tween the
				// pitch is left to the tween.
				if(_isVehicle && currentVehicleTiltState!=VehicleTiltState.EndRotation && FireEngine.tiltableEngine != null)
					FireEngine.tiltableEngine.transform.localRotation = Quaternion.Euler(CheckVehicleTilt());

				var moveThisFrame = true;
				// Acceleration adds speed * deltaTime / maxAccelerationTime each frame. With speed
				// 6 and time 2 at 60 fps, that is 0.05 per frame, so full speed takes about 120
				// frames. Any overshoot is clamped to speed on the next frame.
				if (_currentSpeed < speed && _isVehicle && !_deAccelerate)
				{
					_currentSpeed += Time.deltaTime * speed / IxberioStatics.maxAccelerationTime;
					// If a levelling tween from an earlier stop is still running, it is killed and
					// reset to Idle so the acceleration tilt can start.
					if (currentVehicleTiltState == VehicleTiltState.EndRotation)
					{
						Holoville.HOTween.HOTween.Kill(FireEngine.tiltableEngine.transform);
						TweenCompleted();
					}

				}
				else
				{
					if (!_deAccelerate)
					{
						_currentSpeed = speed;
					}
					// some units can't get reverse acceleration so we add this
					if (!_isVehicle)
					{
						_currentSpeed = speed;
						MoveTowardsTarget(_currentSpeed * Time.deltaTime);
					}
					else
					{
						if (_deAccelerate)
						{
							if (_currentSpeed > 0f)
							{
								// While braking, the speed decays linearly. If the remaining path
								// grows beyond the length recorded before braking, for example
								// because the path was extended, braking is cancelled.
								_currentSpeed -= Time.deltaTime * _deAccelerationSpeed / IxberioStatics.maxAccelerationTime;
								var remainder = MoveTowardsTarget(_currentSpeed * Time.deltaTime);
								if (remainder > _deAccelerationRemaining)
								{
									_deAccelerate = false;
								}


								// At zero speed the move ends: the path is dropped and, for
								// tiltable vehicles, a levelling tween starts under EndRotation.
								if (_currentSpeed <= 0f)
								{
									_deAccelerate = false;
									moveThisFrame = false;
									_movementTarget.DiscardPath();
									if(_isVehicle && FireEngine.tiltableEngine != null)
									{
										currentVehicleTiltState=VehicleTiltState.EndRotation;
										Vector3 tiltTo = FireEngine.tiltableEngine.transform.localRotation.eulerAngles;
										tiltTo.x = 0f;
										Holoville.HOTween.HOTween.To(FireEngine.tiltableEngine.transform, 
																	IxberioStatics.maxAccelerationTime, 
																	new Holoville.HOTween.TweenParms().Prop("localRotation", tiltTo)
																									 .OnComplete(TweenCompleted)
																									 .Ease(Holoville.HOTween.EaseType.EaseOutBack)
																	);

										_deAccelerationSpeed = 0;
										_deAccelerate = false;
										moveThisFrame = false;
										_movementTarget.DiscardPath();
									}
								}
							}
							else
							{
								// Braking with no speed left ends the move and drops the path.
								_deAccelerate = false;
								moveThisFrame = false;
								_movementTarget.DiscardPath();
								
							}
						}
					}
				}

				if (moveThisFrame && !_deAccelerate)
				{
					// The stopping distance for a linear slowdown from v to 0 over t seconds is
					// v/t * t² / 2, which equals v*t/2. With v = 6 and t = 2 that is 6 units.
					// Braking starts once the remaining path is at most that distance and not
					// zero, and it captures the current speed only once.
					var deaccelerateBy = _currentSpeed / IxberioStatics.maxAccelerationTime;
                    var deaccelerationStartDistance = deaccelerateBy * (IxberioStatics.maxAccelerationTime * IxberioStatics.maxAccelerationTime) * 0.5f; // s = 1/2 * v * t
					_deAccelerationRemaining = MoveTowardsTarget(_currentSpeed * Time.deltaTime);

					if (_deAccelerationRemaining <= deaccelerationStartDistance && _deAccelerationRemaining != 0f)
					{
						if (_deAccelerationSpeed == 0f)
						{
							_deAccelerationSpeed = _currentSpeed;
						}
						_deAccelerate = true;
					}
					else if (_deAccelerationRemaining <= 0.25f)
					{
						// Within 0.25 units of the end, a vehicle with a tiltable engine levels
						// out and drops the rest of the path.
						if(_isVehicle && FireEngine.tiltableEngine != null)
						{
							currentVehicleTiltState=VehicleTiltState.EndRotation;
							Vector3 tiltTo = FireEngine.tiltableEngine.transform.localRotation.eulerAngles;
							tiltTo.x = 0f;

							Holoville.HOTween.HOTween.To(FireEngine.tiltableEngine.transform,
														IxberioStatics.maxAccelerationTime,
														new Holoville.HOTween.TweenParms().Prop("localRotation", tiltTo)
																						 .OnComplete(TweenCompleted)
																						 .Ease(Holoville.HOTween.EaseType.EaseOutBack)
														);
							
							_deAccelerationSpeed = 0;
							_deAccelerate = false;
							moveThisFrame = false;
							_movementTarget.DiscardPath();									
						}
						
					} 
					else if (!_deAccelerate)
					{
						// When the unit is far from the end, the captured braking speed is cleared
						// so the next braking phase captures a fresh value.
						_deAccelerationSpeed = 0;
						_deAccelerate = false;
					}
				}
			}
			else if (_currentSpeed > 0f && _isVehicle)  // continue moving if we have any speed left
			{
				// Coasting: IsMoving has turned false but the vehicle still has speed. It keeps
				// following the remaining nodes while the speed decays over maxAccelerationTime,
				// and the state is cleared once the speed reaches zero.
				if(_deAccelerationSpeed == 0f)
				{
					_deAccelerationSpeed = _currentSpeed;
				}
				
				_currentSpeed -= (Time.deltaTime * _deAccelerationSpeed)/IxberioStatics.maxAccelerationTime;
				
				if(_currentSpeed > 0f)
				{
					MoveTowardsTarget(_currentSpeed * Time.deltaTime);
				}
				else
				{
					_deAccelerationSpeed =0 ;
					_currentSpeed = 0f;
					_deAccelerate = false;
				} 
			}
			else if (!_deAccelerate)
			{
				// At rest the emergency lights go off and speed state is cleared. The
				// RotatingToNormal guard keeps the levelling tween from restarting every frame.
				if (FireEngine != null)
				{
					if(FireEngine.topLights != null)
					   FireEngine.topLights.EnableEmergencyLights(false);
				}

				// tilt back to normal
				if (FireEngine != null && FireEngine.tiltableEngine != null)
				{
					if (FireEngine.tiltableEngine.transform.localRotation.eulerAngles.x != 0f && currentVehicleTiltState != VehicleTiltState.RotatingToNormal)
					{
						var tiltTo = FireEngine.tiltableEngine.transform.localRotation.eulerAngles;
						tiltTo.x = 0f;
						currentVehicleTiltState = VehicleTiltState.RotatingToNormal;
						Holoville.HOTween.HOTween.To(FireEngine.tiltableEngine.transform,
													IxberioStatics.maxAccelerationTime,
													new Holoville.HOTween.TweenParms().Prop("localRotation", tiltTo)
																					 .OnComplete(TweenCompleted)
																					 .Ease(Holoville.HOTween.EaseType.EaseOutBack)
													);
						
					}
				}
				
				_deAccelerate = false;
				_currentSpeed = 0f;
				_deAccelerationSpeed = 0f;
			}
		}

		/// <summary>
		/// Returns this frame's engine angles and assumes FireEngine.tiltableEngine exists.
		/// eulerAngles reads in [0,360), so a nose-down pitch of -max reads as 360-max.
		/// Accelerating steps toward 360-max, Braking toward +max, and RotatingToNormal toward 0.
		/// The step is max * deltaTime * maxAccelerationTime, so max 5 and time 2 at 60 fps gives
		/// about 0.167° per frame.
		/// </summary>
		private Vector3 CheckVehicleTilt()
		{
			if (_deAccelerate)
			{
				if (currentVehicleTiltState != VehicleTiltState.Braking)
				{
					if (FireEngine.tiltableEngine.transform.localRotation.eulerAngles.x != IxberioStatics.maxTiltOnChnageOfSpeed)
					{
						currentVehicleTiltState = VehicleTiltState.Braking;
					}
				}
			}
			else
			{
				// Below full speed, the acceleration tilt starts only from Idle, and any running
				// tween is forcibly finished first.
				if (_currentSpeed < speed)
				{
					if (currentVehicleTiltState == VehicleTiltState.Idle)
					{
						if (FireEngine.tiltableEngine.transform.localRotation.eulerAngles.x != (360f - IxberioStatics.maxTiltOnChnageOfSpeed))
						{
							Holoville.HOTween.HOTween.Kill(FireEngine.tiltableEngine.transform);
							TweenCompleted();
							currentVehicleTiltState = VehicleTiltState.Accelerating;
						}
					}
				}
				else if (_currentSpeed == speed)
				{
					if (FireEngine.tiltableEngine.transform != null)
					{
						if (FireEngine.tiltableEngine.transform.localRotation.eulerAngles.x != 0f && currentVehicleTiltState != VehicleTiltState.RotatingToNormal)
						{
							currentVehicleTiltState = VehicleTiltState.RotatingToNormal;

						}
					}
				}
			}

			Vector3 tiltTo = FireEngine.tiltableEngine.transform.localRotation.eulerAngles;
			switch (currentVehicleTiltState)
			{
				case VehicleTiltState.Idle:

					break;
				case VehicleTiltState.Accelerating:
					if (tiltTo.x == 0f)
					{
						// From level the value goes slightly negative. Quaternion.Euler accepts
						// this, and the next read comes back near 360, which the following branch
						// then steps down and clamps at 360-max.
						tiltTo.x = tiltTo.x - (IxberioStatics.maxTiltOnChnageOfSpeed * Time.deltaTime) * IxberioStatics.maxAccelerationTime;
					}
					else if (tiltTo.x > 360f - IxberioStatics.maxTiltOnChnageOfSpeed)
					{
						tiltTo.x = tiltTo.x - (IxberioStatics.maxTiltOnChnageOfSpeed * Time.deltaTime) * IxberioStatics.maxAccelerationTime;
						if (tiltTo.x < 360f - IxberioStatics.maxTiltOnChnageOfSpeed)
						{
							tiltTo.x = 360f - IxberioStatics.maxTiltOnChnageOfSpeed;
						}
					}
					else
					{
						tiltTo.x = 360f - IxberioStatics.maxTiltOnChnageOfSpeed;
					}
					break;
				case VehicleTiltState.Braking:
					if (tiltTo.x >= 360f - IxberioStatics.maxTiltOnChnageOfSpeed)
					{
						// From the nose-down side, adding the step can pass 360. The next read
						// wraps to a small value, which the following branch raises and clamps at
						// +max.
						tiltTo.x = tiltTo.x + (IxberioStatics.maxTiltOnChnageOfSpeed * Time.deltaTime) * IxberioStatics.maxAccelerationTime;
					}
					else if (tiltTo.x < IxberioStatics.maxTiltOnChnageOfSpeed)
					{
						tiltTo.x = tiltTo.x + (IxberioStatics.maxTiltOnChnageOfSpeed * Time.deltaTime) * IxberioStatics.maxAccelerationTime;
						if (tiltTo.x > IxberioStatics.maxTiltOnChnageOfSpeed)
						{
							tiltTo.x = IxberioStatics.maxTiltOnChnageOfSpeed;
						}
					}
					else
					{
						tiltTo.x = IxberioStatics.maxTiltOnChnageOfSpeed;
					}
					break;
				case VehicleTiltState.RotatingToNormal:
					if (tiltTo.x >= 360f - IxberioStatics.maxTiltOnChnageOfSpeed)
					{
						// Here the value is at least 360-max, so after the step it is still above
						// 0 and is set straight to 0. From the other side, the pitch steps down
						// and clamps at 0, including on wrap.
						tiltTo.x = tiltTo.x + (IxberioStatics.maxTiltOnChnageOfSpeed * Time.deltaTime);
						if (tiltTo.x > 0f)
						{
							tiltTo.x = 0f;
						}
							
					}
					else if (tiltTo.x > 0f)
					{
						tiltTo.x = tiltTo.x - (IxberioStatics.maxTiltOnChnageOfSpeed * Time.deltaTime) * IxberioStatics.maxAccelerationTime;
						if (tiltTo.x < 0f || tiltTo.x >= 360f - IxberioStatics.maxTiltOnChnageOfSpeed)
						{
							tiltTo.x = 0f;
						}
					}
					break;
				default:
					break;
			}
			return tiltTo;
		}

		/// <summary>
		/// Stops at once without coasting and drops the path. A level engine is first snapped to
		/// -max pitch and then tweened back to 0. Any other pitch is tweened from where it is.
		/// </summary>
		public void EmergencyStop()
		{
			_currentSpeed = 0;
			_movementTarget.DiscardPath();
			if (FireEngine != null && FireEngine.tiltableEngine != null)
			{
				Vector3 tiltTo = FireEngine.tiltableEngine.transform.localRotation.eulerAngles;
				if (tiltTo.x == 0f)
				{
					tiltTo.x = tiltTo.x - (IxberioStatics.maxTiltOnChnageOfSpeed);
					FireEngine.tiltableEngine.transform.localRotation = Quaternion.Euler(tiltTo);
					tiltTo.x = 0f;
					currentVehicleTiltState = VehicleTiltState.RotatingToNormal;
					Holoville.HOTween.HOTween.To(FireEngine.tiltableEngine.transform,
								IxberioStatics.maxAccelerationTime,
								new Holoville.HOTween.TweenParms().Prop("localRotation", tiltTo)
																 .OnComplete(TweenCompleted)
																 .Ease(Holoville.HOTween.EaseType.EaseOutBack)
								);
				}
				else
				{
					tiltTo.x = 0f;
					currentVehicleTiltState = VehicleTiltState.RotatingToNormal;
					Holoville.HOTween.HOTween.To(FireEngine.tiltableEngine.transform,
								IxberioStatics.maxAccelerationTime,
								new Holoville.HOTween.TweenParms().Prop("localRotation", tiltTo)
																 .OnComplete(TweenCompleted)
																 .Ease(Holoville.HOTween.EaseType.EaseOutBack)
								);
				}
			}
		}

		/// <summary>
		/// Used both as the tween completion callback and to force-finish a killed tween. Without a
		/// tiltable engine, the tilt state is left unchanged.
		/// </summary>
		private void TweenCompleted()
		{
			if (FireEngine != null && FireEngine.tiltableEngine != null)
			{
				Vector3 tiltTo = FireEngine.tiltableEngine.transform.localRotation.eulerAngles;
				tiltTo.x = 0f;
				FireEngine.tiltableEngine.transform.localRotation = Quaternion.Euler(tiltTo);
				currentVehicleTiltState = VehicleTiltState.Idle;
			}
		}

		/// <summary>
		/// Spends the budget along the nodes, since MoveTowards returns the distance it used. A
		/// node counts as reached within 0.001. The loop stops when the budget runs out, the target
		/// is inactive, the next node is invalid, or the mover is blocked. The return value is the
		/// remaining path length: with the unit at 0 and nodes at 3 and 7 on a line, it returns 7.
		/// While movement is disabled it returns 0.
		/// </summary>
		private float MoveTowardsTarget(float maxMove)
		{
			if (_movementDisabled)
			{
				return 0f;
			}

			// modify max move by the terrain speed multiplier
			maxMove *= _moveSpeedMultiplier;

			while (maxMove > 0.001 && _movementTarget.IsActive && _movementTarget.NextNode.IsValid())
			{
				maxMove -= _mover.MoveTowards(_movementTarget.NextNode, maxMove);

				if (Vector3.Distance(transform.position, _movementTarget.NextNode) < 0.001f)
				{
					_movementTarget.NodeReached();
				}

				if (_mover.IsBlocked)
				{
					break;
				}
			}

			float result = 0.0f;
			List<Vector3> nodes = new List<Vector3>();
			nodes.AddRange(_movementTarget.Nodes);
			for (int i = 0; i < nodes.Count; i++)
			{
				if (i == 0)
				{
					result += Vector3.Distance(_mover.transform.position, nodes[i]);
				}
				else
				{
					result += Vector3.Distance(nodes[i - 1], nodes[i]);
				}
			}

			// This can raise StatusChanged from inside Update.
			IsMoving = !_mover.IsBlocked;
			return result;
		}

		public bool IsMovingSlowlyEnough
		{
			get
			{
				// Treated as slow enough when the unit is not moving or when CurrentSpeed is below
				// 0.5.
				if (!IsMoving)
					return true;
				if (CurrentSpeed < 0.5f)
					return true;
				return false;
			}
		}

		public bool IsMoving
		{
			get { return _isMoving; }
			set
			{
				// StatusChanged fires only on an actual change.
				if (_isMoving == value)
					return;

				_isMoving = value;
				OnStatusChanged();
			}
		}

        public void MovesOnRoughTerrain(bool isOnRough)
        {
            // Rough terrain quarters the movement budget, so speed 8 moves 2 units per second.
            // Units with the RoughTerrain skill, and vehicles whose cached engine has engineId 3,
            // keep a multiplier of 1.
            _moveSpeedMultiplier = isOnRough ? 0.25f : 1f;

			UnitAI ai = GetComponent<UnitAI>();
			if(ai != null && ai.UnitSkill == FirefighterSpecialSkill.RoughTerrain)
			{
				_moveSpeedMultiplier = 1f;
			}

			if(_isVehicle && _fireEngine != null && _fireEngine.engineId == 3 ) // offroad vehicles are not affected
			{
				_moveSpeedMultiplier = 1f;
			}
        }

		#region basket stuff
		/// <summary>
		/// Stops the unit, disables movement and hides the target, parked on the unit. This needs
		/// RotateTowardsVelocity on the unit and VectorPointsPathDisplay on the selector's parent,
		/// since their enabled flags are set directly.
		/// </summary>
		public void UnitIsInLadderBasket()
		{
			UnitOnBasket = true;
			EmergencyStop();
			_movementDisabled = true;
			this._mover.BlockAllMovement = true;
			this._movementTarget.gameObject.SetActive(false);
			this._movementTarget.transform.parent = transform;
			this._movementTarget.transform.localPosition = Vector3.zero;
			this.gameObject.GetComponent<RotateTowardsVelocity>().enabled = false;
			this.actionSelector.gameObject.SetActive(false);
			this.actionSelector.transform.parent.GetComponent<VectorPointsPathDisplay>().enabled = false;
		}

		public void SoftReleaseFromBasket()
		{
			// Re-enables movement and unparents the target, but leaves UnitOnBasket set.
			this._movementDisabled = false;
			this._mover.BlockAllMovement = false;
			this._movementTarget.gameObject.SetActive(true);
			this.gameObject.GetComponent<RotateTowardsVelocity>().enabled = true;
			this.actionSelector.gameObject.SetActive(true);
			this._movementTarget.transform.parent = null;
			this.actionSelector.transform.parent.localScale = new Vector3(1f, 1f, 1f);
			this.actionSelector.transform.parent.GetComponent<VectorPointsPathDisplay>().enabled = true;
			_movementTarget.DiscardPath();
		}

		public void ReleaseUnitFromBasket()
		{
			// Clears UnitOnBasket and re-enables movement, but leaves the target parented to the
			// unit.
			UnitOnBasket = false;
			this._movementDisabled = false;
			this._mover.BlockAllMovement = false;
			this._movementTarget.gameObject.SetActive(true);
			this.gameObject.GetComponent<RotateTowardsVelocity>().enabled = true;
			this.actionSelector.gameObject.SetActive(true);
			this.actionSelector.transform.parent.localScale = new Vector3(1f, 1f, 1f);
			this.actionSelector.transform.parent.GetComponent<VectorPointsPathDisplay>().enabled = true;
			_movementTarget.DiscardPath();
		}

		public bool GetBasketStatus()
		{
			return UnitOnBasket;
		}
		#endregion
	}
}
