/*
 * Runs a buy-and-select menu for cosmetic options in two views: fire engine body colours and
 * decals, or firefighter costumes. Ownership and the current choice are kept only as PlayerPrefs
 * integer flags, and each view is rebuilt from them rather than cached. Clicks go through
 * CustomizingItemSelected and ColorSelected, which rebuild the swatch grid, preview the choice on
 * the model and set the buy button's mode from the stored flags. BuyClicked either opens a confirm
 * dialog, whose acceptance deducts soft currency and writes the ownership and selection keys, or,
 * for an owned item, writes just the selection key.
 */
using UnityEngine;
using System.Collections.Generic;
using Fragment.Utility;
using Fragment.Utility.TransformExtensions;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.Tracking;

namespace Fragment.RescueMobile.GUI
{
	/// <summary>
	/// Reuses buyButton, selectedVehicle, vehiclesSelected and the grids from UpgradeInfo; the code
	/// reads selectedVehicle as the costume index in firefighter mode, and in engine mode as 1 for
	/// Body with any other value treated as decals.
	/// </summary>
	public class CustomizingMenu : UpgradeInfo 
	{	
		/// <summary>
		/// Holds the swatch buttons for whichever view is open; every loader empties and refills
		/// it, and each child's colorId is the value compared with stored selections.
		/// </summary>
		public UIGrid colorGrid;
		public GameObject colorSelectPrefab;

		/// <summary>
		/// Swatch being previewed, which can differ from the saved choice until BuyClicked or
		/// DialogAccepted writes it.
		/// </summary>
		private UsableColors selectedColorId;
		/// <summary>
		/// Decal index being previewed; ColorSelected updates it and the buy paths save it as
		/// selected_decal.
		/// </summary>
		private int selectedDecal;
		private Color selectedColor = Color.white;

		/// <summary>
		/// Pairs a UsableColors value with the RGB tint applied to the engine body.
		/// </summary>
		public class ColorMapCustomization
		{
			public UsableColors colorId;
			public Color customColor;

			public ColorMapCustomization(UsableColors id, Color cl)
			{
				colorId = id;
				customColor = cl;
			}
		}
		
		/// <summary>
		/// The integer value is what is stored under vehicle_Body_Cl and used as a colour swatch's
		/// colorId.
		/// </summary>
		public enum UsableColors
		{
			Red,
			MagentaRed,
			Orange,
			Yellow,
			Lime,
			Blue
		};
		
		/// <summary>
		/// The integer value is the swatch colorId and the stored selectedUnitCustomization, and
		/// the ToString name forms ownership keys such as US_purhased.
		/// </summary>
		public enum UnitCustomizations
		{
			None,
			US,
			English,
			French,
			SF_crisis_helper,
			SF_french,
			SF_german,
			SF_spanish
		};
		
		/// <summary>
		/// Only Body (1) and Decals (2) get buttons, and their names build keys such as
		/// vehicle_Body_Cl.
		/// </summary>
		public enum VehicleCustomizations
		{
			None,
			Body,
			Decals
		};
	
		
		/// <summary>
		/// Entries are looked up by colorId, not by position; each channel is a 0-255 value divided
		/// by 255, so 233 becomes about 0.914, and alpha stays 1.
		/// </summary>
		public static ColorMapCustomization[] colorMap = new ColorMapCustomization[]
		{
			new ColorMapCustomization(UsableColors.Red, new Color((float)(0xb1/255f), 
			                                              (float)(0x21/255f),
			                                              (float)(0x0c/255f))),
			new ColorMapCustomization(UsableColors.MagentaRed, new Color((float)(200/255f), 
			                                                  (float)(5/255f),
			                                                  (float)(33/255f))),
			new ColorMapCustomization(UsableColors.Orange, new Color((float)(174/255f), 
			                                                (float)(71/255f),
			                                                (float)(0/255f))),
			new ColorMapCustomization(UsableColors.Yellow, new Color((float)(233/255f), 
			                                                (float)(206/255f),
			                                                (float)(23/255f))),
			new ColorMapCustomization(UsableColors.Lime, new Color((float)(161/255f), 
			                                              (float)(177/255f),
			                                              (float)(11/255f))),
			new ColorMapCustomization(UsableColors.Blue, new Color((float)(12/255f), 
			                                              (float)(79/255f),
			                                              (float)(177/255f)))
		};

