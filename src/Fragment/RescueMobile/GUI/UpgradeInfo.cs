/*
 * Drives an upgrade menu with two modes: fire-truck upgrades for the engine stored under the
 * "currentFireEngine" pref, and firefighter upgrades kept as encrypted prefs. Selecting a mode
 * rebuilds the selection grid, and each grid click goes to UpgradeSelected, which writes the
 * description, works out currentUpgradeValue, hides the buy button at the cap and prices the next
 * step. Buying goes BuyClicked, then a confirm dialog, then PurhaseConfirmed, then UpgradeClicked,
 * which charges soft currency, adds one increment, saves it and refreshes the view. In vehicle
 * mode the camera tweens between the captured original pose and per-upgrade zoom points read from
 * the current engine, and OnDisable clears mission targets and spawned models.
 */
using Fragment.RescueMobile.Localization;
using Fragment.Utility;
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using Fragment.Utility.TransformExtensions;
using Fragment.RescueMobile.Tracking;

namespace Fragment.RescueMobile.GUI
{
	/// <summary>
	/// Many members used here, such as currentFireEngine, selectedVehicle, the purchase widgets and
	/// the grids, come from InfoMenuBase; selectedVehicle holds the picked upgrade's index in
	/// either mode.
	/// </summary>
	public class UpgradeInfo : InfoMenuBase
	{
		/// <summary>
		/// Filled by InitZoomPositions from the current engine's zoom points; it must be rebuilt
		/// whenever currentFireEngine changes.
		/// </summary>
		private FireEngineZoomPosition[]				fireEngineZoomPositions;
		/// <summary>
		/// Local pose of cameraToMove captured in OnEnable; zooming out tweens back to these
		/// values.
		/// </summary>
		private Vector3									originalPosition;
		private Vector3									originalRotation;
		public GameObject								cameraToMove;
		public GameObject 								firefighterSpawnPoint;
		public GameObject								firefighterPrefab;
		public GameObject 								currentFireFighter;
		public GameObject								tutorialParent;
		public UILabel									tutorialTextLabel;
		public CameraMover								cameraMover;
		public Transform								fireFighterZoomPosition;
		public Transform								fireEngineZoomPosition;
        
		/// <summary>
		/// True means the truck-upgrade mode and false means the firefighter mode; every branch on
		/// the selected index depends on this flag.
		/// </summary>
		protected bool									vehiclesSelected
            = true;
		/// <summary>
		/// Set while a confirm dialog is open, so repeated buy clicks do not stack dialogs; both
		/// dialog callbacks clear it.
		/// </summary>
		protected bool									confirmVisible;
		/// <summary>
		/// Chooses between the requirement and recommendation wording for mission target values.
		/// </summary>
		private bool									isRequired;
		/// <summary>
		/// Lazily built, inactive instances of every engine prefab, used to read stats without
		/// showing them.
		/// </summary>
		private					FireEngineInfo[]			_truckInfos;
		/// <summary>
		/// None means the camera is at its original pose; any other value is the upgrade currently
		/// zoomed on.
		/// </summary>
		private FireTruckUpgrades						currentZoomPosition = FireTruckUpgrades.None;
		/// <summary>
		/// Mission target values per upgrade, shown next to the description; replaced, not merged,
		/// by the setters.
		/// </summary>
		private Dictionary<FireTruckUpgrades, float>	truckUpgradesValues = new Dictionary<FireTruckUpgrades, float>();
		private Dictionary<FirefighterUpgrades, float>	fighterUpgradesValues = new Dictionary<FirefighterUpgrades, float>();
		/// <summary>
		/// Stored level of the upgrade last shown, set in UpgradeSelected and read by
		/// GetCostPerUpgrade.
		/// </summary>
		private float									currentUpgradeValue;

		/// <summary>
		/// Grid indices 0 to 3 are cast straight to this enum, so the order of members must match
		/// the grid, with None kept last.
		/// </summary>
		public enum FireTruckUpgrades {
			WaterTankSize,
			WaterPower,
			EnginePower,
			FireHoseLenght,
			None
		}
		
		/// <summary>
		/// Grid indices 0 to 2 are cast to this enum; Strength must stay at 0 because the free
		/// first purchase checks index 0.
		/// </summary>
		public enum FirefighterUpgrades {
			Strength,
			Suit,
			PortableExtinguishant,
			None
		}
		
		public bool VehiclesSelected
		{
			get
			{
				return vehiclesSelected;
			}
			protected set
			{
				vehiclesSelected = value;
			}
		}
		
		/// <summary>
		/// Maps an upgrade to its sprite name; None and unknown values give an empty string.
		/// </summary>
		public static string GetFirefighterUpgradeIcon(FirefighterUpgrades upg)
		{
			string description = string.Empty;

			switch (upg)
			{
			case FirefighterUpgrades.Strength:
				description = "upgrade_firemanstamina";
				break;
			case FirefighterUpgrades.Suit:
                description = "upgrade_fireresistance";
				break;
			case FirefighterUpgrades.PortableExtinguishant:
                description = "upgrade_extinguishertank";
				break;
			case FirefighterUpgrades.None:
				break;
			default:
				break;
			}
			return description;
		}
		
