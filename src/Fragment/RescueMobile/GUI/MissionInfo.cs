/*
 * Shows one mission's card in a menu: its theme icons, the upgrades it requires, a selection tint
 * and a locked-help panel that can be toggled. Theme and requirement icons come from two lazily
 * created GameObjectPools parented under this object, so old children must go back to the pool (in
 * Reset or SetMissionThemes) before new ones are drawn. The Add...RequirementIcon methods fill two
 * per-kind dictionaries with the highest value seen for each upgrade and draw one icon per
 * distinct non-None upgrade. The Get...RequirementValue and IsHardRequirement queries read those
 * dictionaries back, and clickable icons route through MissionRequirementButton.clicked to
 * MenuRotator to open the matching upgrade page.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Fragment.RescueMobile.Localization;
using Fragment.Utility;
using Fragment.Utility.TransformExtensions;

namespace Fragment.RescueMobile.GUI {
    public class MissionInfo : MonoBehaviour {
        //--------------------------------
        #region MEMBERS
        //--------------------------------
        public UILabel titleLabel;
        public UILabel subTitle;
        public UILabel preReq;
        public UISprite lockedLabel;
        public UISprite passedLabel;
        public UILabel passTimeLabel;
        public UISprite[] selectedIndicatorComponents;
        public GameObject missionTimeIcon;
        public UIGrid themeGrid;
        public UIGrid requiresGrid;
        public GameObject themePrefab;
        public GameObject upgradePrefab;
        public ButtonMessage infoBtnMessage;

        /// <summary>
        /// Highlight tint for the indicator sprites of a selected card; SetSelected may still lower
        /// the alpha for the bottom sprite or replace the colour on a locked card.
        /// </summary>
        private Color selectedColor = new Color(0.16862745f, 1.0f, 0.96470588f); //#2BFFF6
        private Color unselectedColor = new Color(0.12941176f, 0.84705882f, 1.0f, 1.0f); //#21D8FF

        /// <summary>
        /// Records which truck upgrades already have an icon in requiresGrid, so repeated calls for
        /// the same upgrade add no second icon; Reset clears it.
        /// </summary>
        private List<UpgradeInfo.FireTruckUpgrades> addedTruckUpgrades = new List<UpgradeInfo.FireTruckUpgrades>();
        private List<UpgradeInfo.FirefighterUpgrades> addedFighterUpgrades = new List<UpgradeInfo.FirefighterUpgrades>();

        /// <summary>
        /// Highest value requested per truck upgrade for this mission, None included;
        /// GetTruckRequirementValue returns 0 for keys that are not present.
        /// </summary>
        public Dictionary<UpgradeInfo.FireTruckUpgrades, float> truckUpgradesValues = new Dictionary<UpgradeInfo.FireTruckUpgrades, float>();
        public Dictionary<UpgradeInfo.FirefighterUpgrades, float> fighterUpgradesValues = new Dictionary<UpgradeInfo.FirefighterUpgrades, float>();

        /// <summary>
        /// Write-only: fills the locked-help label with localized text, passing the mission's name
        /// as the format argument.
        /// </summary>
        public MissionObjective.Missions UnlockedMission {
            set {
               lockedInfo.SetLocalizedText(LocalizationSheets.Sheet.Menus,"LOCKED_MISSION_HELP", MissionObjective.GetMissionName( (int) value));
            }
        }


        /// <summary>
        /// True while the locked-help panel is shown; only MissionLockedClicked flips it, and Reset
        /// reads it to close the panel.
        /// </summary>
        private bool lockedInfoVisible = false;

        [SerializeField]
        private GameObjectPool _upgradeIconPool;
        /// <summary>
        /// Creates the pool on first use if none was assigned in the Inspector, and falls back to
        /// upgradePrefab when the pool has no prefab, so the first GetInstance call has something
        /// to clone.
        /// </summary>
        public GameObjectPool UpgradeIconPool {
            get {
                if( _upgradeIconPool == null) {
                    _upgradeIconPool = CreatePool("UpgradeIcons");
                }
                if( _upgradeIconPool.prefab == null) {
                    _upgradeIconPool.prefab = upgradePrefab;
                }
                return _upgradeIconPool;
            }
            set {
                _upgradeIconPool = value;
            }
        }

        [SerializeField]
        private GameObjectPool _themeIconPool;
        /// <summary>
        /// Same lazy set-up as UpgradeIconPool, using themePrefab for the theme sprites.
        /// </summary>
        public GameObjectPool ThemeIconPool {
            get {
                if( _themeIconPool == null) {
                    _themeIconPool = CreatePool("ThemeIcons");
                }
                if( _themeIconPool.prefab == null) {
                    _themeIconPool.prefab = themePrefab;
                }
                return _themeIconPool;
            }
            set {
                _themeIconPool = value;
            }
        }

        /// <summary>
        /// Set when any truck requirement added since the last Reset was marked hard; it is one
        /// flag for the whole mission rather than one per upgrade, and IsHardRequirement depends on
        /// that.
        /// </summary>
        public bool containsHardTruckRequirement;
        public bool containsHardFighterRequirement;

        public GameObject lockedInfoParent;
        public UILabel lockedInfo;
        //--------------------------------
        #endregion
        //--------------------------------

        //--------------------------------
        #region MONOBEHAVIOUR
        //--------------------------------
        void Start() {
            // The info button starts visible and the locked-help panel hidden, which matches the
            // initial false in lockedInfoVisible.
            infoBtnMessage.gameObject.SetActive(true);
            if(lockedInfoParent != null) {
                lockedInfoParent.SetActive(false);
            }
        }

        //--------------------------------
        #endregion
        //--------------------------------

        //--------------------------------
        #region MEMBERFUNCTIONS
        //--------------------------------

        private GameObjectPool CreatePool(string name) {
            // New child object under this transform, used by both pool properties when no pool is
            // assigned.
            GameObjectPool pool = new GameObject(name).AddComponent<GameObjectPool>();
            pool.transform.Reparent(transform);
            // The GUI layer keeps pooled icons on the same layer the rest of this UI uses.
            pool.gameObject.layer = LayerTools.ToInt(Layer.GUI);
            return pool;
        }

        /// <summary>
        /// Returns the card to an empty state so it can be reused for another mission: icons go
        /// back to their pools, the locked-help panel closes if open, and all requirement data and
        /// hard flags are cleared.
        /// </summary>
        public void Reset() {
            ThemeIconPool.PoolChildren(themeGrid.transform);
            // MissionLockedClicked toggles, so calling it only while visible closes the panel
            // instead of opening it.
            if(lockedInfoVisible) {
                MissionLockedClicked();
            }
            // Handlers are detached before the buttons go back to the pool, or a reused button
            // would keep the old delegate and fire it again; both are removed because a button may
            // carry either one.
            for(int i = 0; i < requiresGrid.transform.childCount; ++i) {
                requiresGrid.transform.GetChild(i).GetComponent<MissionRequirementButton>().clicked -= VehicleRequirementClicked;
                requiresGrid.transform.GetChild(i).GetComponent<MissionRequirementButton>().clicked -= FirefighterRequirementClicked;
            }
            UpgradeIconPool.PoolChildren(requiresGrid.transform);
            addedTruckUpgrades.Clear();
            addedFighterUpgrades.Clear();
            truckUpgradesValues.Clear();
            fighterUpgradesValues.Clear();
            containsHardTruckRequirement = false;
            containsHardFighterRequirement = false;
        }
        /// <summary>
        /// Pools any previous theme icons first, then draws one sprite per theme in array order; an
        /// empty array leaves the grid empty.
        /// </summary>
        public void SetMissionThemes(MissionObjective.MissionThemes[] themes) {
            ThemeIconPool.PoolChildren(themeGrid.transform);
            foreach (var theme in themes) {
                UISprite icon = ThemeIconPool.GetInstance<UISprite>(themeGrid.transform, true);
                icon.spriteName = MissionObjective.GetMissionThemeIcon(theme);
            }
            themeGrid.Reposition();
        }
        /// <summary>
        /// Example: three calls for the same truck upgrade with values 2, 5 and then 3 leave its
        /// stored value at 5 and draw a single icon; one hard call anywhere sets the mission-wide
        /// hard flag.
        /// </summary>
        public void AddMissionTruckRequirementIcon(UpgradeInfo.FireTruckUpgrades req, bool enableClick, float value, bool isHardRequirement) {

            if(isHardRequirement)
                containsHardTruckRequirement = true;

            if(truckUpgradesValues.ContainsKey(req)) {
                if(truckUpgradesValues[req] < value)
                    truckUpgradesValues[req] = value;
            } else {
                truckUpgradesValues.Add(req, value);
            }

            // None still gets a value stored above but never gets an icon.
            if(req != UpgradeInfo.FireTruckUpgrades.None && !addedTruckUpgrades.Contains(req)) {
                addedTruckUpgrades.Add(req);
                MissionRequirementButton newUpgradeButton = UpgradeIconPool.GetInstance<MissionRequirementButton>(requiresGrid.transform, true);
                if(newUpgradeButton != null) {
                    newUpgradeButton.requirementIcon.spriteName = InfoMenuBase.GetTruckUpgradeIcon(req);
                    // Without enableClick the icon is shown but no click handler is attached, so
                    // tapping it does nothing.
                    if(enableClick) {
                        newUpgradeButton.clicked += VehicleRequirementClicked;
                        // The enum value is stored as the int index and cast back in
                        // VehicleRequirementClicked.
                        newUpgradeButton.index = (int)req;
                    }
                }
                requiresGrid.Reposition();
            }

            // Runs after every add, so preReq is empty once any requirement has been added.
            CheckLocalization();
        }
        /// <summary>
        /// Same flow as AddMissionTruckRequirementIcon, but for firefighter upgrades, with the icon
        /// name taken from UpgradeInfo.
        /// </summary>
        public void AddMissionUnitRequirementIcon(UpgradeInfo.FirefighterUpgrades req, bool enableClick, float value, bool isHardRequirement) {

            if(isHardRequirement)
                containsHardFighterRequirement = true;

            if(fighterUpgradesValues.ContainsKey(req)) {
                if(fighterUpgradesValues[req] < value)
                    fighterUpgradesValues[req] = value;
            } else {
                fighterUpgradesValues.Add(req, value);
            }


            if(req != UpgradeInfo.FirefighterUpgrades.None && !addedFighterUpgrades.Contains(req)) {
                addedFighterUpgrades.Add(req);
                MissionRequirementButton newUpgradeButton = UpgradeIconPool.GetInstance<MissionRequirementButton>(requiresGrid.transform, true);
                if(newUpgradeButton != null) {
                    newUpgradeButton.requirementIcon.spriteName = UpgradeInfo.GetFirefighterUpgradeIcon(req);
                    if(enableClick) {
                        newUpgradeButton.clicked += FirefighterRequirementClicked;
                        newUpgradeButton.index = (int)req;
                    }
                }
                requiresGrid.Reposition();
            }

            CheckLocalization();
        }

        /// <summary>
        /// Only clears the prerequisite label.
        /// </summary>
        private void CheckLocalization() {
            preReq.text = string.Empty;
        }

        /// <summary>
        /// Receives the index set in AddMissionTruckRequirementIcon and casts it back to the truck
        /// upgrade enum for MenuRotator.
        /// </summary>
        private void VehicleRequirementClicked(int index) {
            MenuRotator.instance.JumpToVehicleUpgrade((UpgradeInfo.FireTruckUpgrades) index);
        }
        private void FirefighterRequirementClicked(int index) {
            MenuRotator.instance.JumpToFirefighterUpgrade((UpgradeInfo.FirefighterUpgrades) index);
        }


        /// <summary>
        /// Returns 0 for upgrades that were never added, including any time after Reset.
        /// </summary>
        public float GetTruckRequirementValue(UpgradeInfo.FireTruckUpgrades upg) {
            if(truckUpgradesValues.ContainsKey(upg))
                return truckUpgradesValues[upg];
            return 0.0f;
        }
        public float GetFighterRequirementValue(UpgradeInfo.FirefighterUpgrades upg) {
            if(fighterUpgradesValues.ContainsKey(upg))
                return fighterUpgradesValues[upg];
            return 0.0f;
        }

        /// <summary>
        /// The colour is chosen in order and later steps win. Example: a sprite named "Bottom" on a
        /// selected card gets the selected tint with alpha 0.5, because the name is compared in
        /// lower case; if the locked label is active, every sprite becomes white at alpha 0.3
        /// instead.
        /// </summary>
        public void SetSelected(bool selected) {
            foreach(var sprite in selectedIndicatorComponents) {
                sprite.color = selected ? selectedColor : unselectedColor;
                if(sprite.gameObject.name.ToLower() == "bottom") {
                    var temp = sprite.color;
                    temp.a = 0.5f;
                    sprite.color = temp;
                }
                if(lockedLabel.gameObject.activeSelf) {
                    sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
                }

                // Copying the colour into every UIButton state stops the button's own hover or
                // press tinting from replacing the colour just set.
                if(sprite.GetComponent<UIButton>() != null) {
                    UIButton button = sprite.GetComponent<UIButton>();
                    button.defaultColor = sprite.color;
                    button.hover = sprite.color;
                    button.disabledColor = sprite.color;
                    button.pressed = sprite.color;
                }

            }
        }

        /// <summary>
        /// True when the mission has any hard truck requirement and this upgrade is among its truck
        /// requirements; this upgrade need not be the one that was marked hard.
        /// </summary>
        internal bool IsHardRequirement(UpgradeInfo.FireTruckUpgrades actualUpgrade) {
            return containsHardTruckRequirement && truckUpgradesValues.ContainsKey(actualUpgrade);
        }

        internal bool IsHardRequirement(UpgradeInfo.FirefighterUpgrades actualUpgrade) {
            return containsHardFighterRequirement && fighterUpgradesValues.ContainsKey(actualUpgrade);
        }

        /// <summary>
        /// Toggles the locked-help panel; the info button is shown only while the panel is hidden.
        /// </summary>
        public void MissionLockedClicked() {
            lockedInfoVisible = !lockedInfoVisible;
            infoBtnMessage.gameObject.SetActive(! lockedInfoVisible);
            if(lockedInfoParent != null) {
                lockedInfoParent.SetActive(lockedInfoVisible);
            }
        }

        //--------------------------------
        #endregion
        //--------------------------------

        internal void item_ButtonClicked(int arg1, ButtonMessage.ButtonActions arg2, bool arg3, MissionObjective.Missions arg4) {
            // The arguments are ignored; any click reported through this handler toggles the
            // locked-help panel.
            MissionLockedClicked();
        }
    }
}