		/// <summary>
		/// In Purchase mode opens one confirm dialog at a time; in Select mode saves an already
		/// owned item as the current choice; other modes do nothing here.
		/// </summary>
		protected override void BuyClicked()
		{
			if (buyButton.Mode == PurchaseButton.ButtonMode.Purchase && !confirmVisible)
			{
				// Set before the dialog opens so repeated clicks while it shows do not stack
				// dialogs; both dialog handlers clear it.
				confirmVisible = true;
				ConfirmDialog dlg = MenuRotator.instance.LaunchConfirmView();
                                
                                dlg.dialogText.SetLocalizedText( localizationSheet, "BUY_CUSTOMIZATION_PROMPT", IxberioStatics.costPerCustomization);

                                // Each handler detaches both subscriptions, so whichever runs
                                // first leaves nothing from this menu on the dialog.
                                dlg.dialogOk += DialogAccepted;
                                dlg.dialogCancelled += DialogCancelled;
			
                                confirmDialog = dlg;
			}
			else if (buyButton.Mode == PurchaseButton.ButtonMode.Select)
			{
				if (!vehiclesSelected)//Firefighters
				{
					// Ownership is checked again before saving; an unowned costume leaves the
					// stored choice unchanged.
					if (PlayerPrefs.GetInt(((UnitCustomizations)selectedVehicle).ToString() + "_purhased") == 1)
					{
						PlayerPrefs.SetInt("selectedUnitCustomization",selectedVehicle);
						buyButton.Mode = PurchaseButton.ButtonMode.Selected;
						PlayerPrefs.Save();
					} 
				}
				else //Fire Engine
				{
					if (selectedVehicle == 1)//Body Color picked
					{
						// Example: previewing Blue reads vehicle_Body_Cl_Bluepurchased and, if it
						// is 1, saves Blue's integer under vehicle_Body_Cl.
						if (PlayerPrefs.GetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl_" + selectedColorId.ToString() + "purchased") == 1)
						{
							PlayerPrefs.SetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl",
							                   (int)selectedColorId);
							buyButton.Mode = PurchaseButton.ButtonMode.Selected;
							PlayerPrefs.Save();
						}
					}
					else //Decal picked
					{
						if (PlayerPrefs.GetInt("decal_" + selectedDecal.ToString() + "_purchased") == 1)
						{
							PlayerPrefs.SetInt("selected_decal", selectedDecal);
							buyButton.Mode = PurchaseButton.ButtonMode.Selected;
							PlayerPrefs.Save();
						}
					}
				}

                // Runs even when nothing was saved, so the markers always reflect the stored
                // choice.
                UpdateSelectedIndicators();
			}
		}

        /// <summary>
        /// Sets IsSelected on the grid child whose colorId equals the stored choice for the open
        /// view: costume, body colour or decal.
        /// </summary>
        private void UpdateSelectedIndicators()
        {
            int selectedId;
            if (!vehiclesSelected)//Firefighters
            {
                selectedId = CurrentUnitCustomization;
            }
            else
            {
                if (selectedVehicle == 1)
                {
                    selectedId = CurrentColorId;
                }
                else
                {
                    selectedId = CurrentDecal;
                }
            }

            //Update selection indicators
            for (int i = 0; i < colorGrid.transform.childCount; i++)
            {
                ColorSelect select = colorGrid.transform.GetChild(i).GetComponent<ColorSelect>();
                select.IsSelected = (select.colorId == selectedId);
            }
        }

		/// <summary>
		/// Completes a purchase: charges the price, marks the item owned and equipped, refreshes
		/// the view from the new keys, then saves and updates the markers.
		/// </summary>
		private void DialogAccepted(ConfirmDialog dlg)
		{
			confirmVisible = false;
			
			dlg.dialogOk -= DialogAccepted;
			dlg.dialogCancelled -= DialogCancelled;
			
			FlurryTracker.LogEvent("Customization_Purchase");
			// Within this class, Purchase mode is only set when the balance covers the price.
			CurrencyUtility.AdjustSoftCurrencyAmount(-IxberioStatics.costPerCustomization);
			
			if (!vehiclesSelected)//Firefighters
			{
				// Ownership and selection are both written, so buying an item also equips it.
				PlayerPrefs.SetInt(((UnitCustomizations)selectedVehicle).ToString() + "_purhased", 1);
				PlayerPrefs.SetInt("selectedUnitCustomization", selectedVehicle);
			}
			else //Fire Engine
			{
				if (selectedVehicle == 1)//Body Color picked
				{
					PlayerPrefs.SetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl",
					                   (int)selectedColorId);
					
					PlayerPrefs.SetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl_" + selectedColorId.ToString() + "purchased", 1);
				}
				else //Decal picked
				{
					PlayerPrefs.SetInt("selected_decal", selectedDecal);
					PlayerPrefs.SetInt("decal_" + selectedDecal.ToString() + "_purchased", 1);
				}
			}
			
