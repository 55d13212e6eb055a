/*
 * Drives a firefighter's health from the heat it receives and handles its collapse. Health becomes
 * one minus temperature over the burn limit. Reaching the pass-out limit starts Collapse, which
 * strips the unit's player controls at once. After a random collapse animation the unit becomes a
 * victim object and this component is removed. Tool changes anchor or free the unit's movement.
 */
using System;
using System.Collections;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.FireSimulation;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// AI behaviour class for firefighter unit. See AI for more
    /// </summary>
    public class StaffAI : UnitAI
    {
        public AnimationClip[] collapseAnimations;
        public FireFighter_audio commandAudio;
        public Nozzle_audio hoseAudio;
        private float _unitBurnLimit = IxberioStatics.firefighterBurnLimitStart;
        private FollowMovementTarget movementTarget;

        public StaffAI()
        {
        }

        public Staff StaffMember
        {
            get { return Unit as Staff; }
        }

        public BaseTool CurrentTool
        {
            get { return StaffMember.CurrentTool; }
        }

        public event Action<float> BurnMassChanged;

        protected override void Awake()
        {
            base.Awake();

            var anim = GetComponentInChildren<Animation>();
            // Registers each collapse clip on the child Animation under its own name, which is how
            // Collapse later cross-fades to it.
            foreach (var clip in collapseAnimations)
                anim.AddClip(clip, clip.name);

            movementTarget = GetComponent<FollowMovementTarget>();
        }

        protected override void Start()
        {
            base.Start();

            // The stored unitBL value scales the base limit, so unitBL 0.5 makes the limit 1.5
            // times the starting one.
            _unitBurnLimit = (CurrencyUtility.GetFloat("unitBL") + 1) *
                             IxberioStatics.firefighterBurnLimitStart;
            GetComponentInChildren<HeatReceiver>().HeatChanged += HandleHeatChanged;

            RegisterEventHandlers();
        }

        protected virtual void OnDestroy()
        {
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            // ToolChanged is a static event on Staff, so removing the handler first keeps it from
            // being attached twice.
            UnregisterEventHandlers();

            Staff.ToolChanged += HandleToolStatusChanged;
        }

        private void HandleToolStatusChanged(Staff staff, BaseTool tool)
        {
            // Every StaffAI hears every staff member's tool change, but handles only the change
            // for its own staff member.
            if (staff != StaffMember) return;

            if (CurrentTool != null && CurrentTool.RestrictsMovement)
                AnchorMovement(CurrentTool.MovementAnchor);

            else
                Unanchor();
        }

        private void UnregisterEventHandlers()
        {
            Staff.ToolChanged -= HandleToolStatusChanged;
        }

        private void HandleHeatChanged(HeatReceiver obj)
        {
            temperature = obj.Heat;
            // When the movement target reports basket status, both the stored temperature and the
            // receiver's heat are reset to zero.
            if ((movementTarget != null) && movementTarget.GetBasketStatus())
            {
                temperature = 0.0f;
                obj.Heat = 0.0f;
            }

            TemperatureValueChanged();
        }

        /// <summary>
        /// Handles temperature change
        /// </summary>
        /// <returns>
        /// Whether or not the change of temperature made unit collapse and become a victim
        /// </returns>
        public override bool TemperatureValueChanged()
        {
            if ((movementTarget != null) && movementTarget.GetBasketStatus())
                temperature = 0.0f;
            // Health falls linearly with heat. With a burn limit of 100, a temperature of 40 gives
            // health 0.6, and a temperature of 100 or more gives 0 or less.
            return HealthChanged(1f - (temperature/_unitBurnLimit));
        }

        /// <summary>
        /// Handles health change
        /// </summary>
        /// <returns>
        /// Whether or not the change of health made unit collapse and become a victim
        /// </returns>
        public bool HealthChanged(float value)
        {

            var oldValue = Unit.Health;
            Unit.Health = value;
            // The isVictim check keeps Collapse from starting twice. Collapse sets isVictim before
            // its first yield, and StartCoroutine runs up to that yield immediately, so the return
            // below is already true for a collapsing unit.
            if (value <= IxberioStatics.PassOutHealthLimit && !Unit.isVictim)
            {
                StartCoroutine(Collapse());
            }

            // Health shouldn't be managedon unit level
            if (BurnMassChanged != null)
                BurnMassChanged(value);


            // Distress plays only while health is below half and dropping, not when it recovers.
            if (Unit.Health < 0.5f && oldValue > value)
                AudioManager.Instance.PlayGeneralSound(GeneralNotificationSound.Command.Distress);


            return Unit.isVictim;
        }

        private void BecomeVictim()
        {
			// Turns the remaining body into a victim: it gets the victim layer, a VictimObject
			// flagged as a former firefighter, and a trigger sphere of the configured radius.
			// Destroying this component then stops its task updates.
			gameObject.layer = (Layer.Victim).ToInt();
            gameObject.GetOrAddComponent<VictimObject>();
            gameObject.GetComponent<VictimObject>().WasFireFighter = true;
            var collider = gameObject.GetOrAddComponent<SphereCollider>();
            if (collider != null)
            {
                collider.enabled = true;
                collider.radius = IxberioStatics.firefighterVictimColliderRadius;
                collider.isTrigger = true;
            }

            Destroy(this);
        }

        private void DisableAsPlayerUnit()
        {
            Unit.isVictim = true;
            AbortCurrentTask();

            // Effectively unhook object if unit was carrying sth
            var carrier = GetComponent<Fragment.RescueMobile.CarrySystem.AnimatedObjectCarrier>();

            if (carrier != null)
            {
                carrier.Discard();
            }

            // If the collapsing unit was selected, the selection moves to the first available
            // firefighter. When none is left, it falls back to the controller's default.
            if ((Unit.SelectedUnit == Unit) && (!StaffManager.Instance.SelectFirstAvailable()))
            {
                Fragment.RescueMobile.SelectionSystem.SelectionController.ActiveInstance.SelectDefault();
            }

            bool isLastAlive = true;

            // The unit counts as the last one alive when no firefighter with a related object is
            // still a non-victim. This unit already has isVictim set above, so it is excluded.
            for (int i = 0; i < StaffManager.Instance.allUnits.Count; i++)
            {
                if (!StaffManager.Instance.allUnits[i].isVictim &&
					StaffManager.Instance.allUnits[i].UnitType == global::Unit.Type.Firefighter &&
                    StaffManager.Instance.allUnits[i].RelatedObject != null)
                {
                    isLastAlive = false;
                    break;
                }
            }

            if (isLastAlive)
            {
                MissionStatusManager.Instance.AllFirefightersHorriblyVictimized();
            }

            // Leave only click-detection logic (because many firefighter objects), but no other commands
            var anim = GetComponent<FiremanAnimator>();
            if (anim != null)
                Destroy(anim);
            var vsource = GetComponent<ManualVelocitySource>();
            if (vsource != null)
                Destroy(vsource);
            var rot = GetComponent<RotateTowardsVelocity>();
            if (rot != null)
                Destroy(rot);
			// Unlike the other components, the ActionPerformer is expected to be present, and its
			// selector's game object is destroyed together with it.
			var ap = GetComponent<Interaction.ActionPerformer>();
            Destroy(ap.ActionSelector.gameObject);
            Destroy(ap);
            var selectable = GetComponent<Fragment.RescueMobile.SelectionSystem.Selectable>();
            if (selectable != null)
                Destroy(selectable);
            var fmt = GetComponent<FollowMovementTarget>();
            if (fmt != null)
            {
                Destroy(fmt.Target.gameObject);
                Destroy(fmt);
            }
            var ctrl = GetComponentInChildren<TouchReceiver>();
            if (ctrl != null)
                Destroy(ctrl.gameObject);
            var heat = GetComponentInChildren<HeatReceiver>();
            if (heat != null)
                Destroy(heat);

            Destroy(GetComponent<Fragment.RescueMobile.SelectionSystem.Selectable>());
        }

        protected IEnumerator Collapse()
        {
            DisableAsPlayerUnit();
            var animator = GetComponentInChildren<Animation>();
            // Random.Range with ints excludes the upper bound, so any clip may be picked, but the
            // array needs at least one clip.
            var clip = collapseAnimations[UnityEngine.Random.Range(0, collapseAnimations.Length)];
            animator.CrossFade(clip.name);
            var animLength = clip.length;
            var elapsed = 0f;
            // Waits frame by frame for the clip's length before the body becomes a victim.
            while (elapsed < animLength)
            {
                yield return null;
                elapsed += Time.deltaTime;
            }
            BecomeVictim();
        }
    }
}
