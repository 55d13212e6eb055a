/*
 * Holds one power-up picked at random in Awake, which is also when the component registers itself
 * with the PowerUpUiHandler singleton. GivePowerUp applies the effect once: to the receiving
 * firefighter's extinguisher, to the SingleUsePowerUps instance, or to the fire engine. It then
 * raises PowerUpGiven with the localized text, saves PlayerPrefs and refreshes the amount texts.
 * After a timeout it deactivates the object and removes this component.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Localization;

/// <summary>
/// This class will give different power ups to units walking over it.
/// </summary>
namespace Fragment.RescueMobile
{
    public class PowerUp : MonoBehaviour
    {
        /// <summary>
        /// Event for when a power is given.
        /// </summary>
        public event System.Action<GameObject, string> PowerUpGiven;

        /// <summary>
        /// Possible powers that can be given.
        /// </summary>
        public enum PowerUps
        {
            IncreaseExtinguisher,
            GiveHelicopter,
            GiveTurret,
            /// <summary>
            /// Last is not a power but the upper bound for the random pick in Awake.
            /// </summary>
            Last
        }
        public bool given;
        public PowerUps powerUp;

        /// <summary>
        /// The text that should show when the power up is given out
        /// </summary>
        public string PowerUpText
        {
            get
            {
                string _powerUpText = string.Empty;

                switch(powerUp)
                {
                    case PowerUps.IncreaseExtinguisher:
                        _powerUpText = Language.Get("POWER_UP_EXTINGUISHER", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
                        break;
                    case PowerUps.GiveHelicopter:
                        _powerUpText = Language.Get("POWER_UP_HELICOPTER", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
                        break;
                    case PowerUps.GiveTurret:
                        _powerUpText = Language.Get("POWER_UP_TURRET", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions));
                        break;
                    // Last, or any value without a case, leaves the text empty.
                    default:
                        break;
                }

                return _powerUpText;
            }
        }

        private void Awake()
        {
            MonoSingleton<PowerUpUiHandler>.Instance.AddObject( this );
            // Integer Random.Range excludes its upper bound, so with Last equal to 3 the pick is
            // 0, 1 or 2, and Last never comes out.
            powerUp = (PowerUps) Random.Range(0, (int) PowerUps.Last);
        }

        /// <summary>
        /// Gives out the power up to an object.
        /// </summary>
        /// <param name="receiver">The unit AI getting the power up.</param>
        public void GivePowerUp(UnitAI receiver)
        {
            if(!given)
            {
                // The flag is set before the effect, so later calls do nothing, even when the
                // receiver was not a firefighter and got nothing.
                given = true;
                switch(powerUp)
                {
                    case PowerUps.IncreaseExtinguisher:
                        var firefighter = receiver.Unit as Firefighter;
                        if(firefighter != null)
                        {
                            // Adds one full tank. When the sum exceeds the maximum, AlignMaxAmount
                            // is called; for example, a maximum of 100 and a current amount of 40
                            // give 140, which triggers it.
                            firefighter.HandExtinguisher.ExtinguishantAmount +=
                                firefighter.HandExtinguisher.MaxAmountOfExtinguishant;
                            if(firefighter.HandExtinguisher.MaxAmountOfExtinguishant <
                               firefighter.HandExtinguisher.ExtinguishantAmount)
                            {
                                firefighter.HandExtinguisher.AlignMaxAmount();
                            }
                        }
                        break;
                    case PowerUps.GiveHelicopter:
                        if(SingleUsePowerUps.Instance != null)
                        {
                            SingleUsePowerUps.Instance.EnableCopterIcon();
                        }
                        break;
                    case PowerUps.GiveTurret:
                        // When no object tagged FireEngine exists, the turret power-up has no
                        // effect.
                        GameObject firetruckObject = GameObject.FindGameObjectWithTag("FireEngine");
                        if(firetruckObject != null)
                        {
                            firetruckObject.GetComponent<FireEngineObject>().ActivateTurret();
                        }
                        break;
                    default:
                        break;
                }

                if(PowerUpGiven != null) PowerUpGiven(gameObject, PowerUpText);

                // Writes PlayerPrefs to disk right away instead of waiting for the application to
                // quit.
                PlayerPrefs.Save();

                if(SingleUsePowerUps.Instance != null)
                {
                    SingleUsePowerUps.Instance.SetAmountTexts();
                }
                // The object stays active for IxberioStatics.powerUpTextTimeout seconds before
                // HideAfterTimeOut runs.
                Invoke("HideAfterTimeOut", IxberioStatics.powerUpTextTimeout);
            }
        }

        private void HideAfterTimeOut()
        {
            gameObject.SetActive(false);
            // Only this component is destroyed; the GameObject remains, inactive.
            Destroy(this);
        }
    }
}