			// Re-reads the keys just written, so the button turns to Selected; in engine mode the
			// swatch grid is rebuilt too.
			CustomizingItemSelected(selectedVehicle);		
			
			confirmDialog = null;
			buyEffect.Play();
			
			PlayerPrefs.Save(); 

            UpdateSelectedIndicators();
		}
		
		/// <summary>
		/// Drops the purchase without touching currency or PlayerPrefs.
		/// </summary>
		private void DialogCancelled(ConfirmDialog dlg)
		{
			confirmVisible = false;
			
			dlg.dialogOk -= DialogAccepted;
			dlg.dialogCancelled -= DialogCancelled;
			
			confirmDialog = null;
		}


		
		/// <summary>
		/// Tab switch: 0 opens the fire engine view, any other id the firefighter view.
		/// </summary>
		protected override void ToggleSelected(int id)
		{	
			if (id == 0)
			{
				//Show fire engine select
				FireEngineClickedCustomize();
			}
			else
			{
				//Show fireman select
				FireFighterClickedCustomize();
			}	
		}

		
		/// <summary>
		/// Marks defaults as owned each time the menu opens, among them the None costume, the red
		/// body and decal 0, so they show as Select or Selected instead of for sale; then opens the
		/// engine view.
		/// </summary>
		private void OnEnable()
		{
            PlayerPrefs.SetInt(((UnitCustomizations)UnitCustomizations.None).ToString() + "_purhased", 1);
			PlayerPrefs.SetInt("vehicle_" + VehicleCustomizations.Body.ToString() + "_Cl_" + UsableColors.Red + "purchased", 1);
			PlayerPrefs.SetInt("vehicle_" + VehicleCustomizations.Decals.ToString() + "_Cl_"+ UsableColors.Red + "purchased", 1);
			PlayerPrefs.SetInt("" + ("decal_0") + "_purchased", 1);
			PlayerPrefs.Save();
			
			FireEngineClickedCustomize();
			
			colorGridScroll.ResetPosition();
		}
	
		/// <summary>
		/// Detaches BuyClicked from the purchase button and writes PlayerPrefs to disk.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			
			EventDelegate.Remove(puchaseButton.onClick, this.BuyClicked);
			
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Unhooks CustomizingItemSelected from each engine category button in scrollGrid without
		/// destroying the buttons.
		/// </summary>
		private void ClearGrid()
		{
			for (int i = 0; i < scrollGrid.transform.childCount; i++)
			{
				scrollGrid.transform.GetChild(i).GetComponent<VehicleGridSelecting>().vehicleWasClicked -= CustomizingItemSelected;
			}	
		}
		
		/// <summary>
		/// Applies the saved costume to the given model; a missing key reads as 0, the None
		/// costume.
		/// </summary>
		public static void SetFirefighterMaterial(FiremanMaterialChanger materialChanger)
		{
			UnitCustomizations customization = 
				(UnitCustomizations)PlayerPrefs.GetInt("selectedUnitCustomization", 0);
	
			materialChanger.ChangeMaterial(customization);

		}

		/// <summary>
		/// Maps a costume to its sprite name, for example US to costume02; unlisted values give an
		/// empty string.
		/// </summary>
		public string GetFirefighterCustomizationIcon( UnitCustomizations customization )
		{
			string iconName = string.Empty;
			
			switch(customization)
			{
			case UnitCustomizations.None:
				iconName = "costume01";
				break;
			case UnitCustomizations.US:
				iconName = "costume02";
				break;
			case UnitCustomizations.English:
				iconName = "costume03";
				break;
			case UnitCustomizations.French:
				iconName = "costume04";
				break;
			case UnitCustomizations.SF_crisis_helper:
				iconName = "costume06";
				break;
			case UnitCustomizations.SF_french:
				iconName = "costume07";
				break;
			case UnitCustomizations.SF_german:
				iconName = "costume08";
				break;
			case UnitCustomizations.SF_spanish:
				iconName = "costume09";
				break;
			default:
				break;
			}
			
			return iconName;
		}
		
