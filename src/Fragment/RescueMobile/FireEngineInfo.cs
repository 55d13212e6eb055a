/*
 * Awake loads this truck's saved stats from encrypted prefs under a key built from ffTruckData
 * plus id. If nothing is saved, it fills a new InfoWrapper from the inspector values and saves it
 * with StoreValues. It then applies the saved body color and decal, loads upgrade data and shows
 * at most one visual upgrade object per category, hides the emergency lights in scene 1 or in
 * menus, and fills the tank. Stat fields are copied out of currentInfo only once, in Awake, and
 * changes reach the prefs only when currentInfo is edited and StoreValues is called.
 */
using UnityEngine;
using Fragment.Utility;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.GUI;

namespace Fragment.RescueMobile {

	public class FireEngineInfo : MonoBehaviour {

		/// <summary>
		/// Persisted copy of the stats; the public stat fields are filled from it in Awake, and
		/// later changes on either side are not mirrored to the other.
		/// </summary>
		public InfoWrapper currentInfo;

		public IxberioStatics.FireTruckUpgradeData upgrades;

		/// <summary>
		/// Selects both the saved-data key and the localized name key, and is read once in Awake,
		/// so it must be set before then.
		/// </summary>
		public int id = 0;

		public string vehicleName;

		public int power;

		public int softCurrencyCost = 100;

		public int hardCurrencyCost = 1;
		
		public float tankPower;

		public int tankSize;

		public int crewCapacity;
		
		public float fireHoseLenght = 10;

		public string specialInfo;

		public bool isUnlocked = false;

		public LightManager emergencyLights;

		public GameObject tiltableSection;

		public MeshRenderer[] baseRenderers;
        
        public GameObject stripesParent;

        public GameObject zoomPointsParent;

		public GameObject[] enginePowerVisualUpgrades;

		public GameObject[] hoseLengthVisualUpgrades;

		public GameObject[] waterCapacityVisualUpgrades;

		public GameObject[] waterPowerVisualUpgrades;

		public GameObject turretBase;

        public GameObject turret;

		public MovementTargetReference movTrgRef;

		public Fragment.RescueMobile.AI.LadderVehicleController ladderController;

		public Fragment.RescueMobile.AI.CraneLiftController craneController;

		/// <summary>
		/// Current water, set to tankSize at the end of Awake; GetTankStatus divides it by
		/// tankSize.
		/// </summary>
		public float WaterAmount;

		void Awake () {
			// An empty result means nothing is saved for this id yet, which takes the else branch
			// below.
			string infoString = CurrencyUtility.GetDecryptedStringFromPrefs(IxberioStatics.ffTruckData + id);

			// The name key uses id+1, so id 0 looks up FIRE_ENGINE_1_NAME in the Menus sheet.
			vehicleName = Language.Get("FIRE_ENGINE_" + (id+1) + "_NAME", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));

			if (infoString != string.Empty) {
				// Saved values override the inspector values for power, hose length, tank power,
				// tank size, crew capacity and unlock state; vehicleName, the costs and
				// specialInfo are not taken from the save.
				currentInfo = SerializingMobile.XmlDeserializeFromString<InfoWrapper>(infoString);
				power = currentInfo.power;
				fireHoseLenght = currentInfo.fireHoseLenght;
				tankPower = currentInfo.tankPower;
				tankSize = currentInfo.tankSize;
				crewCapacity = currentInfo.crewCapacity;

				isUnlocked = currentInfo.isUnlocked;
			} else {
				// With no saved record for this id, the inspector values become the saved record,
				// so later loads return them.
				currentInfo = new InfoWrapper();
				currentInfo.power = power;
				currentInfo.fireHoseLenght = fireHoseLenght;
				currentInfo.tankPower = tankPower;
				currentInfo.tankSize = tankSize;
				currentInfo.crewCapacity = crewCapacity;
				currentInfo.isUnlocked = isUnlocked;
				StoreValues();
			}

