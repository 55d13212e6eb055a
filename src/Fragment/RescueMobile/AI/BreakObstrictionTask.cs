/*
 * Makes a unit break an obstruction with its axe over a timed countdown. Begin equips an axe and
 * reads the hit interval from the length of the axe's idle animation. ActiveUpdate plays a hit
 * sound every interval and counts down. Finish breaks the object and plays the destroyed-door
 * notification.
 */
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.FireSimulation;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
	/// <summary>
	/// Breaking an object from hit to hit
	/// </summary>
    public class BreakObstrictionTask : AITask
    {
        private readonly BreakableObject _breakable;
        private Axe _breaker;

	    private AxeObject _axeObject;
	    private float _axeHitDelay;
	    private float _axeHitDelayRemaining;

        public BreakObstrictionTask(UnitAI performingAI, BreakableObject breakObj) : base(performingAI)
        {
            _breakable = breakObj;
			// The strength terms cancel to delay / (1 + unitStr). With unitStr 0.25 and a general
			// delay of 4, the break takes 3.2 seconds, and the BreakDoors skill halves that to
			// 1.6.
			TotalTime = IxberioStatics.firefighterStrenghtStart / (IxberioStatics.firefighterStrenghtStart * (1 + CurrencyUtility.GetFloat("unitStr"))) * IxberioStatics.firefighterTaskGeneralDelay;
			if (performingAI.UnitSkill == Firefighter.FirefighterSpecialSkill.BreakDoors)
				TotalTime *= 0.5f;
		}

		public override string TaskName
		{
			get
			{
				return "Break obstriction";
			}
		}

        public override void Begin()
        {
            // An object that is already broken fails the task before any axe is equipped.
            if (_breakable.isBroken)
            {
                Fail();
                return;
            }

            _breaker = GetAxe();
			_axeObject = _breaker.ToolObject.GetComponent<AxeObject>();
	        _axeHitDelay = _axeObject.GetComponent<CarryAnimations>().idleAnimation.length;
	        _axeHitDelayRemaining = _axeHitDelay;

            base.Begin();
        }

        protected override void ActiveUpdate()
        {
            RemainingTime -= Time.deltaTime;

	        _axeHitDelayRemaining -= Time.deltaTime;
			if(_axeHitDelayRemaining <= 0.0f)
			{
				_axeObject.axeAudio.PlayBaseSound();
				_axeHitDelayRemaining = _axeHitDelay;
			}

            // The task also ends early if something else breaks the object first.
            if (_breakable.isBroken || RemainingTime <= 0f)
            {
                Finish();
            }
        }

        protected override void Finish()
        {
            base.Finish();

            _breakable.Break();
            AudioManager.Instance.PlayGeneralSound(GeneralNotificationSound.Command.DoorDestroyed);
        }

        private Axe GetAxe()
        {
            ObjectCarrier carrier = PerformingAI.GetComponent<ObjectCarrier>();

            // An axe already in hand is reused. Otherwise the firefighter's own axe gets a tool
            // object at the origin, is linked to an AxeObject, and is picked up by the carrier.
            AxeObject axeObj = carrier.CurrentCarried as AxeObject;
            if (axeObj != null)
                return axeObj.Axe;

			else
			{
				Axe axe = (PerformingAI.Unit as Firefighter).Axe;
				axe.CreateToolObject(Vector3.zero, Quaternion.identity);
				axe.ToolObject.GetOrAddComponent<AxeObject>().Axe = axe;
				carrier.PickUp(axe.ToolObject.GetComponent<CarriedObject>());
				return axe;
			}
        }
    }
}