		/// <summary>
		/// None and unlisted values give an empty sprite name.
		/// </summary>
		public string GetFireEngineCustomizationIcon(VehicleCustomizations customization)
		{
			string iconName = string.Empty;
			
			switch(customization)
			{
			case VehicleCustomizations.None:
				break;
			case VehicleCustomizations.Body:
				iconName = "custom_body";
				break;
			case VehicleCustomizations.Decals:
				iconName = "custom_decals";
				break;
			default:
				break;
			}
			
			return iconName;	
		}
		
		/// <summary>
		/// Builds the engine category grid, previews Body by default and moves the camera only when
		/// both camera references are set.
		/// </summary>
		public void FireEngineClickedCustomize()
		{
			InitVehiclesClicked();
			
			// The bounds follow VehicleCustomizations, skipping None at 0.
			for (int i = 1; i <= 2; i++)
			{
				VehicleGridSelecting choiceSelect = NGUITools.AddChild(scrollGrid.transform.gameObject, vehicleSelectPrefab).GetComponent<VehicleGridSelecting>();
				choiceSelect.index = i;
				selectableVehicles.Add(choiceSelect);
			
				choiceSelect.icon.spriteName = GetFireEngineCustomizationIcon((VehicleCustomizations)i);
				
				choiceSelect.vehicleWasClicked += CustomizingItemSelected;
			}	
			
			scrollGrid.Reposition();
			
			CustomizingItemSelected(1);		
			
			if (cameraMover != null && fireEngineZoomPosition != null)
			{
				cameraMover.MoveToPosition( fireEngineZoomPosition );
			}
			
			colorGridScroll.ResetPosition();
		}
		
		/// <summary>
		/// Builds the costume grid, previews the saved costume and moves the camera to the
		/// firefighter position.
		/// </summary>
		public void FireFighterClickedCustomize()
		{
			InitBaseFirefighter();
			
			// Removes ColorSelected from swatches built by the colour or decal loaders before the
			// grid is emptied.
			foreach (Transform trans in colorGrid.transform)
			{
				var select = trans.GetComponent<ColorSelect>();
				if (select != null)
				{
					select.colorSelected -= ColorSelected;
				}
			}
			colorGrid.transform.ClearAllChildren();
			
			int currentCustomization = CurrentUnitCustomization;

            // Ids run from 0 to numCostumes inclusive: 3 gives four costumes, None to French; in
            // Stormfront mode the enum's 8 values minus 1 gives 7, so all eight appear.
            int numCostumes = 3;
            if (MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront)
            {
                numCostumes = System.Enum.GetValues(typeof(UnitCustomizations)).Length - 1;
            }

            for (int i = 0; i <= numCostumes; i++)
			{	
				GameObject obj = NGUITools.AddChild(colorGrid.gameObject, colorSelectPrefab);
				ColorSelect currentSelect = obj.GetComponent<ColorSelect>();
				currentSelect.colorId = i;
				// Costume swatches call CustomizingItemSelected directly, so a tap re-runs the
				// whole costume preview and button logic.
				currentSelect.colorSelected += CustomizingItemSelected;
                // The preview marker set here is overwritten when CustomizingItemSelected calls
                // ColorSelected at the end of this method.
                currentSelect.selectedSprite.enabled = (i == selectedDecal) ? true : false;
                currentSelect.IsSelected = (i == currentCustomization) ? true : false;
                currentSelect.colorSprite.spriteName = GetFirefighterCustomizationIcon((UnitCustomizations)i);
                currentSelect.colorSprite.color = Color.white;
                // Every button state gets the same sprite and white tint, so hovering or pressing
                // does not change the icon.
                UIButton sprButton = currentSelect.colorSprite.gameObject.GetComponent<UIButton>();
                if (sprButton != null)
                {
                    sprButton.normalSprite = currentSelect.colorSprite.spriteName;
                    sprButton.hoverSprite = currentSelect.colorSprite.spriteName;
                    sprButton.disabledSprite = currentSelect.colorSprite.spriteName;
                    sprButton.pressedSprite = currentSelect.colorSprite.spriteName;
                    sprButton.hover = currentSelect.colorSprite.color;
                    sprButton.disabledColor = currentSelect.colorSprite.color;
                    sprButton.pressed = currentSelect.colorSprite.color;
                    sprButton.defaultColor = currentSelect.colorSprite.color;
                }
			}
			
			colorGrid.Reposition();
			scrollGrid.Reposition();
			
			// Previews the saved costume, or 0 (None) when no key exists.
			CustomizingItemSelected( PlayerPrefs.GetInt("selectedUnitCustomization", 0) );	
			
			if (cameraMover != null && fireFighterZoomPosition != null)
			{
				cameraMover.MoveToPosition( fireFighterZoomPosition );
			}
			
			colorGridScroll.ResetPosition();			
		}