			// Customization values 1 and 2 are each matched by their stored color id (default 0)
			// against colorMap, and the first match is applied; only the Body case has an effect
			// in SetCustomColors.
			for (int i = 1; i <= 2; ++i) {
				var savedColor = (CustomizingMenu.UsableColors)PlayerPrefs.GetInt("vehicle_" + (CustomizingMenu.VehicleCustomizations)i + "_Cl", 0);
				foreach(var c in CustomizingMenu.colorMap) {
					if(c.colorId == savedColor) {
						SetCustomColors((CustomizingMenu.VehicleCustomizations)i, c.customColor);
						break;
					}
				}
			}

			// The saved decal index defaults to 0, and SetDecal ignores indices outside the
			// children of stripesParent.
			int index = PlayerPrefs.GetInt("selected_decal", 0);
			SetDecal(index);

			upgrades = CurrencyUtility.LoadVehicleUpgradeData(id);
			int tmpInd = -1;

            // When max is nonzero the expression reduces to increase * 10 - 1, and the cast
            // truncates, so float rounding can land one lower; for example an increase of 0.5
            // gives index 4, the fifth object, and an increase of 0 gives -1, which hides them
            // all.
            tmpInd = (int)(upgrades.enginePowerIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease * (IxberioStatics.maxTruckUpgradePrecentageIncrease * 10)) - 1;
            ActivateUpgrade(tmpInd, enginePowerVisualUpgrades);

            tmpInd = (int)(upgrades.fireHoseLenghtIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease * (IxberioStatics.maxTruckUpgradePrecentageIncrease * 10)) - 1;
            ActivateUpgrade(tmpInd, hoseLengthVisualUpgrades);

            tmpInd = (int)(upgrades.tankCapacityIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease * (IxberioStatics.maxTruckUpgradePrecentageIncrease * 10)) - 1;
            ActivateUpgrade(tmpInd, waterCapacityVisualUpgrades);

            tmpInd = (int)(upgrades.tankPowerIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease * (IxberioStatics.maxTruckUpgradePrecentageIncrease * 10)) - 1;
            ActivateUpgrade(tmpInd, waterPowerVisualUpgrades);

            // Application.loadedLevel is the build index of the loaded scene, so the lights are
            // switched off in scene 1 and also whenever MenuRotator.INMenus is set.
            if (Application.loadedLevel == 1 && emergencyLights != null) { emergencyLights.gameObject.SetActive (false); }

			if (MenuRotator.INMenus && emergencyLights != null) emergencyLights.gameObject.SetActive(false);

			// The tank starts full every time this component wakes.
			WaterAmount = tankSize;
		}

