/*
 * A lazily created, shared holder of gameplay tuning. It holds per-extinguisher-type range, power
 * and extinguishant amount, the vehicles available and pump outputs per vehicle type, the attack
 * hose length and the hoses per fire engine. Lookups go through SettingsDictionary, so a type
 * without its own entry gets that table's default. Values are plain mutable fields, and CleanUp
 * leaves them as they are.
 */
namespace Fragment.RescueMobile
{
    public class PlayerData : IManager
    {
        /// <summary>
        /// A value type, so entries read from the settings are copies; a change only takes effect
        /// when written back with SetValue.
        /// </summary>
        public struct ExtinguisherSettingsEntry
        {
            public float range;
            public float power;
            public float extinguishantAmount;
        }

        private static PlayerData _instance;

        /// <summary>
        /// Fallback for extinguisher types that have no entry: range 10, power 100, amount 1000.
        /// </summary>
        private static readonly ExtinguisherSettingsEntry DefaultExtinguisherSettings = new ExtinguisherSettingsEntry()
        {
            range = 10.0f,
            power = 100.0f,
            extinguishantAmount = 1000.0f
        };

        /// <summary>
        /// Keys are runtime types. PortableExtinguisher and Pump override the default; for example,
        /// Pump reads range 10, power 70, amount 2000, while any other type gets the fallback.
        /// </summary>
        private readonly SettingsDictionary<Extinguisher, ExtinguisherSettingsEntry> _extinguisherSettings
            = new SettingsDictionary<Extinguisher, ExtinguisherSettingsEntry>(DefaultExtinguisherSettings)
                {
                    {
                        typeof(PortableExtinguisher), 
                        new ExtinguisherSettingsEntry()
                        {
                            range = 4.0f,
                            power = 40.0f,
                            extinguishantAmount = 500.0f
                        }
                    },
                    {
                        typeof(Pump), 
                        new ExtinguisherSettingsEntry()
                        {
                            range = 10.0f,
                            power = 70.0f,
                            extinguishantAmount = 2000.0f
                        }
                    }
                };

        /// <summary>
        /// No default is passed, so any vehicle type other than FireEngine reads 0 available.
        /// </summary>
        private readonly SettingsDictionary<Vehicle, int> _availableVehicles = new SettingsDictionary<Vehicle, int>()
            {
                {typeof(FireEngine), 2}
            };

        /// <summary>
        /// Same shape as the availability table: FireEngine has 2 pump outputs, and any other type
        /// has 0.
        /// </summary>
        private readonly SettingsDictionary<Vehicle, int> _vehiclePumpOutputs = new SettingsDictionary<Vehicle, int>()
        {
            {typeof(FireEngine), 2}
        };

        private float _attackHoseLength = 15.0f;

        private int _hosesPerFireEngine = 2;

        public static PlayerData Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                _instance = _instance ?? new PlayerData();
                return _instance;
            }
        }


        public SettingsDictionary<Extinguisher, ExtinguisherSettingsEntry> ExtinguisherSettings
        {
            get { return _extinguisherSettings; }
        }


        public SettingsDictionary<Vehicle, int> AvailableVehicles
        {
            get { return _availableVehicles; }
        }

        public SettingsDictionary<Vehicle, int> PumpOutputs
        {
            get { return _vehiclePumpOutputs; }
        }


        public float AttackHoseLength
        {
            get { return _attackHoseLength; }
            set { _attackHoseLength = value; }
        }

        public int HosesPerFireEngine
        {
            get { return _hosesPerFireEngine; }
            set { _hosesPerFireEngine = value; }
        }

        public void CleanUp()
        {
            // do nothing
        }
    }
}