		public UIScrollView colorGridScroll;
		
		/// <summary>
		/// Central handler for category and costume clicks: clears the labels, then either loads
		/// the body or decal grid for the engine, or previews a costume and sets the buy button
		/// from ownership, the saved choice and the balance.
		/// </summary>
		private void CustomizingItemSelected(int id)
		{				
			GridItemSelected(id, false);
			
			upgradeDesription.text = string.Empty;
			vehicleTitle.text = string.Empty;
			
			vehicleTitle.enabled = vehiclesSelected;
			colorGrid.gameObject.SetActive(true);

			MenuRotator.instance.SetCurrencyHighlight(false);
			
			if (vehiclesSelected)
			{
				if (id == 1)
				{
					// A missing key gives Red, which OnEnable marks as owned.
					selectedColorId = (UsableColors)PlayerPrefs.GetInt("vehicle_" + ((VehicleCustomizations)id).ToString() + "_Cl", (int)UsableColors.Red);
					
					// If the stored value matches no entry, selectedColor keeps its previous
					// value.
					foreach (ColorMapCustomization cMap in colorMap)
					{
						if (cMap.colorId == selectedColorId)
						{
							selectedColor = cMap.customColor;
							break;
						}
					}
			
					LoadColorsAndSetSelected((VehicleCustomizations)id);
				}
				else
				{
					selectedDecal = PlayerPrefs.GetInt("selected_decal", 0);
					LoadDecalsAndSetSelected();
				}

				vehicleTitle.text = GetCustomizationName((VehicleCustomizations)id);
			}
			else
			{	//Get firefighter customizations
                // Costume titles are numbered from 1, so id 0 reads FIGHTER_CUSTOMIZATION_1 from
                // the Menus sheet.
                vehicleTitle.text = Language.Get("FIGHTER_CUSTOMIZATION_" + (id + 1), LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));

                UnitCustomizations customization = (UnitCustomizations) id;
				currentFireFighter.GetComponent<FiremanMaterialChanger>().ChangeMaterial(customization);

				int selectedCustomization = PlayerPrefs.GetInt("selectedUnitCustomization");
				// Owned and saved gives Selected, owned only gives Select; unowned gives
				// NotEnoughMoney when the price exceeds the balance, else Purchase, so a price of
				// 100 against 80 is NotEnoughMoney and against 100 is Purchase.
				if (PlayerPrefs.GetInt(((UnitCustomizations)id).ToString() + "_purhased") == 1)
				{
					if (selectedCustomization == id)
					{
						buyButton.Mode = PurchaseButton.ButtonMode.Selected;
					}
					else
					{
						buyButton.Mode = PurchaseButton.ButtonMode.Select;
					}
				}
				else
				{
					if (IxberioStatics.costPerCustomization > CurrencyUtility.GetSoftCurrencyValue())
					{
						buyButton.Mode = PurchaseButton.ButtonMode.NotEnoughMoney;
					}
					else
					{
						buyButton.Mode = PurchaseButton.ButtonMode.Purchase;
					}
				}
				
				// Only moves the preview marker, since ColorSelected returns before its engine
				// logic when vehiclesSelected is false.
				ColorSelected(id);
			}
			
