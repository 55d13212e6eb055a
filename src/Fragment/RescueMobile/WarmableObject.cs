using UnityEngine;

namespace Fragment.RescueMobile
{
    //Determines the objects which can have and change their heat
    public abstract class WarmableObject : GuiHighlightableObject
    {
        public float temperature;
        protected float clampMultiplier = 1f;
        protected float clampLimit = 1000f;
        public bool isBurnable = true;
        /// <summary>
        /// Zero, so the cooling in Update changes nothing until this rate is raised.
        /// </summary>
        const float CooldownRate = 0f;

        public int NearbyFlames
        {
            get;
            set;
        }

        public bool ModifyTemperature(float temperatureChange)
        {
            // Outside a running mission the temperature is frozen, but subclasses still get their
            // change callback.
            if(!MonoSingleton<MissionStatusManager>.Instance.MissionRunning)
            {
                return TemperatureValueChanged();
            }
            
            // Scaled by frame time here, so callers pass a rate per second.
            temperature += temperatureChange * Time.deltaTime;
            
            // The ceiling differs: burnable objects stop at clampLimit * clampMultiplier, others
            // at the firefighter limit raised by the largest truck upgrade. Never goes below 0.
            if (isBurnable) //if this is a burnable object
                temperature = Mathf.Clamp(temperature, 0, clampLimit * clampMultiplier);
            else //if unburnable it means its a firefighter
                temperature = Mathf.Clamp(temperature, 0, IxberioStatics.firefighterBurnLimitStart * (1.0f + IxberioStatics.maxTruckUpgradeIncrease));

            return TemperatureValueChanged();
        }

        void Update()
        {
            if(!isBurnable && NearbyFlames == 0)
            {
                // Frame time is applied again inside ModifyTemperature, so this rate is scaled by
                // the frame time twice.
                ModifyTemperature(CooldownRate * Time.deltaTime);
            }
        }

        //if the object there is a possibility that is not warmable by our definition
        public virtual bool TemperatureValueChanged()
        {
            return false;
        }

    }
}