		/// <summary>
		/// HOTween is initialised here before any zoom tween can run, and the hidden engine
		/// instances are built once.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			HOTween.Init();

			InitTruckInfos();
		}
		
		/// <summary>
		/// Returns at once if the instances already exist; call ResetTruckInfos first to force a
		/// rebuild.
		/// </summary>
		public void InitTruckInfos()
		{
			if (_truckInfos != null) return;

			int lenght = fireEnginePrefabs.Length;

			// Every prefab is instantiated and deactivated at once, so it stays out of the scene
			// but its FireEngineInfo can still be read.
			_truckInfos = new FireEngineInfo[fireEnginePrefabs.Length];
			for (int i = 0; i < lenght; i++)
			{
				FireEngineInfo engine = (GameObject.Instantiate(fireEnginePrefabs[i]) as GameObject).GetComponent<FireEngineInfo>();
				_truckInfos[i] = engine;
				engine.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Destroys the cached instances and clears the array, so the next InitTruckInfos builds
		/// fresh ones.
		/// </summary>
		public void ResetTruckInfos()
		{
			if (_truckInfos != null)
			{
				foreach (var _truckInfo in _truckInfos)
				{
					Destroy(_truckInfo.gameObject);
				}
			}

			_truckInfos = null;
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy ();
		}
		
		/// <summary>
		/// Id 0 opens vehicle upgrades; any other id opens firefighter upgrades.
		/// </summary>
		protected virtual void ToggleSelected(int id)
		{
			if (id == 0)
			{
				VehiclesClicked();
			}
			else
			{
                FireFightersClicked();
			}
		}
	
		/// <summary>
		/// A null or empty dictionary never turns isRequired on, and a later call with
		/// isRequirement false never turns it off. Only OnDisable resets it. A non-null dictionary
		/// is stored by reference.
		/// </summary>
		public void SetRequiredTruckUpgradeValues(Dictionary<FireTruckUpgrades, float> values, bool isRequirement)
		{
			truckUpgradesValues = values ?? new Dictionary<FireTruckUpgrades, float>();
			if (values != null && values.Count > 0 && isRequirement) {
				isRequired = true;
			}
		}

		/// <summary>
		/// Follows the same rules as the truck setter: null is swapped for an empty dictionary, and
		/// only a non-empty requirement sets isRequired.
		/// </summary>
		public void SetRequiredFighterUpgradeValues(Dictionary<FirefighterUpgrades, float> values, bool isRequirement)
		{
			fighterUpgradesValues = values ?? new Dictionary<FirefighterUpgrades, float>();
			if (values != null && values.Count > 0 && isRequirement) {
				isRequired = true;
			}
		}

		/// <summary>
		/// Calls VehiclesClicked first, so the menu always opens in vehicle mode, and only then
		/// records the camera pose used as the zoom-out target.
		/// </summary>
		void OnEnable()
		{
			base.Awake();
			VehiclesClicked();
			if (cameraToMove != null) {
				// Copies the local position and rotation, which matches the local properties that
				// the zoom-out tween animates.
				originalPosition = new Vector3(cameraToMove.transform.localPosition.x, cameraToMove.transform.localPosition.y, cameraToMove.transform.localPosition.z);
				originalRotation = new Vector3(cameraToMove.transform.localRotation.eulerAngles.x, cameraToMove.transform.localRotation.eulerAngles.y, cameraToMove.transform.localRotation.eulerAngles.z );
			}

			if (tutorialParent != null) {
				// turn on and off tutorial text based on if the user went to upgrades straight away in tutorial 2, or through another means;
				if (MenuRotator.wentStraightToUpgrades && LevelStartArguments.Instance.startMission == MissionObjective.Missions.Tutorial2) {
					tutorialParent.SetActive (true);
				} else {
					tutorialParent.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Unhooks both handlers first so the dialog cannot call this menu again, then applies the
		/// purchase and plays the effect for the current mode.
		/// </summary>
		public override void PurhaseConfirmed (ConfirmDialog dlg)
		{
			dlg.dialogCancelled -= PurchaseCancelled;
			dlg.dialogOk -= PurhaseConfirmed;
			
			confirmVisible = false;
			
			UpgradeClicked();

			if (!vehiclesSelected) {
                if (firefighterSpawnPoint.GetComponent<ParticleSystem>() != null) {
                    firefighterSpawnPoint.GetComponent<ParticleSystem>().Play();
                }
			}
			else
			{
				buyEffect.Play();
			}
		}
		
		/// <summary>
		/// Unhooks the handlers and allows a new dialog without changing any upgrade.
		/// </summary>
		public override void PurchaseCancelled (ConfirmDialog dlg)
		{
			dlg.dialogCancelled -= PurchaseCancelled;
			dlg.dialogOk -= PurhaseConfirmed;
			
			confirmVisible = false;
		}

		/// <summary>
		/// A cost of zero, the free first firefighter strength upgrade, shows a tutorial help text
		/// instead of the priced confirmation.
		/// </summary>
		protected override void BuyClicked ()
		{
			if (!confirmVisible)
			{
				confirmVisible = true;
                var confirmM = MenuRotator.instance.LaunchConfirmView();
				if (GetCostPerUpgrade(currentUpgradeValue) == 0)
				{
                    confirmM.dialogText.text = Language.Get("TUTORIAL_2_HELP_TEXT4_MISSIONS", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
				}
				else
				{
                    confirmM.dialogText.text = string.Format(Language.Get("UPGRADES_CONFIRMATION", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), GetCostPerUpgrade(currentUpgradeValue));
				}
                confirmM.dialogCancelled += PurchaseCancelled;
                confirmM.dialogOk += PurhaseConfirmed;
			}
		}
		
		/// <summary>
		/// Clears mission targets and the requirement flag, destroys the displayed model, resets
		/// the camera and flushes PlayerPrefs, so each opening starts clean.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			truckUpgradesValues = new Dictionary<FireTruckUpgrades, float>();
			fighterUpgradesValues = new Dictionary<FirefighterUpgrades, float>();
			isRequired = false;
			
			if (currentFireFighter != null)
			{
				Destroy(currentFireFighter);
			}
			if (currentFireEngine != null)
			{
				Destroy(currentFireEngine.gameObject);
			}

			if (cameraMover != null) {
				cameraMover.ResetPosition();
			}
			
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Returns whatever cameraMover.ResetPosition returns, or 0 when there is no mover.
		/// </summary>
		public float Back()
		{
			if (cameraMover != null)
			{
				return cameraMover.ResetPosition();
			}
			return 0;
		}
		
		/// <summary>
		/// Applies one purchase: the cost is checked and deducted first, then one increment of
		/// increasePrecentage is added to the selected upgrade and saved.
		/// </summary>
		public void UpgradeClicked()
		{
			if (CurrencyUtility.CheckIfEnoughSoftCurrency(GetCostPerUpgrade(currentUpgradeValue)))
			{
				// Subtracting from zero passes the cost as a negative adjustment.
				CurrencyUtility.AdjustSoftCurrencyAmount(0-GetCostPerUpgrade(currentUpgradeValue));
				
				if (vehiclesSelected)
				{
					// selectedVehicle is cast to the truck enum here; index 2 means EnginePower.
					switch ((FireTruckUpgrades)selectedVehicle)
					{
					case FireTruckUpgrades.WaterTankSize:
						currentFireEngine.upgrades.tankCapacityIncrease += IxberioStatics.increasePrecentage;
                        FlurryTracker.LogEvent("Vehicle_Upgrade_Capacity");
						break;
					case FireTruckUpgrades.WaterPower:
						currentFireEngine.upgrades.tankPowerIncrease += IxberioStatics.increasePrecentage;
                        FlurryTracker.LogEvent("Vehicle_Upgrade_Power");
						break;
					case FireTruckUpgrades.EnginePower:
						currentFireEngine.upgrades.enginePowerIncrease += IxberioStatics.increasePrecentage;
                        FlurryTracker.LogEvent("Vehicle_Upgrade_Speed");
						break;
					case FireTruckUpgrades.FireHoseLenght:
						currentFireEngine.upgrades.fireHoseLenghtIncrease += IxberioStatics.increasePrecentage;
                        FlurryTracker.LogEvent("Vehicle_Upgrade_Hose");
						break;
					default:
						break;
					}
					
					// Truck upgrades are stored per engine id, and the engine is then reloaded so
					// the displayed instance carries the saved data.
					CurrencyUtility.StoreVehicleUpgradeData(PlayerPrefs.GetInt("currentFireEngine", 0), currentFireEngine.upgrades);
					VehicleClicked(PlayerPrefs.GetInt("currentFireEngine", 0));

					// Passes true so the refresh does not toggle the camera zoom, and the zoom
					// points are read again from the reloaded engine.
					UpgradeSelected(selectedVehicle, true);
					InitZoomPositions();
				}
				else
				{
					switch ((FirefighterUpgrades)selectedVehicle)
					{
					case FirefighterUpgrades.Strength:
						// Reads the stored fraction, adds one step and writes it back as an
						// encrypted string; for example, 0.2 plus a step of 0.1 stores 0.3.
						float str = CurrencyUtility.GetFloat("unitStr", 0f) + IxberioStatics.increasePrecentage;
                        FlurryTracker.LogEvent("Unit_Upgrade_Speed");
                        CurrencyUtility.EncryptValueToPrefs("unitStr", str.ToString());
						break;
					case FirefighterUpgrades.Suit:
						float bl = CurrencyUtility.GetFloat("unitBL", 0f) + IxberioStatics.increasePrecentage;
                        FlurryTracker.LogEvent("Unit_Upgrade_Armor");
                        CurrencyUtility.EncryptValueToPrefs("unitBL", bl.ToString());
						break;
					case FirefighterUpgrades.PortableExtinguishant:
						float pi = CurrencyUtility.GetFloat("unitPIIncrease", 0f) + IxberioStatics.increasePrecentage;
                        FlurryTracker.LogEvent("Unit_Upgrade_Extinguisher");
                        CurrencyUtility.EncryptValueToPrefs("unitPIIncrease", pi.ToString());
						break;
					default:
						break;
					}

					UpgradeSelected(selectedVehicle);
					SetCrewValues();
				}
			}
			else
			{
                // The notice is added to the current description rather than replacing it.
                upgradeDesription.text += Language.Get("UPGRADES_NOT_ENOUGH_COINS", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
			}
		}

		/// <summary>
		/// A grid click runs the zooming path.
		/// </summary>
		public override void UpgradeSelected(int value)
		{
			UpgradeSelected(value, false);
		}

		/// <summary>
		/// Rebuilds the purchase panel for upgrade index value in the current mode; skipZoom leaves
		/// the camera where it is after a purchase or an initial selection.
		/// </summary>
		public void UpgradeSelected(int value, bool skipZoom)
		{
			puchaseButton.gameObject.SetActive(true);
			
			GridItemSelected(value, false);
			
			puchaseButton.isEnabled = true;
			// Reset so an index matching no case prices as level zero.
			currentUpgradeValue = 0f;

			bool reachedCurrentMax = false;

			if (vehiclesSelected)
			{
				if (!skipZoom)
				{
					// Clicking the upgrade that is already zoomed on zooms back out, because
					// ZoomCameraToUpgradePosition toggles.
					ZoomCameraToUpgradePosition((FireTruckUpgrades)value);
				}
				switch ((FireTruckUpgrades)value)
				{
				case FireTruckUpgrades.WaterTankSize:
					upgradeDesription.text = GetFiretruckUpgradeDescrption((FireTruckUpgrades)value);
					vehicleTitle.text = Language.Get("UPGRADES_TANK_SIZE_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					currentUpgradeValue = currentFireEngine.upgrades.tankCapacityIncrease;

					// At or above the cap the buy button is hidden and disabled, and
					// reachedCurrentMax keeps the lines below from highlighting currency.
					if (currentFireEngine.upgrades != null && currentFireEngine.upgrades.tankCapacityIncrease >= IxberioStatics.maxTruckUpgradePrecentageIncrease)
					{
						puchaseButton.isEnabled = false;
						puchaseButton.gameObject.SetActive(false);
                        upgradeDesription.text += "\n" + MissionObjective.TranslateTextColors(Language.Get("UPGRADES_ALREADY_AT_MAX", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)));
						reachedCurrentMax = true;
					}
					break;
				case FireTruckUpgrades.WaterPower:
					upgradeDesription.text = GetFiretruckUpgradeDescrption((FireTruckUpgrades)value);
					vehicleTitle.text = Language.Get("UPGRADES_WATER_POWER_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					currentUpgradeValue = currentFireEngine.upgrades.tankPowerIncrease;

					if (currentFireEngine.upgrades != null && currentFireEngine.upgrades.tankPowerIncrease >= IxberioStatics.maxTruckUpgradePrecentageIncrease)
					{
						puchaseButton.isEnabled = false;
						puchaseButton.gameObject.SetActive(false);
                        upgradeDesription.text += "\n" + MissionObjective.TranslateTextColors(Language.Get("UPGRADES_ALREADY_AT_MAX", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)));
						reachedCurrentMax = true;
					}
					break;
				case FireTruckUpgrades.EnginePower:
					upgradeDesription.text = GetFiretruckUpgradeDescrption((FireTruckUpgrades)value);
					vehicleTitle.text = Language.Get("UPGRADES_ENGINE_POWER_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					currentUpgradeValue = currentFireEngine.upgrades.enginePowerIncrease;

					if (currentFireEngine.upgrades != null && currentFireEngine.upgrades.enginePowerIncrease >= IxberioStatics.maxTruckUpgradePrecentageIncrease)
					{
						puchaseButton.isEnabled = false;
						puchaseButton.gameObject.SetActive(false);
                        upgradeDesription.text += "\n" + MissionObjective.TranslateTextColors(Language.Get("UPGRADES_ALREADY_AT_MAX", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)));
						reachedCurrentMax = true;
					}

					break;
				case FireTruckUpgrades.FireHoseLenght:
					upgradeDesription.text = GetFiretruckUpgradeDescrption((FireTruckUpgrades)value);
					vehicleTitle.text = Language.Get("UPGRADES_HOSE_LENGTH_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					currentUpgradeValue = currentFireEngine.upgrades.fireHoseLenghtIncrease;

					if (currentFireEngine.upgrades != null && currentFireEngine.upgrades.fireHoseLenghtIncrease >= IxberioStatics.maxTruckUpgradePrecentageIncrease)
					{
						puchaseButton.isEnabled = false;
						puchaseButton.gameObject.SetActive(false);
                        upgradeDesription.text += "\n" + MissionObjective.TranslateTextColors(Language.Get("UPGRADES_ALREADY_AT_MAX", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)));
						reachedCurrentMax = true;
					}
					break;
				default:
					break;
				}
				
				// The target value is cast to int, so a target of 15.9 is shown as 15; truck mode
				// joins it with a space.
				if (truckUpgradesValues.ContainsKey((FireTruckUpgrades)value))
				{
					string description = "UPGRADES_MISSION_RECOMMENDATION";
					if (isRequired)
					{
						description = "UPGRADES_MISSION_REQUIREMENT";
					}
                    upgradeDesription.text += " " + string.Format(Language.Get(description, LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), ((int)truckUpgradesValues[(FireTruckUpgrades)value]).ToString());
				}

				// Refreshes the truck stat rows from base-class logic after the description is
				// set.
				SetFireTruckValues();
			}
			else
			{
				switch ((FirefighterUpgrades)value)
				{
				case FirefighterUpgrades.Strength:
					upgradeDesription.text = GetFirefighterUpgradeDescription((FirefighterUpgrades)value);
					vehicleTitle.text = Language.Get("UPGRADES_FIGHTER_STRENGHT_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					float str = CurrencyUtility.GetFloat("unitStr", 0f);
					currentUpgradeValue = str;
					// Firefighter levels are capped with the same truck percentage cap.
					if (str >= IxberioStatics.maxTruckUpgradePrecentageIncrease)
					{
						puchaseButton.isEnabled = false;
						puchaseButton.gameObject.SetActive(false);
                        upgradeDesription.text += "\n" + MissionObjective.TranslateTextColors(Language.Get("UPGRADES_ALREADY_AT_MAX", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)));
						reachedCurrentMax = true;
					}
					break;
				case FirefighterUpgrades.Suit:
					upgradeDesription.text = GetFirefighterUpgradeDescription((FirefighterUpgrades)value);
					vehicleTitle.text = Language.Get("UPGRADES_FIGHTER_SUIT_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					float bl = CurrencyUtility.GetFloat("unitBL", 0f);
					currentUpgradeValue = bl;
					if (bl >= IxberioStatics.maxTruckUpgradePrecentageIncrease)
					{
						puchaseButton.isEnabled = false;
						puchaseButton.gameObject.SetActive(false);
                        upgradeDesription.text += "\n" + MissionObjective.TranslateTextColors(Language.Get("UPGRADES_ALREADY_AT_MAX", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)));
						reachedCurrentMax = true;
					}

					break;
				case FirefighterUpgrades.PortableExtinguishant:
					upgradeDesription.text = GetFirefighterUpgradeDescription((FirefighterUpgrades)value);
					vehicleTitle.text = Language.Get("UPGRADES_FIGHTER_EXTINGUISHER_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));
					float pi = CurrencyUtility.GetFloat("unitPIIncrease", 0f);
					currentUpgradeValue = pi;
					if (pi >= IxberioStatics.maxTruckUpgradePrecentageIncrease)
					{
						puchaseButton.isEnabled = false;
						puchaseButton.gameObject.SetActive(false);
                        upgradeDesription.text += "\n" + MissionObjective.TranslateTextColors(Language.Get("UPGRADES_ALREADY_AT_MAX", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)));
						reachedCurrentMax = true;
					}
					break;
				default:
					break;
				}
				
				if (fighterUpgradesValues.ContainsKey((FirefighterUpgrades)value))
				{
					string description = "UPGRADES_MISSION_RECOMMENDATION";
					if (isRequired)
					{
						description = "UPGRADES_MISSION_REQUIREMENT";
					}
                    // Firefighter mode puts the target on its own line.
                    upgradeDesription.text += "\n" + string.Format(Language.Get(description, LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), ((int)fighterUpgradesValues[(FirefighterUpgrades)value]).ToString());
				}
			}

			// The highlight is cleared on every selection and turned on only when the player
			// cannot afford a step below the cap.
			MenuRotator.instance.SetCurrencyHighlight(false);
			if (CurrencyUtility.GetSoftCurrencyValue() < GetCostPerUpgrade(currentUpgradeValue) && !reachedCurrentMax)
			{
				puchaseButton.isEnabled = false;
				MenuRotator.instance.SetCurrencyHighlight(true);
			}


			// The cost label is updated even at the cap, where the button is hidden.
			puchaseCostLabel.text = GetCostPerUpgrade(currentUpgradeValue).ToString();
		}
		
		/// <summary>
		/// Price grows from one times to two times scCostPerUpgrade as the level goes from 0 to the
		/// cap, with the fraction truncated; for example, a base of 100 at half the cap gives
		/// (int)(100 * 1.5) = 150.
		/// </summary>
		private int GetCostPerUpgrade(float currentValue)
		{
			float percentage = currentValue / IxberioStatics.maxTruckUpgradePrecentageIncrease;
			int val = (int)(IxberioStatics.scCostPerUpgrade * (percentage + 1f));
			// The first firefighter Strength step is free: firefighter mode, index 0 and a stored
			// unitStr of exactly 0.
			if (selectedVehicle == 0 && CurrencyUtility.GetFloat("unitStr", 0f) == 0 && !vehiclesSelected)
			{
				val = 0;
			}
			return val;
		}

		/// <summary>
		/// Toggles the zoom: if the requested upgrade is already zoomed on, or the request is None
		/// while unzoomed, the camera tweens back to the original local pose and the state becomes
		/// None.
		/// </summary>
		private void ZoomCameraToUpgradePosition(FireTruckUpgrades fireTruckUpgrades)
		{
			Vector3 position = originalPosition;
			Vector3 rotation = originalRotation;
			bool zoomOutCall = false;

			if (currentZoomPosition == fireTruckUpgrades) {
				currentZoomPosition = FireTruckUpgrades.None;
				zoomOutCall = true;
			} else {
				currentZoomPosition = fireTruckUpgrades;
				// Uses the first zoom point tagged with the upgrade; if none matches, the original
				// pose stays as the target.
				foreach (var pos in fireEngineZoomPositions) {
					if (pos.upgrade == fireTruckUpgrades) {
						position = new Vector3(pos.gameObject.transform.position.x, pos.gameObject.transform.position.y, pos.gameObject.transform.position.z);
						rotation = new Vector3(pos.gameObject.transform.rotation.eulerAngles.x, pos.gameObject.transform.rotation.eulerAngles.y, pos.gameObject.transform.rotation.eulerAngles.z);
						break;
					}
				}
			}

			if (!zoomOutCall) {
				// Zoom-in tweens the world position and rotation of the zoom point over 0.5
				// seconds, while zoom-out tweens the local values.
				HOTween.To (cameraToMove.transform, 0.5f, "position", position, false, EaseType.EaseInOutQuart, 0f);
				HOTween.To (cameraToMove.transform, 0.5f, "rotation", rotation, false, EaseType.EaseInOutQuart, 0f);
			} else if (cameraToMove != null) {
				HOTween.To (cameraToMove.transform, 0.5f, "localPosition", position, false, EaseType.EaseInOutQuart, 0f);
				HOTween.To (cameraToMove.transform, 0.5f, "localRotation", rotation, false, EaseType.EaseInOutQuart, 0f);
			}
		}
		
		/// <summary>
		/// Returns the upgraded stat of the current engine only, as the base stat times one plus
		/// the saved increase; for example, tankSize 1000 with an increase of 0.2 gives 1200.
		/// </summary>
		public float GetFireEngineHighestAttribute(FireTruckUpgrades upgrade)
		{
			float rVal = 0f;
			// Makes sure the cached instances exist before they are scanned.
			InitTruckInfos();

			foreach (var truckInfo in _truckInfos)
			{
				FireEngineInfo info = truckInfo;
				// Engines that are locked, or are not the one stored in "currentFireEngine", are
				// skipped, which leaves the result at 0.
				if (info.isUnlocked && info.id == PlayerPrefs.GetInt("currentFireEngine", 0))
				{
					IxberioStatics.FireTruckUpgradeData upgradeData = CurrencyUtility.LoadVehicleUpgradeData(info.id);
					
					switch (upgrade)
					{
					case FireTruckUpgrades.None:
						break;
					case FireTruckUpgrades.WaterTankSize:
						if (info.tankSize * (1 + upgradeData.tankCapacityIncrease) > rVal)
						{
							rVal = info.tankSize * (1 + upgradeData.tankCapacityIncrease);
						}
						break;
					case FireTruckUpgrades.WaterPower:
						if (info.tankPower * (1 + upgradeData.tankPowerIncrease) > rVal)
						{
							rVal = info.tankPower * (1 + upgradeData.tankPowerIncrease);
						}
						break;
					case FireTruckUpgrades.EnginePower:
						if(info.power * (1 + upgradeData.enginePowerIncrease) > rVal)
						{
							rVal = info.power * (1 + upgradeData.enginePowerIncrease);
						}
						break;
					case FireTruckUpgrades.FireHoseLenght:
						if (info.fireHoseLenght * (1 + upgradeData.fireHoseLenghtIncrease) > rVal)
						{
							rVal = info.fireHoseLenght * (1 + upgradeData.fireHoseLenghtIncrease);
						}
						break;
					default:
						break;
					}
				}
			}
			return rVal;
		}
		
		/// <summary>
		/// Returns the stat of engine id vehicle at the full upgrade cap, or 0 if no eligible
		/// prefab has that id; with requireUnlock false, locked engines count too.
		/// </summary>
		public float GetFireEngineMaxAttribute(FireTruckUpgrades upgrade, int vehicle, bool requireUnlock)
		{
			float rVal = 0f;
			
			foreach (var truckPrefab in fireEnginePrefabs)
			{
				// Each prefab is instantiated just to read its FireEngineInfo and is destroyed at
				// the end of each pass.
				FireEngineInfo info = (GameObject.Instantiate(truckPrefab) as GameObject).GetComponent<FireEngineInfo>();
				if (info.isUnlocked || !requireUnlock)
				{
					if(info.id == vehicle) {
						switch (upgrade)
						{
						case FireTruckUpgrades.None:
							break;
						case FireTruckUpgrades.WaterTankSize:
							rVal = info.tankSize * (1 + IxberioStatics.maxTruckUpgradePrecentageIncrease);
							break;
						case FireTruckUpgrades.WaterPower:
							rVal = info.tankPower * (1 + IxberioStatics.maxTruckUpgradePrecentageIncrease);
							break;
						case FireTruckUpgrades.EnginePower:
							rVal = info.power * (1 + IxberioStatics.maxTruckUpgradePrecentageIncrease);
							break;
						case FireTruckUpgrades.FireHoseLenght:
							rVal = info.fireHoseLenght * (1 + IxberioStatics.maxTruckUpgradePrecentageIncrease);
							break;
						default:
							break;
						}
					}
				}
				Destroy(info.gameObject);
			}
			return rVal;
		}
		
		/// <summary>
		/// Switches into vehicle mode: removes the firefighter model, loads the current engine,
		/// empties the grid and reads its zoom points.
		/// </summary>
		public void InitVehiclesClicked ()
		{
			if (currentFireFighter != null) {
				Destroy (currentFireFighter);
			}
			
			vehiclesSelected = true;
			base.Awake ();
			SetupBuyButton (false);
			VehicleClicked (PlayerPrefs.GetInt ("currentFireEngine", 0));
			selectableVehicles.Clear ();
			scrollGrid.transform.ClearAllChildren ();
			scrollGrid.Reposition ();

			// Has to follow VehicleClicked, because the zoom points come from the engine it loads.
			InitZoomPositions ();
		}

		/// <summary>
		/// Fills the array in child order from zoomPointsParent; currentFireEngine must not be null
		/// here.
		/// </summary>
		private void InitZoomPositions() {
			fireEngineZoomPositions = new FireEngineZoomPosition[currentFireEngine.zoomPointsParent.transform.childCount];
			for (int i = 0; i < currentFireEngine.zoomPointsParent.transform.childCount; i++) {
				fireEngineZoomPositions [i] = currentFireEngine.zoomPointsParent.transform.GetChild (i).GetComponent<FireEngineZoomPosition> ();
			}
		}

		public void VehiclesClicked ()
		{
			InitVehiclesClicked ();

			// Four grid items for indices 0 to 3, which cover every truck upgrade except None.
			for (int i = 0; i < 4; i++)
			{
				VehicleGridSelecting vehicle = NGUITools.AddChild(scrollGrid.gameObject, vehicleSelectPrefab).GetComponent<VehicleGridSelecting>();
				vehicle.index = i;
				vehicle.icon.spriteName = GetTruckUpgradeIcon((FireTruckUpgrades)i);
				selectableVehicles.Add(vehicle);
				vehicle.vehicleWasClicked += UpgradeSelected;
			}
			
			scrollGrid.Reposition();
			
			SetFireTruckValues();
			
			// Selects WaterTankSize without zooming, so the panel is filled as soon as the mode
			// opens.
			UpgradeSelected(0, true);
			if (cameraMover != null && fireEngineZoomPosition != null) {
				cameraMover.MoveToPosition(fireEngineZoomPosition);
			}
		}

		/// <summary>
		/// Passing None first resets a zoomed camera state before the firefighter setup zooms out
		/// again.
		/// </summary>
		public void FireFighterClickedWithZoomOut() {
			ZoomCameraToUpgradePosition(FireTruckUpgrades.None);
			FireFightersClicked();
		}

		public void InitBaseFirefighter ()
		{
			// Passing the current zoom state always takes the zoom-out branch, so the camera
			// returns to its original pose before the engine is removed.
			ZoomCameraToUpgradePosition (currentZoomPosition);

			if (currentFireEngine != null) {
				Destroy (currentFireEngine.gameObject);
			}
			
			// Reuses an existing firefighter model and spawns one only when none is present.
			if (currentFireFighter == null) {
				currentFireFighter = NGUITools.AddChild (firefighterSpawnPoint, firefighterPrefab);
			}
			
			vehiclesSelected = false;
			vehicleTitle.text = Language.Get ("UPGRADES_FIREFIGHTER", LocalizationSheets.GetName (LocalizationSheets.Sheet.Menus));
			SetupBuyButton (false);
			selectableVehicles.Clear ();
			scrollGrid.transform.ClearAllChildren ();
			scrollGrid.Reposition ();
		}
		
		public void FireFightersClicked ()
		{
			InitBaseFirefighter ();
			
			// Three grid items for indices 0 to 2, which cover every firefighter upgrade except
			// None.
			for (int i = 0; i < 3; i++)
			{
				VehicleGridSelecting vehicle = NGUITools.AddChild(scrollGrid.gameObject, vehicleSelectPrefab).GetComponent<VehicleGridSelecting>();
				vehicle.index = i;
				selectableVehicles.Add(vehicle);
				
				vehicle.icon.spriteName = GetFirefighterUpgradeIcon((FirefighterUpgrades)i);
				
				vehicle.vehicleWasClicked += UpgradeSelected;
			}
			
			scrollGrid.Reposition();
			
			// Selects Strength through the public overload; in firefighter mode the zoom flag has
			// no effect.
			UpgradeSelected(0);
			
			SetCrewValues();

			if (cameraMover != null && fireFighterZoomPosition != null) {
				cameraMover.MoveToPosition(fireFighterZoomPosition);
			}
		}
		
		/// <summary>
		/// Rebuilds one stat row per grid item, with the crew value as its label and a slider set
		/// to the stored fraction of the cap, for example 0.15 of a 0.3 cap gives 0.5.
		/// </summary>
		private void SetCrewValues()
		{
			upgradeValueGrid.transform.ClearAllChildren();
			upgradeValues.Clear();
			for (int i = 0; i < selectableVehicles.Count; i++)
			{
				UpgradeValueScript value = null;
				// Only real upgrade indices get a row; None leaves value null and reaches only the
				// None case below.
				if (selectableVehicles[i].index != (int)FirefighterUpgrades.None)
				{
					value = NGUITools.AddChild(upgradeValueGrid.gameObject, upgradeValuePrefab).GetComponent<UpgradeValueScript>();
					value.RightSideButtonClicked += UpgradeSelected;
					upgradeValues.Add(value);
					value.itemId = i;
					value.thumbLabel.text = GetCrewValue((FirefighterUpgrades)selectableVehicles[i].index).ToString();
					value.sprite.spriteName = GetFirefighterUpgradeIcon((FirefighterUpgrades)selectableVehicles[i].index);
				}
				
				string precentage;
				float val;
				
				switch ((FirefighterUpgrades)selectableVehicles[i].index)
				{
				case FirefighterUpgrades.Strength:
					precentage = CurrencyUtility.GetDecryptedStringFromPrefs("unitStr");
					val = 0f;
					if(precentage != string.Empty)
					{
						// A value that fails to parse leaves val at 0, which shows an empty
						// slider.
						float.TryParse(precentage, out val);
					}
					value.slider.value = val / IxberioStatics.maxTruckUpgradePrecentageIncrease;
					break;
				case FirefighterUpgrades.Suit:
					precentage = CurrencyUtility.GetDecryptedStringFromPrefs("unitBL");
					val = 0f;
					if(precentage != string.Empty)
					{
						float.TryParse(precentage, out val);
					}
					value.slider.value = val / IxberioStatics.maxTruckUpgradePrecentageIncrease;
					break;
				case FirefighterUpgrades.PortableExtinguishant:
					precentage = CurrencyUtility.GetDecryptedStringFromPrefs("unitPIIncrease");
					val = 0f;
					if(precentage != string.Empty)
					{
						float.TryParse(precentage, out val);
					}
					value.slider.value = val / IxberioStatics.maxTruckUpgradePrecentageIncrease;
					break;
				case FirefighterUpgrades.None:
					break;
				default:
					break;
				}

			}
			upgradeValueGrid.Reposition();
			// Re-marks the selected grid item after the rows are rebuilt.
			GridItemSelected(selectedVehicle, false);
		}
		
		/// <summary>
		/// Gives the crew stat as (1 + stored fraction) times the starting constant for that
		/// upgrade; for example, a fraction of 0.25 gives 1.25 times the start.
		/// </summary>
		public float GetCrewValue(FirefighterUpgrades upg)
		{
			string precentage = string.Empty;
			// None and unknown values return this starting value unchanged.
			float crewValue = IxberioStatics.firefighterBurnLimitStart;
			switch (upg)
			{
			case FirefighterUpgrades.Strength:
				precentage = CurrencyUtility.GetDecryptedStringFromPrefs("unitStr");
				crewValue = 0f;
				if(precentage != string.Empty)
				{
					// An empty or unparsable string leaves crewValue at 0, so the result is the
					// plain starting value.
					float.TryParse(precentage, out crewValue);
				}
				crewValue++;
				crewValue *= IxberioStatics.firefighterStrenghtStart;
				break;
			case FirefighterUpgrades.Suit:
				precentage = CurrencyUtility.GetDecryptedStringFromPrefs("unitBL");
				crewValue = 0f;
				if(precentage != string.Empty)
				{
					float.TryParse(precentage, out crewValue);
				}
				crewValue++;
				crewValue *= IxberioStatics.firefighterBurnLimitStart;
				break;
			case FirefighterUpgrades.PortableExtinguishant:
				precentage = CurrencyUtility.GetDecryptedStringFromPrefs("unitPIIncrease");
				crewValue = 0f;
				if(precentage != string.Empty)
				{
					float.TryParse(precentage, out crewValue);
				}
				crewValue++;
				crewValue *= IxberioStatics.firefighterPortableExtinguishantAmount;
				break;
			case FirefighterUpgrades.None:
				break;
			default:
				break;
			}
			return crewValue;
		}
		
	}
}
