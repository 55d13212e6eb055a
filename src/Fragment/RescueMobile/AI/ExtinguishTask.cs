/*
 * The unit sprays its extinguisher at one target: a Fire loses Health, or a Flammable that has not
 * caught fire is cooled down. Each frame it spends the extinguisher's power times the frame time
 * and draws that frame's agent from the extinguisher. It shows the extinguisher's spray effect and
 * finishes when the fire is out, the flammable is cool, or the agent is gone.
 */
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.FireSimulation;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    public class ExtinguishTask : AITask
    {
        private readonly Fire _fire;
        private readonly Flammable _flammable;
        private readonly Extinguisher _extinguisher;
        private bool _spraying;

        /// <summary>
        /// One of fire and flammable is null.
        /// </summary>
        public ExtinguishTask(UnitAI performingAI, Fire fire, Flammable flammable, Extinguisher extinguisher)
            : base(performingAI)
        {
            _fire = fire;
            _flammable = flammable;
            _extinguisher = extinguisher;
            TotalTime = EstimatedTime();
        }

        public override string TaskName
        {
            get { return "Extinguish"; }
        }

        private bool TargetDone
        {
            get
            {
                if (_fire != null)
                {
                    return !_fire.IsBurning;
                }
                return _flammable == null || _flammable.isBurning || _flammable.temperature <= 0f;
            }
        }

        /// <summary>
        /// The time the spray needs at the extinguisher's power: the fire's health, or the heat
        /// the flammable holds.
        /// </summary>
        private float EstimatedTime()
        {
            if (_extinguisher == null || _extinguisher.ExtinguishingPower <= 0f)
            {
                return 0f;
            }
            float left = _fire != null ? _fire.Health : (_flammable != null ? _flammable.temperature : 0f);
            return Mathf.Max(0f, left) / _extinguisher.ExtinguishingPower;
        }

        public override void Begin()
        {
            base.Begin();

            // A fire behind an unsolved dependency (a valve still open) takes no water, as the
            // helicopter's drop skips it.
            if (_extinguisher == null || TargetDone || !_extinguisher.HasExtinguishant || (_fire != null && !_fire.DependenciesCleared()))
            {
                Finish();
                return;
            }

            StartSpraying();

            if (_fire != null)
            {
                MonoSingleton<MissionController>.Instance.FireExtinguishingStarted();
            }
        }

        protected override void ActiveUpdate()
        {
            if (TargetDone)
            {
                Finish();
                return;
            }

            float amount = _extinguisher.ExtinguishingPower * Time.deltaTime;
            bool agentLeft = _extinguisher.ConsumeExtinguishant();

            if (_fire != null)
            {
                _fire.Health -= amount;
            }
            else
            {
                _flammable.CoolDown(amount);
            }

            UpdateEffect();
            RemainingTime = EstimatedTime();

            if (TargetDone || !agentLeft)
            {
                Finish();
            }
        }

        private Transform Target
        {
            get { return _fire != null ? _fire.transform : _flammable.transform; }
        }

        private void StartSpraying()
        {
            _spraying = true;

            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
            {
                animator.CurrentState = FiremanAnimator.AnimatedState.UsingTool;
            }

            if (_extinguisher is Nozzle)
            {
                StaffAI staffAI = PerformingAI.GetComponent<StaffAI>();
                if (staffAI != null && staffAI.hoseAudio != null)
                {
                    staffAI.hoseAudio.PlayNozzleSound();
                }
            }

            if (_extinguisher.ExtinguishingEffect != null)
            {
                _extinguisher.ExtinguishingEffect.Start();
                UpdateEffect();
            }
        }

        private void UpdateEffect()
        {
            if (_extinguisher.ExtinguishingEffect == null)
            {
                return;
            }
            Vector3 start = _extinguisher.ToolObject != null ? _extinguisher.ToolObject.transform.position : PerformingAI.transform.position;
            _extinguisher.ExtinguishingEffect.SetPosition(start, Target.position);
        }

        private void StopSpraying()
        {
            if (!_spraying)
            {
                return;
            }
            _spraying = false;

            if (_extinguisher.ExtinguishingEffect != null)
            {
                _extinguisher.ExtinguishingEffect.End();
            }

            if (PerformingAI == null)
            {
                return;
            }

            StaffAI staffAI = PerformingAI.GetComponent<StaffAI>();
            if (staffAI != null && staffAI.hoseAudio != null)
            {
                staffAI.hoseAudio.StopNozzleSound();
            }

            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
            {
                animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
            }
        }

        protected override void Finish()
        {
            StopSpraying();
            base.Finish();
        }

        protected override void Fail()
        {
            StopSpraying();
            base.Fail();
        }

        public override void Abort()
        {
            StopSpraying();
            base.Abort();
        }
    }
}
