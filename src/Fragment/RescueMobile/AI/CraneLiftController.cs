/*
 * Drives a crane that lifts an object tagged LiftableObject and sets it down again, using a state
 * machine advanced in Update. Deploy starts only from Idle with a target accepted by
 * IsValidTarget; it blocks vehicle movement and deploys the grabble base. The deployComplete
 * callback moves on to RotateTowards, which tilts the boom until it is 6 units above the target
 * and then extends the motors one by one over it. The grabble descends, grabs by reparenting the
 * target, lifts, swings back or toward a child named dropPosition, lowers the target to its
 * starting height and returns to rest. Critical collisions reported by the target pause the
 * machine.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fragment.RescueMobile.AI
{
    public class CraneLiftController : MonoBehaviour
    {
        /// <summary>
        /// Order matters: Grab, LiftGrabble, LiftHighEnough, RotateBack and Drop each advance by
        /// adding one. Support movers run forward for RotateTowards through Drop;
        /// DropToCorrectPosition sits after ReturnToIdle, so it falls outside that range.
        /// </summary>
        public enum State
        {
            Idle,
            DeployGrabble,
            RotateTowards,
            EnsureReach,
            DropGrabble,
            Grab,
            LiftGrabble,
            LiftHighEnough,
            RotateBack,
            Drop,
            ReturnToIdle,
            DropToCorrectPosition,
        }

        /// <summary>
        /// Extended in array order and retracted in reverse. Element 0 is tried as the
        /// LadderBaseRotator for the drop-position path, and the last element is pushed forward
        /// during a self collision.
        /// </summary>
        public LadderMotorBase[] ladderComponents;
        private State _currentState;
        private Transform _currentTarget;
        private Transform _currentTargetDropPosition;
        private Vector3 _currentTargetOriginalPosition;
        private Transform _currentTargetOriginalParent;
        /// <summary>
        /// In ReturnToIdle, true means the grabble is still being raised. It turns false once
        /// MoveUpward reports no more travel, and only then do the motors retract.
        /// </summary>
        private bool checkGrabble = true;

        public ExtendableLadder grabble;
        /// <summary>
        /// Counts up while motors extend and down to -1 while they retract; each step happens when
        /// the current motor reports it has finished.
        /// </summary>
        private int currentMotorIndex = 0;

        /// <summary>
        /// Filled in Start from this object's siblings. They extend while a lift runs and retract
        /// whenever the state is Idle.
        /// </summary>
        private List<SupportMover> supportMovers = new List<SupportMover>();

        public MonitorWhenTargetReached targetMonitor;
        public MonitorWhenTargetReached grabbleMonitor;
        public Fragment.RescueMobile.DragPaths.RestrictedMovement vehicleMover;

        /// <summary>
        /// Height of targetMonitor above the target. RotateTowards keeps tilting the boom while
        /// this stays below 6.
        /// </summary>
        private float _differenceOfHeigth = 0;

        /// <summary>
        /// Distance in the XZ plane only, so height is ignored. For example, (3,5,4) and a parent
        /// at (0,0,0) give 5.
        /// </summary>
        public float OffsetFromCenter
        {
            get
            {
                return Vector2.Distance( new Vector2(this.transform.position.x, this.transform.position.z), new Vector2(this.transform.parent.position.x, this.transform.parent.position.z));
            }
        }

        void Start()
        {
            this.grabbleBase.deployComplete += GrabbleDeployCOmplete;

            this.targetMonitor.TargetReached += TargetReached;
            this.grabbleMonitor.TargetReached += GrabbleTargetReached;

            // Captured before any tilt so that ReturnToIdle can blend the boom back to it.
            boomOriginalRotation = baseBoom.transform.localRotation;

            for (var i = 0; i < this.transform.parent.childCount; i++)
            {
                SupportMover mover = this.transform.parent.GetChild(i).GetComponent<SupportMover>();
                if (mover != null)
                {
                    supportMovers.Add(mover);
                }
            }
        }

        void GrabbleDeployCOmplete()
        {
            if (_currentState == State.DeployGrabble)
            {
                _currentState = State.RotateTowards;
            }
        }

        public void Deploy()
        {
            // Revalidates the target already held in _currentTarget, which an earlier
            // IsValidTarget call must have set. The call also refreshes the original parent and
            // position that Drop relies on.
            if (_currentState != State.Idle || this.IsValidTarget(_currentTarget) == false)
                return;

            // NaN means that no distance has been measured yet, so the first RotateTowards frame
            // seeds the value instead of comparing it.
            previousDistanceToTarget = float.NaN;

            currentMotorIndex = 0;
            _currentState = State.DeployGrabble;
            vehicleMover.BlockAllMovement = true;

            grabble.Reset();

            foreach (var ladderComponent in ladderComponents)
            {
                LadderTiltBoomUp boomUp = ladderComponent as LadderTiltBoomUp;
                if (boomUp != null)
                {
                    boomUp.TargetReached();
                    boomUp.Reset();
                }

                LadderBaseRotator rotator = ladderComponent as LadderBaseRotator;
                if (rotator != null)
                {
                    rotator.Reset();
                }
            }

            // Measured once here; RotateTowards keeps updating it while it tilts the boom.
            _differenceOfHeigth = targetMonitor.transform.position.y - _currentTarget.position.y;

            boomDelta = 0;

            // The base's deployComplete event, handled by GrabbleDeployCOmplete, moves
            // DeployGrabble on to RotateTowards.
            grabbleBase.Deploy();

            lightManager.SetDeploymentLights(true);
        }

        /// <summary>
        /// Adds up MaxReach of each ExtendableLadder motor, plus the current distance to the
        /// grabble monitor, plus a margin of 2. For example, ladders of 10 and 8 with the grabble 3
        /// away give 23.
        /// </summary>
        public float MaxRange()
        {
            var totalReach = 0.0f;

            foreach (var ladderComponent in ladderComponents)
            {
                ExtendableLadder ladder = ladderComponent as ExtendableLadder;

                if (ladder != null)
                {
                    totalReach += ladder.MaxReach;
                }
            }

            var distanceToGrabble = Vector3.Distance(this.transform.position, this.grabbleMonitor.transform.position);

            totalReach += (distanceToGrabble + 2);

            return totalReach;
        }

        void OnDestroy()
        {
            this.targetMonitor.TargetReached -= TargetReached;
            this.grabbleMonitor.TargetReached -= GrabbleTargetReached;
            this.grabbleBase.deployComplete -= GrabbleDeployCOmplete;
        }

        void TargetReached()
        {
        }

        void GrabbleTargetReached()
        {
            if (_currentState == State.DropGrabble)
            {
                _currentState = State.Grab;
            }
        }

        public GameObject baseBoom;
        private Quaternion boomOriginalRotation;
        private Quaternion boomRotationAfterHeigth;

        void Update()
        {
            // A collision between the carried target and the crane itself pushes the last motor
            // forward each frame. hasCriticalCollision halts all other work until a later report
            // clears it.
            if (hasCriticalCollisionSelf == true)
            {
                ladderComponents[ladderComponents.Length -1].MoveForward(Time.deltaTime, _currentTarget);
            }

            if (hasCriticalCollision == true)
                return;

            if (_currentState >= State.RotateTowards && _currentState < State.ReturnToIdle)
            {
                foreach (var mover in supportMovers)
                {
                    mover.MoveForward(Time.deltaTime);
                }
            }

            if (_currentState == State.Idle)
            {
                foreach (var mover in supportMovers)
                {
                    mover.MoveBackwards(Time.deltaTime);
                }
            }

            switch (_currentState)
            {
                case State.Idle:
                    break;
                case State.RotateTowards:
                    checkGrabble = true;
                    // Below 6 units of height, the base boom lowers its X angle by 5 degrees per
                    // second and the height is measured again. The motors extend only once the
                    // threshold is reached.
                    if (_differenceOfHeigth < 6)
                    {
                        Vector3 rot = baseBoom.transform.localRotation.eulerAngles;
                        rot.x -= Time.deltaTime*5;
                        
                        baseBoom.transform.localRotation = Quaternion.Euler(rot);
                        
                        _differenceOfHeigth = targetMonitor.transform.position.y - _currentTarget.position.y;
                    }
                    else
                    {
                        // Stored on every extension frame, so ReturnToIdle blends back from the
                        // tilt that was actually reached.
                        boomRotationAfterHeigth = baseBoom.transform.localRotation;

                        // A motor returning false has finished, so the next one moves from the
                        // following frame.
                        if (!ladderComponents[currentMotorIndex].MoveForward(Time.deltaTime, _currentTarget))
                        {
                            currentMotorIndex++;
                        }

                        // Compared in the grabble monitor's horizontal plane. For example, a
                        // target at (4,0,3) and a monitor at (0,9,0) are 5 apart.
                        Vector3 heigthCorrectedTarget = this._currentTarget.position;
                        heigthCorrectedTarget.y = grabbleMonitor.transform.position.y;
                        var difference = Vector3.Distance(heigthCorrectedTarget,grabbleMonitor.transform.position);

                        if (float.IsNaN(previousDistanceToTarget))
                        {
                            previousDistanceToTarget = difference;
                        }

                        // Stops within 0.5, or as soon as the distance grows, meaning the grabble
                        // has passed its closest point. The seeded first frame compares equal
                        // values, so growth cannot trigger then.
                        if (difference < 0.5f || previousDistanceToTarget < difference)
                        {
                            this._currentState = State.DropGrabble;
                        }

                        previousDistanceToTarget = difference;

                        // If every motor is exhausted first, the index steps back to the last
                        // valid motor so that ReturnToIdle can retract from there.
                        if (currentMotorIndex >= ladderComponents.Length)
                        {
                            Debug.LogError("CraneLiftControlle::Update - ups, target not reached, return to idle");
                            currentMotorIndex--;
                            _currentState = State.ReturnToIdle;
                            checkGrabble = true;
                        }
                    }
                    break;

                case State.EnsureReach:

                    // Tilts the current motor's parent by 5 degrees per second until the
                    // parameterless CheckGrabbleReach returns true. The grabble then drops with
                    // the index on the last motor.
                    ladderComponents[currentMotorIndex].transform.parent.Rotate(new Vector3(-Time.deltaTime * 5, 0, 0));

                    if (CheckGrabbleReach())
                    {
                        Debug.LogError("Crane can reach after tilting, drop the grabble");
                        currentMotorIndex = ladderComponents.Length - 1;
                        _currentState = State.DropGrabble;
                    }
                    break;
                case State.DropGrabble:
                    // MoveDownward returning false means the grabble can go no lower. The lift is
                    // then abandoned and the crane returns to idle, so Grab only runs when
                    // GrabbleTargetReached sets it first.
                    if (grabble.MoveDownward(Time.deltaTime, _currentTarget))
                    {
                    }
                    else
                    {
                        checkGrabble = true;
                        _currentState = State.ReturnToIdle;
                    }
                    break;
                case State.Grab:
                    // Any strap left from an earlier lift is removed before a new carcoStrap
                    // instance is added under targetMonitor.
                    if (this.currentStrap != null)
                    {
                        GameObject.Destroy(this.currentStrap);
                        this.currentStrap = null;
                    }
					
                    currentStrap = NGUITools.AddChild(this.targetMonitor.gameObject, this.carcoStrap);
					
                    // From here on, the target follows targetMonitor as the crane moves.
                    _currentTarget.transform.parent =targetMonitor.transform;
                    _currentTargetDropPosition = null;
                    // Only the first direct child named dropPosition counts. It is detached below,
                    // so it keeps its world position while the target travels.
                    for (int i = 0; i < _currentTarget.childCount; i++)
                    {
                        if (_currentTarget.GetChild(i).name == "dropPosition")
                        {
                            _currentTargetDropPosition = _currentTarget.GetChild(i);
                            break;
                        }
                    }

                    // Detaching the explosive visualization leaves it in place instead of carrying
                    // it along with the lifted target.
                    Flammable fla = _currentTarget.GetComponentInChildren<Flammable>();
                    if (fla != null && fla.explosiveVisualization != null)
                    {
                        fla.explosiveVisualization.transform.parent = null;
                    }
                    if (_currentTargetDropPosition != null)
                    {
                        _currentTargetDropPosition.parent = null;
                    }

                    _currentState = (State)((int)_currentState) + 1;

                    // The collision handler is attached for the lift and removed in Drop. The
                    // component is looked up on the target first, then among its children.
                    var ccd = _currentTarget.GetComponent<CraneCollisionDetection>();
                    if (ccd == null)
                    {
                        ccd = _currentTarget.GetComponentInChildren<CraneCollisionDetection>();
                    }
                    if (ccd != null)
                    {
                        ccd.criticalCollisionDetected += CriticalCollisionDetected;
                    }
                    break;

                case State.LiftGrabble:
                    if (grabble.MoveUpward(Time.deltaTime, _currentTarget))
                    {

                    }
                    else
                    {
                        // With a drop position, the base rotator gets RestoreAfterReset and
                        // TemporaryReset, and DropToCorrectPosition follows; without one, the
                        // state goes to LiftHighEnough.
                        if (_currentTargetDropPosition != null)
                        {
                            _currentState = State.DropToCorrectPosition;
                            LadderBaseRotator rotator = ladderComponents[0] as LadderBaseRotator;
                            if (rotator != null)
                            {
                                rotator.RestoreAfterReset();
                                rotator.TemporaryReset();
                            }
                            currentMotorIndex = 0;
                        }
                        else
                        {
                            _currentState = (State)((int)_currentState) + 1;
                        }
                    }
                    break;
                case State.LiftHighEnough:
                    // RotateBack retracts starting from the last motor.
                    currentMotorIndex = ladderComponents.Length - 1;
                    _currentState = (State)((int)_currentState) + 1;
                    break;
                case State.RotateBack:
                    // Motors retract in reverse order. Once the index passes below zero, the state
                    // moves on to Drop.
                    if(currentMotorIndex >= 0 && !ladderComponents[currentMotorIndex].MoveBackward(Time.deltaTime, _currentTarget))
                    {
                        currentMotorIndex--;
                    }

                    if (currentMotorIndex < 0)
                    {
                        _currentState = (State)((int)_currentState) + 1;
                    }
                    break;
                case State.Drop:
                    // Lowers the target until it is no higher than the Y it had when IsValidTarget
                    // recorded it.
                    if (_currentTargetOriginalPosition.y < _currentTarget.transform.position.y)
                    {
                        grabble.MoveDownward(Time.deltaTime, _currentTarget);
                    }
                    else
                    {
                        ccd = _currentTarget.GetComponent<CraneCollisionDetection>();
                        if (ccd == null)
                        {
                            ccd = _currentTarget.GetComponentInChildren<CraneCollisionDetection>();
                        }
                        if (ccd != null)
                        {
                            ccd.criticalCollisionDetected -= CriticalCollisionDetected;
                        }

                        GuiHighlightableObject highlight = _currentTarget.GetComponent<GuiHighlightableObject>();
                        if (highlight != null)
                        {
                            highlight.DisableObject();
                        }

                        // Restores the original parent and clears the tag, so IsValidTarget
                        // refuses this object from now on.
                        _currentTarget.transform.parent = this._currentTargetOriginalParent;
                        _currentTarget.transform.tag = "Untagged";
                        currentMotorIndex = ladderComponents.Length - 1;
                        checkGrabble = true;
                        _currentState = (State)((int)_currentState) + 1;

                        if (this.currentStrap != null)
                        {
                            GameObject.Destroy(this.currentStrap);
                            this.currentStrap = null;
                        }

                        MissionController.Instance.ObstacleMoved();
                    }
                    break;
                case State.ReturnToIdle:
                    // First raises the grabble fully, then retracts the motors down to index -1,
                    // then blends the boom back before unlocking vehicle movement.
                    if(checkGrabble){
                        if (grabble.MoveUpward(Time.deltaTime, _currentTarget))
                        {
                        }
                        else
                        {
                            checkGrabble = false;
                        }
                    }
                    else
                    {
                        if(currentMotorIndex >= 0 && !ladderComponents[currentMotorIndex].MoveBackward(Time.deltaTime, _currentTarget))
                        {
                            currentMotorIndex--;
                        }
                        if (currentMotorIndex < 0)
                        {
                            lightManager.SetDeploymentLights(false);
                            if (boomDelta < 1)
                            {
                                // boomDelta grows by deltaTime, so the blend back to the original
                                // boom rotation takes about one second. Deploy resets it to zero.
                                boomDelta += Time.deltaTime;
                                baseBoom.transform.localRotation = Quaternion.Lerp(boomRotationAfterHeigth, boomOriginalRotation, boomDelta);
                            }
                            else
                            {
                                vehicleMover.BlockAllMovement = false;
                                _currentState = State.Idle;
                                currentMotorIndex = 0;
                                checkGrabble = true;
                                grabbleBase.UnDeploy();

                                for (int i = 0; i < ladderComponents.Length; i++)
                                {
                                    ladderComponents[i].Reset();
                                }
                            }
                        }
                    }
                    break;
                case State.DropToCorrectPosition:
                    // Only the first motor moves, toward dropPosition. When it stops, the base
                    // rotator is restored and Drop lowers the target.
                    if (!ladderComponents[0].MoveForward(Time.deltaTime, _currentTargetDropPosition))
                    {
                        currentMotorIndex = 0;
                        LadderBaseRotator rotator = ladderComponents[0] as LadderBaseRotator;
                        if (rotator != null)
                        {
                            rotator.RestoreAfterReset();
                        }
                        _currentState = State.Drop;
                    }
                    break;
            }
        }

        /// <summary>
        /// In the current motor's horizontal plane, compares the motor-to-target distance with the
        /// motor-to-grabble-monitor distance and returns true when the target is farther. For
        /// example, target 12 and grabble 9 give true.
        /// </summary>
        private bool CheckGrabbleReach()
        {
            var heigthCorrectedTarget = this._currentTarget.position;
            heigthCorrectedTarget.y = ladderComponents[currentMotorIndex].transform.position.y;
            var movingGrabbleMonitorPosition = this.grabbleMonitor.transform.position;
            movingGrabbleMonitorPosition.y = heigthCorrectedTarget.y;

            var currentPositionDistance = Vector3.Distance(ladderComponents[currentMotorIndex].transform.position, heigthCorrectedTarget);
            var grabbleDistance = Vector3.Distance(movingGrabbleMonitorPosition,ladderComponents[currentMotorIndex].transform.position);

            return (currentPositionDistance > grabbleDistance);
        }

        /// <summary>
        /// Same comparison for a planned position: the target is flattened to moveTargetPos's
        /// height, and the grabble distance is measured from motor 0 in its own plane. target is a
        /// struct copy, so the caller's vector is unchanged.
        /// </summary>
        public bool CheckGrabbleReach(Vector3 moveTargetPos, Vector3 target)
        {
            var movingGrabbleMonitorPosition = this.grabbleMonitor.transform.position;
            movingGrabbleMonitorPosition.y = ladderComponents[0].transform.position.y;

            var grabbleDistance = Vector3.Distance(movingGrabbleMonitorPosition, ladderComponents[0].transform.position);
            target.y = moveTargetPos.y;
            return Vector3.Distance(moveTargetPos, target) > grabbleDistance;
        }

        private float previousDistanceToTarget = float.NaN;
        private float boomDelta;

        public CraneLifterController grabbleBase;
        private GameObject dummyObj;
        private bool hasCriticalCollision = false;
        private bool hasCriticalCollisionSelf = false;
        public LightManager lightManager;
        public GameObject carcoStrap;
        private GameObject currentStrap;

        /// <summary>
        /// A collider that is this crane or one of its ancestors sets the self-collision flag in
        /// any state. Other colliders set the blocking flag only during RotateBack or Drop. Each
        /// report overwrites the flag with the collided value, so a later false clears it.
        /// </summary>
        void CriticalCollisionDetected(bool collided, Collider other)
        {
            if (this.transform.IsChildOf(other.transform))
            {
                this.hasCriticalCollisionSelf = collided;
            }
            else if (_currentState == State.RotateBack || _currentState == State.Drop)
            {
                this.hasCriticalCollision = collided;
            }
        }

        internal bool IsIdle()
        {
            return (_currentState == State.Idle);
        }

        /// <summary>
        /// Only LiftableObject-tagged targets pass. An accepted one becomes the current target, and
        /// the monitors, original parent and position are recorded before the reach check, so these
        /// fields change even when the reach check then rejects it.
        /// </summary>
        internal bool IsValidTarget(Transform target)
        {
            bool isValid = false;
            if (target.tag == "LiftableObject")
            {
                isValid = true;
                this._currentTarget = target;
            }

            if (_currentTarget != null && isValid)
            {
                this.targetMonitor.target = this._currentTarget;
                this.grabbleMonitor.target = this._currentTarget;
                this._currentTargetOriginalParent = this._currentTarget.transform.parent;
                this._currentTargetOriginalPosition = this._currentTarget.transform.position;
            }

            if (isValid)
            {
                if (!this.CheckGrabbleReach())
                {
                    isValid = false;
                }
            }

            return isValid;
        }
    }
}
