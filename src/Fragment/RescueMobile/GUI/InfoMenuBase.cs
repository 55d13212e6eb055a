/*
 * Shared base for the vehicle shop and upgrade menus. It spawns the chosen fire engine prefab at
 * vehicleSpawnPoint, scales that copy's stats by its upgrade fractions, and shows its name and
 * cost. It then sets the purchase button's state and builds one slider row per truck upgrade.
 * State shared across these steps is held in currentFireEngine, selectedVehicle and upgradeValues.
 * Subclasses supply the purchase flow through the virtual BuyClicked, PurhaseConfirmed,
 * PurchaseCancelled and UpgradeSelected. The static helpers map upgrade enums to sprite names and
 * localized descriptions, and are also used by the help screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fragment.Utility;
using Fragment.Utility.TransformExtensions;

namespace Fragment.RescueMobile.GUI
{
	public class InfoMenuBase : MonoBehaviour 
	{
		protected ConfirmDialog confirmDialog;
		public GameObject[] fireEnginePrefabs; // prefabs for vehicles shown in menu
		public FireEngineInfo currentFireEngine; // currently selected vehicle in menu for buy / upgrade
        public GameObject vehicleSelectPrefab; // vehicle grid select button prefab
        public GameObject vehicleSpawnPoint; // where new vehicle from prefabs should be displayed
		public UILabel vehicleTitle; // label showing name of selected vehicle
		public UIButton puchaseButton; // button to buy  / upgrade
		public UILabel puchaseCostLabel; // cost for buying the vehicle / upgrading
		public UIGrid scrollGrid;
		public UILabel upgradeDesription; // description for menu upgrades
		public int selectedVehicle; // id for which vehicle has been selected in menu
		
		public UIGrid upgradeValueGrid; // grid for firetruck upgrades
		public GameObject upgradeValuePrefab; // firetruck upgrade label prefab
		public GameObject gridParent;
		public ParticleSystem buyEffect;
		public UIScrollView bottomScrollView;
		public PurchaseButton buyButton;
		
		public List<VehicleGridSelecting> selectableVehicles = new List<VehicleGridSelecting>();
		
		protected List<UpgradeValueScript> upgradeValues = new List<UpgradeValueScript>();
		
		public virtual void Awake()
		{
			if(gridParent != null)
				gridParent.SetActive(true);
			
			// Removing the handler before adding it keeps exactly one subscription per instance,
			// even if Awake runs again through a subclass.
			if(puchaseButton != null && puchaseButton.GetComponent<SimpleClick>() != null)
			{
				puchaseButton.GetComponent<SimpleClick>().simpleClick -= BuyClicked;
				puchaseButton.GetComponent<SimpleClick>().simpleClick += BuyClicked;
			}
		}
		
		protected virtual void OnDestroy()
		{
			if(puchaseButton != null && puchaseButton.GetComponent<SimpleClick>() != null)
				puchaseButton.GetComponent<SimpleClick>().simpleClick -= BuyClicked;
		}
		
		protected virtual void OnDisable()
		{
			// Hiding the menu dismisses any open confirmation dialog through its cancel path, so
			// no purchase prompt outlives the menu.
			if(confirmDialog != null)
				confirmDialog.CancelClicked();
		}
		
		public void BottomGridReset()
		{
			if(bottomScrollView != null)
				bottomScrollView.ResetPosition();
		}

		/// <summary>
		/// Highlights the vehicle whose index equals id. It also shows the selection marker only on
		/// upgrade rows whose itemId equals id, and on none of them when disableAll is true.
		/// </summary>
		public void GridItemSelected(int id, Boolean disableAll)
		{
			selectedVehicle = id;

			for(int i = 0; i < selectableVehicles.Count; i++)
			{
				selectableVehicles[i].selectedSprite.spriteName = selectableVehicles[i].index == id ? "upgrade_active" : "upgrade_idle";
			}

			if (upgradeValues != null)
			{
                for (int i = 0; i < upgradeValues.Count; i++)
                {
                    upgradeValues[i].selectedSprite.gameObject.SetActive(upgradeValues[i].itemId == id && !disableAll);
                }
            }
		}

		
		protected virtual void BuyClicked()
        {
		}
		
		public virtual void PurhaseConfirmed(ConfirmDialog dlg)
		{
		}
		
		public virtual void PurchaseCancelled(ConfirmDialog dlg)
		{
		}
		
		public void DestroyCurrentVehicle()
		{
			if(currentFireEngine != null)
				Destroy(currentFireEngine.gameObject);
		}
		
        /// <summary>
        /// Replaces the displayed vehicle with a new copy of prefab id, then fills the title and
        /// cost labels from currentFireEngine.
        /// </summary>
        public void VehicleClicked(int id)
        {	
			DestroyCurrentVehicle();
			
			if (id >= 0 && id < fireEnginePrefabs.Length)
			{
				currentFireEngine = null;
				
				GameObject go = NGUITools.AddChild(vehicleSpawnPoint, fireEnginePrefabs[id]);
                currentFireEngine = go.GetComponent<FireEngineInfo>();
				
				if(currentFireEngine.upgrades != null)
				{
					// Each stat is scaled on the freshly made copy, so the prefab keeps its base
					// values. Casting to int truncates: power 100 with enginePowerIncrease 0.33
					// gives (int)133.0 = 133.
					currentFireEngine.power = (int)(currentFireEngine.power * (1.0f + currentFireEngine.upgrades.enginePowerIncrease));
					currentFireEngine.tankSize = (int)(currentFireEngine.tankSize * (1.0f + currentFireEngine.upgrades.tankCapacityIncrease));
					currentFireEngine.tankPower = (int)(currentFireEngine.tankPower * (1.0f + currentFireEngine.upgrades.tankPowerIncrease));
					currentFireEngine.fireHoseLenght = (int)(currentFireEngine.fireHoseLenght * (1.0f + currentFireEngine.upgrades.fireHoseLenghtIncrease));
				}
			}
			
			vehicleTitle.text = currentFireEngine.vehicleName;
			puchaseCostLabel.text = currentFireEngine.softCurrencyCost.ToString();
        }
		
		/// <summary>
		/// Shows the stored vehicle, stepping down to the nearest unlocked one. For example, with
		/// id 3 and vehicles 3 and 2 locked, it saves 2 and then 1 under "currentFireEngine" and
		/// displays vehicle 1. Index 0 is shown even if it is locked.
		/// </summary>
		public void SetLastCurrentVehicle(int id)
		{	
			DestroyCurrentVehicle();
			
			if (id >= 0 && id < fireEnginePrefabs.Length)
			{
				currentFireEngine = null;
				
				GameObject go = NGUITools.AddChild(vehicleSpawnPoint, fireEnginePrefabs[id]);
                currentFireEngine = go.GetComponent<FireEngineInfo>();
				
				while(!currentFireEngine.isUnlocked && id > 0)
				{
					id--;
					PlayerPrefs.SetInt("currentFireEngine", id);
					// DestroyImmediate removes the rejected copy at once, so it never renders next
					// to its replacement under the spawn point.
					DestroyImmediate(go);
					
					go = NGUITools.AddChild(vehicleSpawnPoint, fireEnginePrefabs[id]);
                	currentFireEngine = go.GetComponent<FireEngineInfo>();
				}
				
				if(currentFireEngine.upgrades != null)
				{
					currentFireEngine.power = (int)(currentFireEngine.power * (1.0f + currentFireEngine.upgrades.enginePowerIncrease));
					currentFireEngine.tankSize = (int)(currentFireEngine.tankSize * (1.0f + currentFireEngine.upgrades.tankCapacityIncrease));
					currentFireEngine.tankPower = (int)(currentFireEngine.tankPower * (1.0f + currentFireEngine.upgrades.tankPowerIncrease));
					currentFireEngine.fireHoseLenght = (int)(currentFireEngine.fireHoseLenght * (1.0f + currentFireEngine.upgrades.fireHoseLenghtIncrease));
				}
			}
			
			vehicleTitle.text = currentFireEngine.vehicleName;
			puchaseCostLabel.text = currentFireEngine.softCurrencyCost.ToString();
		}
		
		/// <summary>
		/// In the shop, a locked vehicle gets Purchase or NotEnoughMoney depending on the soft
		/// currency balance. For example, a cost of 500 with a balance of 300 gives NotEnoughMoney.
		/// An unlocked vehicle gets Selected when it is the stored choice, otherwise Select.
		/// Outside the shop, the purchase button is enabled unless the current vehicle exists and
		/// is locked.
		/// </summary>
		public void SetupBuyButton(bool isShopMenu)
		{
			if(isShopMenu)
			{
				if (MenuRotator.instance != null)
					MenuRotator.instance.SetCurrencyHighlight(false);

				if(!currentFireEngine.isUnlocked)
				{
					if(currentFireEngine.softCurrencyCost > CurrencyUtility.GetSoftCurrencyValue())
						buyButton.Mode = PurchaseButton.ButtonMode.NotEnoughMoney;
					else
						buyButton.Mode = PurchaseButton.ButtonMode.Purchase;
				}
				else 
				{
					// GetInt returns 0 when the key is absent, so with nothing saved vehicle 0
					// counts as the selected one.
					if(PlayerPrefs.GetInt("currentFireEngine") == selectedVehicle)
						buyButton.Mode = PurchaseButton.ButtonMode.Selected;
					else
						buyButton.Mode = PurchaseButton.ButtonMode.Select;						
				}
			}
			else if(currentFireEngine != null && !currentFireEngine.isUnlocked)
				puchaseButton.isEnabled = false;
			else 
				puchaseButton.isEnabled = true;
		}
		
		/// <summary>
		/// Rebuilds the upgrade rows from the current vehicle. It needs currentFireEngine and its
		/// upgrades set whenever upgradeValueGrid is assigned. The last step reapplies the
		/// selection highlights.
		/// </summary>
		protected void SetFireTruckValues()
		{
			if(upgradeValueGrid != null)
			{
				upgradeValueGrid.transform.ClearAllChildren();
				upgradeValues.Clear ();
				
				for(int i = 0; i < 4; i++)
				{
					UpgradeValueScript uvs = null;
					
					// None gets no row, so uvs stays null for it, and the None case below must not
					// touch it.
					if(i != (int)UpgradeInfo.FireTruckUpgrades.None)
					{
						uvs = NGUITools.AddChild(upgradeValueGrid.gameObject, upgradeValuePrefab).GetComponent<UpgradeValueScript>();
						uvs.RightSideButtonClicked += UpgradeSelected;
						uvs.itemId = i;
						upgradeValues.Add(uvs);
						uvs.sprite.spriteName = GetTruckUpgradeIcon((UpgradeInfo.FireTruckUpgrades)i);
					}
					
					switch((UpgradeInfo.FireTruckUpgrades)i)
					{
					case UpgradeInfo.FireTruckUpgrades.None:
						break;
						
					case UpgradeInfo.FireTruckUpgrades.WaterTankSize:
						// The slider shows the upgrade fraction against its cap, for example 0.15
						// / 0.3 = 0.5, half full. The thumb label shows the already scaled stat.
						uvs.slider.value = currentFireEngine.upgrades.tankCapacityIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease;
						uvs.thumbLabel.text = currentFireEngine.tankSize.ToString();
						break;
						
					case UpgradeInfo.FireTruckUpgrades.WaterPower:
						uvs.slider.value = currentFireEngine.upgrades.tankPowerIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease;
						uvs.thumbLabel.text = currentFireEngine.tankPower.ToString();
						break;
						
					case UpgradeInfo.FireTruckUpgrades.EnginePower:
						uvs.slider.value = currentFireEngine.upgrades.enginePowerIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease;
						uvs.thumbLabel.text = currentFireEngine.power.ToString();
						break;
						
					case UpgradeInfo.FireTruckUpgrades.FireHoseLenght:
						uvs.slider.value = currentFireEngine.upgrades.fireHoseLenghtIncrease / IxberioStatics.maxTruckUpgradePrecentageIncrease;
						uvs.thumbLabel.text = currentFireEngine.fireHoseLenght.ToString();
						break;
						
					default:
						break;
					}
				}
				
				upgradeValueGrid.Reposition();
			}
			
			GridItemSelected(selectedVehicle, false);
		}
		
		public virtual void UpgradeSelected(int id){}
		
        /// <summary>
        /// Returns an empty string for None and for any value without a case.
        /// </summary>
        public static string GetTruckUpgradeIcon(UpgradeInfo.FireTruckUpgrades upg)
		{
			string spriteName = string.Empty;
						
			switch(upg)
			{
				case UpgradeInfo.FireTruckUpgrades.None:
					break;
					
				case UpgradeInfo.FireTruckUpgrades.WaterTankSize:
					spriteName = "upgrade_watercapacity";
				break;				

				case UpgradeInfo.FireTruckUpgrades.WaterPower:
					spriteName = "upgrade_waterpower";
					break;
				
				case UpgradeInfo.FireTruckUpgrades.EnginePower:
					spriteName = "upgrade_speed";
					break;
				
				case UpgradeInfo.FireTruckUpgrades.FireHoseLenght:
					spriteName = "upgrade_hoselength";
					break;
				
				default:
					break;
			}
			
			return spriteName;
		}
		
		/// <summary>
		/// Reads from the Menus sheet in the language active at the time of the call, and returns
		/// empty for None.
		/// </summary>
		public static string GetFiretruckUpgradeDescrption(UpgradeInfo.FireTruckUpgrades upg)
		{
			string description = string.Empty;
						
			switch(upg)
			{
			case UpgradeInfo.FireTruckUpgrades.WaterTankSize:
				description = Language.Get("UPGRADES_TANK_SIZE_DESCR", Localization.LocalizationSheets.GetName(Localization.LocalizationSheets.Sheet.Menus));
				break;				
			
			case UpgradeInfo.FireTruckUpgrades.WaterPower:
				description = Language.Get("UPGRADES_WATER_POWER_DESCR", Localization.LocalizationSheets.GetName(Localization.LocalizationSheets.Sheet.Menus));
				break;
			
			case UpgradeInfo.FireTruckUpgrades.EnginePower:
				description = Language.Get("UPGRADES_ENGINE_POWER_DESCR", Localization.LocalizationSheets.GetName(Localization.LocalizationSheets.Sheet.Menus));
				break;
			
			case UpgradeInfo.FireTruckUpgrades.FireHoseLenght:
				description = Language.Get("UPGRADES_HOSE_LENGTH_DESCR", Localization.LocalizationSheets.GetName(Localization.LocalizationSheets.Sheet.Menus));
				break;
			
			case UpgradeInfo.FireTruckUpgrades.None:
				break;
			
			default:
				break;
			}
			
			return description;
		}
		
		/// <summary>
		/// Uses the same lookup as the truck descriptions, on the Menus sheet, and returns empty
		/// for None or unmatched values.
		/// </summary>
		public static string GetFirefighterUpgradeDescription(UpgradeInfo.FirefighterUpgrades upg)
		{
			string description = string.Empty;
			
			switch(upg)
			{
			case UpgradeInfo.FirefighterUpgrades.Strength:
				description = Language.Get("UPGRADES_FIGHTER_STRENGHT_DESCR", Localization.LocalizationSheets.GetName(Localization.LocalizationSheets.Sheet.Menus));
				break;
			
			case UpgradeInfo.FirefighterUpgrades.Suit:
				description = Language.Get("UPGRADES_FIGHTER_SUIT_DESCR", Localization.LocalizationSheets.GetName(Localization.LocalizationSheets.Sheet.Menus));
				break;
			
			case UpgradeInfo.FirefighterUpgrades.PortableExtinguishant:
				description = Language.Get("UPGRADES_FIGHTER_EXTINGUISHER_DESCR", Localization.LocalizationSheets.GetName(Localization.LocalizationSheets.Sheet.Menus));
				break;
			
			case UpgradeInfo.FirefighterUpgrades.None:
				break;
			
			default:
				break;
			}
			
			return description;
		}	
	}
}