		/// <summary>
		/// Shows only the element at index and hides the rest, so an index outside the array, such
		/// as -1, hides every element; a null array and null entries are skipped.
		/// </summary>
		private void ActivateUpgrade(int index, GameObject[] array)
		{
			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i] != null)
					{
						array[i].SetActive(i == index);
					}
				}
			}
		}

		/// <summary>
		/// Serializes currentInfo to XML and writes it encrypted under the same key Awake reads, so
		/// only the fields of currentInfo persist, not the component's own public fields.
		/// </summary>
		public void StoreValues() {
			string newInfoString = SerializingMobile.XmlSerializeToString(currentInfo);
			CurrencyUtility.EncryptValueToPrefs(IxberioStatics.ffTruckData + id, newInfoString);
		}
		
		/// <summary>
		/// Only Body does anything: it sets the color on every material of each base renderer.
		/// Reading Renderer.materials gives that renderer its own material instances, so other
		/// objects sharing the material keep their color.
		/// </summary>
		public void SetCustomColors(CustomizingMenu.VehicleCustomizations customization, Color color)
        {
            switch (customization)
            {
                case CustomizingMenu.VehicleCustomizations.None:
                    break;
                case CustomizingMenu.VehicleCustomizations.Body:
                    if (baseRenderers != null)
                    {
                        foreach (MeshRenderer mr in baseRenderers)
                        {
                            if (mr != null && mr.materials != null)
                            {
                                foreach (Material mat in mr.materials)
                                {
                                    mat.color = color;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Activates the child of stripesParent at index and deactivates the others; a missing
        /// parent or an invalid index leaves the current decals as they are.
        /// </summary>
        public void SetDecal(int index)
        {
            if (stripesParent != null && index >= 0 && index < stripesParent.transform.childCount)
            {
                for (int i = 0; i < stripesParent.transform.childCount; i++)
                {
                    stripesParent.transform.GetChild(i).gameObject.SetActive(i == index);
                }
            }
        }

		/// <summary>
		/// The fraction of water left, e.g. 500 of 1000 gives 0.5; the division is in float, so a
		/// tankSize of 0 yields NaN or infinity rather than throwing.
		/// </summary>
		public float GetTankStatus()
		{
			return WaterAmount / tankSize;
		}

        /// <summary>
        /// Sets customization values 1 and 2 to white, of which only Body actually recolors
        /// anything.
        /// </summary>
        public void ResetColor()
        {
            for (int i = 1; i <= 2; ++i)
            {
				SetCustomColors((CustomizingMenu.VehicleCustomizations)i, Color.white);
			}
		}
		
		/// <summary>
		/// XML record of the truck's stats, each field written as an attribute under the given
		/// name. XmlSerializer leaves fields at these defaults when their attribute is missing from
		/// a saved record, and the reserved fields are written and read with the record but not
		/// used by the code here.
		/// </summary>
		public class InfoWrapper {
		
			[System.Xml.Serialization.XmlAttributeAttribute("name")]
			public string vehicleName = "1";
			
			[System.Xml.Serialization.XmlAttributeAttribute("power")]
			public int power = 396;
			
			[System.Xml.Serialization.XmlAttributeAttribute("tankPower")]
			public float tankPower = 18f;
			
			[System.Xml.Serialization.XmlAttributeAttribute("tankSize")]
			public int tankSize = 1000;
			
			[System.Xml.Serialization.XmlAttributeAttribute("crewCapacity")]
			public int crewCapacity = 3;

			[System.Xml.Serialization.XmlAttributeAttribute("softCurrencyCost")]
			public int softCurrencyCost = 100;

			[System.Xml.Serialization.XmlAttributeAttribute("hardCurrencyCost")]
			public int hardCurrencyCost = 1;
			
			[System.Xml.Serialization.XmlAttributeAttribute("fireHoseLenght")]
			public float fireHoseLenght = 10.0F;

			[System.Xml.Serialization.XmlAttributeAttribute("specialInfo")]
			public string specialInfo;

			[System.Xml.Serialization.XmlAttributeAttribute("isUnlocked")]
			public bool isUnlocked = false;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedBoolForFuture1")]
			public bool reservedBoolForFuture1 = false;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedBoolForFuture2")]
			public bool reservedBoolForFuture2 = false;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedBoolForFuture3")]
			public bool reservedBoolForFuture3 = false;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedBoolForFuture4")]
			public bool reservedBoolForFuture4 = false;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedIntForFuture1")]
			public int reservedIntForFuture1 = 0;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedIntForFuture2")]
			public int reservedIntForFuture2 = 0;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedIntForFuture3")]
			public int reservedIntForFuture3 = 0;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedIntForFuture4")]
			public int reservedIntForFuture4 = 0;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedFloatForFuture1")]
			public float reservedFloatForFuture1 = 0f;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedFloatForFuture2")]
			public float reservedFloatForFuture2 = 0f;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedFloatForFuture3")]
			public float reservedFloatForFuture3 = 0f;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedFloatForFuture4")]
			public float reservedFloatForFuture4 = 0f;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedStringForFuture1")]
			public string reservedStringForFuture1 = string.Empty;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedStringForFuture2")]
			public string reservedStringForFuture2 = string.Empty;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedStringForFuture3")]
			public string reservedStringForFuture3 = string.Empty;
			
			[System.Xml.Serialization.XmlAttributeAttribute("reservedStringForFuture4")]
			public string reservedStringForFuture4 = string.Empty;
			
			/// <summary>
			/// XmlSerializer needs a public parameterless constructor to create instances while
			/// deserializing.
			/// </summary>
			public InfoWrapper() {}
		}
	}
}