			buyButton.PurchasePrice = IxberioStatics.costPerCustomization;
		}	

        /// <summary>
        /// Localised heading for an engine category; None and unlisted values give an empty string.
        /// </summary>
        private string GetCustomizationName(VehicleCustomizations id)
        {
            switch (id)
            {
                case VehicleCustomizations.Body:
                    return Language.Get("CUSTOMIZE_BODY", LocalizationSheets.GetName(localizationSheet));
                case VehicleCustomizations.Decals:
                    return Language.Get("CUSTOMIZE_DECALS", LocalizationSheets.GetName(localizationSheet));
                default:
                    return string.Empty;
            }
        }
		
        public Localization.LocalizationSheets.Sheet localizationSheet = Localization.LocalizationSheets.Sheet.Menus;

		/// <summary>
		/// Fills the grid with one swatch per child of the engine's stripesParent, named decal01,
		/// decal02 and so on, then previews selectedDecal; without an engine or stripes parent the
		/// grid stays empty but the preview call still runs.
		/// </summary>
		private void LoadDecalsAndSetSelected()
		{	
			foreach (Transform trans in colorGrid.transform)
			{
				var select = trans.GetComponent<ColorSelect>();
				if (select != null)
				{
					select.colorSelected -= ColorSelected;
				}
			}
			colorGrid.transform.ClearAllChildren();
			
			int currentDecalChoice = CurrentDecal;
			
			if (currentFireEngine != null && currentFireEngine.stripesParent != null)
			{
				// loop through and create a color button for each stripe texture 
				for (int i = 0; i < currentFireEngine.stripesParent.transform.childCount; i++)
				{	
					GameObject obj = NGUITools.AddChild(colorGrid.gameObject, colorSelectPrefab);
					ColorSelect currentSelect = obj.GetComponent<ColorSelect>();
					
					currentSelect.colorId = i;
					currentSelect.colorSelected += ColorSelected;
                    currentSelect.selectedSprite.enabled = (i == selectedDecal) ? true : false;
                    currentSelect.IsSelected = (i == currentDecalChoice) ? true : false;
                    currentSelect.colorSprite.spriteName = "decal0" + (i + 1);
                    currentSelect.colorSprite.color = Color.white;
                    UIButton sprButton = currentSelect.colorSprite.gameObject.GetComponent<UIButton>();
                    if (sprButton != null)
                    {
                        sprButton.normalSprite = currentSelect.colorSprite.spriteName;
                        sprButton.hoverSprite = currentSelect.colorSprite.spriteName;
                        sprButton.disabledSprite = currentSelect.colorSprite.spriteName;
                        sprButton.pressedSprite = currentSelect.colorSprite.spriteName;
                        sprButton.hover = currentSelect.colorSprite.color;
                        sprButton.disabledColor = currentSelect.colorSprite.color;
                        sprButton.pressed = currentSelect.colorSprite.color;
                        sprButton.defaultColor = currentSelect.colorSprite.color;
                    }
				}
				
			}		
			colorGrid.Reposition();
			
			colorGridScroll.ResetPosition();
			ColorSelected(selectedDecal);
		}
		
		
		/// <summary>
		/// The key depends on selectedVehicle, so this reads the body colour (vehicle_Body_Cl) only
		/// while selectedVehicle is 1; an absent key reads as 0, which is Red.
		/// </summary>
		private int CurrentColorId
		{
			get { return PlayerPrefs.GetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl"); }
			set { PlayerPrefs.SetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl", value); }
		}
		
		/// <summary>
		/// An absent key reads as 0, the None costume.
		/// </summary>
		private int CurrentUnitCustomization
		{
			get { return PlayerPrefs.GetInt("selectedUnitCustomization"); }
			set { PlayerPrefs.SetInt("selectedUnitCustomization", value); }
		}
		
		private int CurrentDecal
		{
			get { return PlayerPrefs.GetInt("selected_decal"); }
			set { PlayerPrefs.SetInt("selected_decal", value); }
		}
		
		
		/// <summary>
		/// Fills the grid with one tinted swatch per colorMap entry, marking the saved colour with
		/// IsSelected and the previewed one with selectedSprite, then previews selectedColorId.
		/// </summary>
		private void LoadColorsAndSetSelected(VehicleCustomizations customization)
		{	
			foreach (Transform trans in colorGrid.transform)
			{
				var select = trans.GetComponent<ColorSelect>();
				if (select != null)
				{	
					select.colorSelected -= ColorSelected;
				}
			}
            colorGrid.transform.ClearAllChildren();
		
			foreach (ColorMapCustomization cMap in colorMap)
			{	
				GameObject obj = NGUITools.AddChild(colorGrid.gameObject, colorSelectPrefab);
				ColorSelect currentSelect = obj.GetComponent<ColorSelect>();
				
				currentSelect.colorId = (int)cMap.colorId;
				currentSelect.colorSelected += ColorSelected;
                currentSelect.IsSelected = (CurrentColorId == (int)cMap.colorId) ? true : false;
                currentSelect.selectedSprite.enabled = (cMap.colorId == selectedColorId) ? true : false;
                currentSelect.colorSprite.color = cMap.customColor;
                UIButton sprButton = currentSelect.colorSprite.gameObject.GetComponent<UIButton>();
                if (sprButton != null)
                {
                    sprButton.hover = cMap.customColor;
                    sprButton.disabledColor = cMap.customColor;
                    sprButton.pressed = cMap.customColor;
                    sprButton.defaultColor = cMap.customColor;
                }
			}
			
			colorGrid.Reposition();

            colorGridScroll.ResetPosition();
			ColorSelected((int)selectedColorId);
		}

		

		/// <summary>
		/// Shared swatch handler: moves the preview marker to the swatch whose colorId equals the
		/// argument and records its tint and id; in engine mode it then applies the preview and
		/// sets the buy button the same way as the costume branch of CustomizingItemSelected.
		/// </summary>
		private void ColorSelected( int color )
		{
            for (int i = 0; i < colorGrid.transform.childCount; i++)
            {
                ColorSelect col = colorGrid.transform.GetChild(i).GetComponent<ColorSelect>();
                if (col != null)
                {
                    col.selectedSprite.enabled = (col.colorId == color) ? true : false;
					// If no swatch matches, selectedColor and selectedColorId keep their earlier
					// values.
					if (col.selectedSprite.enabled)
					{
						this.selectedColor = col.colorSprite.color;
						this.selectedColorId = (UsableColors)col.colorId;
					}
                }
            }
			
			if (!vehiclesSelected)
				return;
			
			if (selectedVehicle == 1) //Body colors
			{				
				if (currentFireEngine != null)
				{
					currentFireEngine.SetCustomColors((VehicleCustomizations)selectedVehicle, selectedColor);
				}
				
				int cID = PlayerPrefs.GetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl");
				
				// Example: previewing Yellow while Red is saved reads
				// vehicle_Body_Cl_Yellowpurchased; if it is 1 the button shows Select, otherwise
				// Purchase or NotEnoughMoney.
				if (PlayerPrefs.GetInt("vehicle_" + ((VehicleCustomizations)selectedVehicle).ToString() + "_Cl_" + selectedColorId.ToString() + "purchased", 0) == 1)
				{
					if(cID == (int)selectedColorId)
					{
						buyButton.Mode = PurchaseButton.ButtonMode.Selected;
					}
					else
					{
						buyButton.Mode = PurchaseButton.ButtonMode.Select;
					}
				}
				else
				{
					if (IxberioStatics.costPerCustomization > CurrencyUtility.GetSoftCurrencyValue())
					{
						buyButton.Mode = PurchaseButton.ButtonMode.NotEnoughMoney;
					}
					else
					{
						buyButton.Mode = PurchaseButton.ButtonMode.Purchase;
					}
				}
			}
			else //Decal colors
			{
				// With no preview engine the decal branch does nothing, so selectedDecal and the
				// button mode stay as they were.
				if (currentFireEngine != null)
				{
					currentFireEngine.SetDecal(color);
					selectedDecal = color;
					
					if (PlayerPrefs.GetInt("decal_" + selectedDecal.ToString() + "_purchased", 0) == 1)
					{
						if(CurrentDecal == selectedDecal)
						{
							buyButton.Mode = PurchaseButton.ButtonMode.Selected;
						}
						else
						{
							buyButton.Mode = PurchaseButton.ButtonMode.Select;
						}
					}
					else
					{
						if (IxberioStatics.costPerCustomization > CurrencyUtility.GetSoftCurrencyValue())
						{
							buyButton.Mode = PurchaseButton.ButtonMode.NotEnoughMoney;
						}
						else
						{
							buyButton.Mode = PurchaseButton.ButtonMode.Purchase;
						}
					}
				}
			}
		}

		private bool _customizeFireEngine;	 
	} 
}
