/*
 * Fills the vehicle menu's grid with one selectable cell per fire engine each time the menu is
 * enabled, tracks the selected vehicle, and handles buying and choosing vehicles. The chosen
 * engine id is kept in PlayerPrefs under "currentFireEngine". The menu starts on that id, and
 * every cell click goes through VehicleSelected. Purchases go through a confirm dialog whose
 * callbacks take soft currency and unlock the engine. When a camera mover and a zoom target are
 * both set, the camera moves to the target on enable and resets on disable.
 */
using UnityEngine;
using Fragment.Utility.TransformExtensions;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.Tracking;
using Fragment.Utility;

namespace Fragment.RescueMobile.GUI
{
    public class VehicleInfo : InfoMenuBase
    {
        public CameraMover cameraMover;
        public Transform zoomPosition;
        Fragment.Utility.ObjectPool<Transform> _vehiclePool;
        private Fragment.Utility.ObjectPool<Transform> VehicleSelectPool
        {
            get
            {
                // The pool is created on first use from vehicleSelectPrefab and kept for later
                // enables.
                _vehiclePool = _vehiclePool ?? new Fragment.Utility.ObjectPool<Transform>(vehicleSelectPrefab);
                return _vehiclePool;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnregisterEventHandlers();
        }

        void UnregisterEventHandlers()
        {
            // Cells already destroyed are skipped; removing the handler stops cell clicks from
            // reaching this destroyed menu.
            for (int i=0; i<selectableVehicles.Count; i++)
            {
                if (selectableVehicles[i] != null)
                    selectableVehicles[i].vehicleWasClicked -= VehicleSelected;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Destroys the current engine object when the menu closes and writes pending
            // PlayerPrefs changes, such as the highlight flag, to disk.
            if (currentFireEngine != null)
                GameObject.Destroy(currentFireEngine.gameObject);			
            PlayerPrefs.Save();

            if (cameraMover != null && zoomPosition != null)
                cameraMover.ResetPosition();
        }

        public override void Awake()
        {
            base.Awake();
        }

        private void OnEnable()
        {
            // Old cells and their references are cleared first, so each enable rebuilds the grid
            // from scratch.
            this.scrollGrid.transform.ClearAllChildren();
            selectableVehicles.Clear();
            int engineCount = fireEnginePrefabs.Length;
            // In Vanilla mode only the first 3 vehicles are shown, because
            // the fourth belongs to the Stormfront add-on.
            if (MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Vanilla)
            {
                engineCount = 3;
            }
            for (int i = 0; i < engineCount; i++)
            {
                Transform instance = VehicleSelectPool.GetInstance(this.scrollGrid.transform);
                selectableVehicles.Add(instance.GetComponent<VehicleGridSelecting>());
                // Sprite names are one-based, so the first cell uses "upgrade_vehicle1".
                selectableVehicles[selectableVehicles.Count-1].icon.spriteName = "upgrade_vehicle"+(i+1).ToString();
                selectableVehicles[selectableVehicles.Count-1].index = i;
                selectableVehicles[selectableVehicles.Count-1].vehicleWasClicked += VehicleSelected;

                // if gamemode is stormfront. on last truck add highlight.
                if(i == engineCount-1 && MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront)
                {
                    ScaleHighlight scaleHighlight = selectableVehicles[selectableVehicles.Count-1].icon.gameObject.AddComponent<ScaleHighlight>();
                    // The highlight component is added on every enable but switched on only the
                    // first time, after which the PlayerPrefs flag stays set.
                    if(PlayerPrefs.GetInt("FireEngine4_highlighted", 0) == 0)
                    {
                        scaleHighlight.IsActive = true; // Highlight scaling
                        PlayerPrefs.SetInt("FireEngine4_highlighted", 1);
                    }
                }
            }
            this.scrollGrid.Reposition();
            // Selects the stored engine, 0 by default, which also sets up the buy button for it.
            VehicleSelected(PlayerPrefs.GetInt("currentFireEngine", 0));
            if (cameraMover != null && zoomPosition != null)
                cameraMover.MoveToPosition(zoomPosition);

            // Calls StupidGridSJustWontReposition by name after 0.75 seconds to reposition the
            // grid once more; renaming that method stops this call from running.
            Invoke("StupidGridSJustWontReposition", (0.75f));
        }

        void StupidGridSJustWontReposition()
        {
            this.scrollGrid.Reposition();
        }

        public void VehicleSelected(int id)
        {
            this.GridItemSelected(id, true);
            this.VehicleClicked(id);
            SetFireTruckValues();
            this.GridItemSelected(id, true);

            SetupBuyButton(true);
        }

        protected override void BuyClicked()
        {
            if (buyButton.Mode == PurchaseButton.ButtonMode.Purchase)
            {
                // When CheckTrialMode returns true, no dialog opens. The prompt is the localized
                // VEHICLE_BUY_PROMPT with the engine's soft-currency cost formatted in.
                if (!MenuRotator.CheckTrialMode())
                {
                    ConfirmDialog dialog = MenuRotator.instance.LaunchConfirmView();
                    dialog.dialogText.text = string.Format(Language.Get("VEHICLE_BUY_PROMPT",
                                                LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), currentFireEngine.softCurrencyCost);
                    dialog.dialogCancelled += PurchaseCancelled;
                    dialog.dialogOk += PurhaseConfirmed;
                }
            }
            else if (buyButton.Mode == PurchaseButton.ButtonMode.Select)
            {
                // Select mode stores the engine as current and marks the button Selected. The
                // event number is one-based, so engine id 0 logs "Vehicle_Select_1".
                PlayerPrefs.SetInt("currentFireEngine", currentFireEngine.id);
                buyButton.Mode = PurchaseButton.ButtonMode.Selected;
                PlayerPrefs.Save();
                FlurryTracker.LogEvent("Vehicle_Select_" + (PlayerPrefs.GetInt("currentFireEngine", 0) + 1), false);
            }
        }

        public override void PurhaseConfirmed(ConfirmDialog dlg)
        {
            // Both callbacks detach both handlers, so the dialog reports to this menu at most
            // once.
            dlg.dialogCancelled -= PurchaseCancelled;
            dlg.dialogOk -= PurhaseConfirmed;
            // The cost is passed negated to take currency away. The engine is unlocked and stored
            // before VehicleSelected refreshes the menu, so the refresh sees the unlocked state.
            CurrencyUtility.AdjustSoftCurrencyAmount(-currentFireEngine.softCurrencyCost);
            currentFireEngine.currentInfo.isUnlocked = true;
            currentFireEngine.StoreValues();
            PlayerPrefs.SetInt("currentFireEngine", currentFireEngine.id);
            VehicleSelected(currentFireEngine.id);
            MenuRotator.instance.ResetTruckUpgradeData();
            buyEffect.Play();
            FlurryTracker.LogEvent("Vehicle_Purchase_" + (currentFireEngine.id + 1), false);
            FlurryTracker.LogEvent("Vehicle_Select_" + (PlayerPrefs.GetInt("currentFireEngine", 0) + 1), false);
            PlayerPrefs.Save();
        }

        public override void PurchaseCancelled(ConfirmDialog dlg)
        {
            dlg.dialogCancelled -= PurchaseCancelled;
            dlg.dialogOk -= PurhaseConfirmed;
        }
    }
}
