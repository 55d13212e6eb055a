/*
 * Walks the player through the upgrade menu by toggling named highlights each frame. It runs only
 * when lastPassedLevel is 1 and the stored unitStr value is not above 0; otherwise the component
 * disables itself. The coroutine reads the menu view and upgrade selection to pick which buttons
 * to highlight, and once unitStr turns positive it stops and clears all six highlights.
 */
using Fragment.Utility;
using UnityEngine;
using System.Collections;

using Fragment.RescueMobile.GUI;

namespace Fragment.RescueMobile
{
    public class MenuTutorial : MonoBehaviour
    {
        public MenuRotator menuController;
        public UpgradeInfo upgradeMenuController;

        private IHighlightController Highlights { get { return HighlightController.Instance; } }

        void OnEnable()
        {
			// check if the tutorial has already been played
			if (PlayerPrefs.GetInt("lastPassedLevel") != 1
			    || CurrencyUtility.GetFloat("unitStr", 0) > 0)	
			{
				enabled = false;
				return;
			}

            StartCoroutine(RunMenuTutorial());
        }

        private IEnumerator RunMenuTutorial()
        {
            Highlights.EnableHighlight("OpenUpgradeMenu");

            while (true)
            {
                // In the deep upgrade view the fire fighter button lights while VehiclesSelected
                // is true and the buy button while it is false with vehicle 0 chosen; in every
                // other view only Back lights.
                Highlights.SetHighlight("UpgradeFireFighters",
                        menuController.CurrentView == MenuRotator.ViewStates.UpgradesDeepUpgrade && upgradeMenuController.VehiclesSelected);
                Highlights.SetHighlight("BuyUpgradeButton",
                        menuController.CurrentView == MenuRotator.ViewStates.UpgradesDeepUpgrade && !upgradeMenuController.VehiclesSelected && upgradeMenuController.selectedVehicle == 0);
                Highlights.SetHighlight("BackButton",
                        menuController.CurrentView != MenuRotator.ViewStates.UpgradesDeepUpgrade);
                // Rotation hints: right from Main, left from Mission, none in either upgrade view.
                switch (menuController.CurrentView)
                {
                case MenuRotator.ViewStates.Main:
                    Highlights.EnableHighlight("RotateRight");
                    Highlights.DisableHighlight("RotateLeft");
                    break;
                case MenuRotator.ViewStates.Mission:
                    Highlights.EnableHighlight("RotateLeft");
                    Highlights.DisableHighlight("RotateRight");
                    break;
                case MenuRotator.ViewStates.Upgrades:
                case MenuRotator.ViewStates.UpgradesDeepUpgrade:
                    Highlights.DisableHighlight("RotateLeft");
                    Highlights.DisableHighlight("RotateRight");
                    break;
                }

                if (CurrencyUtility.GetFloat("unitStr", 0) > 0)
                    break;  // tutorial is done

                // Yielding null re-evaluates the highlights once per frame.
                yield return null;
            }

            Highlights.DisableHighlight("RotateLeft");
            Highlights.DisableHighlight("RotateRight");
            Highlights.DisableHighlight("BackButton");
            Highlights.DisableHighlight("OpenUpgradeMenu");
            Highlights.DisableHighlight("BuyUpgradeButton");
            Highlights.DisableHighlight("UpgradeFireFighters");
        }
    }
}
