/*
 * Runs the single-use power-up bar: the helicopter call, the extinguisher refill and the turret.
 * Awake hides all icons, builds the purchase dialog hidden, and exposes the component through the
 * static Instance. Extinguisher and turret counts live in PlayerPrefs under the power-up name plus
 * "_amount". A count of zero opens the purchase dialog and pauses the game, and
 * CloseInAppPurchases resumes it. The helicopter is a two-step flow: CallHelicopter places a
 * target marker with OK and Cancel buttons, then OkPressed sends the helicopter or CancelPressed
 * drops the marker.
 */
using Fragment.RescueMobile;
using Fragment.RescueMobile.IAP;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class SingleUsePowerUps : MonoBehaviour
    {
        public GameObject destinationSelectPrefab;
        public GameObject fireHelicopterPrefab;
        public UIWidget okButton;
        public UIWidget cancelButton;
        public GameObject copterIcon;
        public GameObject turretIcon;
        public GameObject extinguisherIcon;
        private GameObject currentSelector;

        public UILabel copterLabel;
        public UILabel extinguisherLabel;
        public UILabel turretLabel;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; only the most recently awakened instance is
        /// reachable through it.
        /// </summary>
        public static SingleUsePowerUps Instance;

        private InAppPurchaseDialog inAppPurchaseParent;
        public GameObject inAppParentPrefab;

        private void Awake()
        {
            Instance = this;
            copterIcon.SetActive(false);
            turretIcon.SetActive(false);
            extinguisherIcon.SetActive(false);
            inAppPurchaseParent = NGUITools.AddChild(gameObject, inAppParentPrefab).GetComponent<InAppPurchaseDialog>();
            inAppPurchaseParent.DialogClosed += CloseInAppPurchases;
            inAppPurchaseParent.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            inAppPurchaseParent.DialogClosed -= CloseInAppPurchases;
            
            Instance = null;
            
            copterIcon.gameObject.SetActive(false);
        }

        private void Start()
        {
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            SetAmountTexts();
            inAppPurchaseParent.gameObject.SetActive(false);
        }

        public void SetAmountTexts()
        {
            // All three counters are blanked, so no amounts are shown on the icons.
            copterLabel.text = string.Empty;
            turretLabel.text = string.Empty;
            extinguisherLabel.text =
                string.Empty;
        }

        public void GameStarted()
        {
        }

        public void EnableCopterIcon()
        {
            copterIcon.gameObject.SetActive(true);
            SetAmountTexts();
        }

        public void CallHelicopter()
        {
            // DestroyImmediate removes any earlier marker in the same call, so only one marker
            // exists at a time.
            if (currentSelector != null)
            {
                DestroyImmediate(currentSelector);
            }
            currentSelector = NGUITools.AddChild(null, destinationSelectPrefab);

            // Casts from the centre of the main camera's view, reaching up to 150 units.
            Ray ray = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().ViewportPointToRay(new Vector3(.5f, .5f, 1f));

            RaycastHit[] hits = Physics.RaycastAll(ray, 150);

            if (hits != null &&
                hits.Length > 0)
            {
                foreach (RaycastHit hit in hits)
                {
                    // Each floor hit moves the marker, so the last floor hit in the array wins;
                    // RaycastAll does not sort hits by distance. The height is flattened to y = 0.
                    if (hit.transform.gameObject.layer == LayerTools.GetLayerNumber(Layer.Floor))
                    {
                        var pos = hit.point;
                        pos.y = 0;
                        currentSelector.transform.position = pos;
                        for (int i = 0; i < currentSelector.transform.childCount; i++)
                        {
                            if (currentSelector.transform.GetChild(i).GetComponent<VectrosityRangeIndicator>() != null)
                            {
                                currentSelector.transform.GetChild(i).GetComponent<VectrosityRangeIndicator>().Range = IxberioStatics.copterExtinguishRange;                                
                            }
                        }
                    }
                }
            }
            
            currentSelector.GetComponent<MovementTarget>().IsActive = true;
            
            okButton.gameObject.SetActive(true);
            cancelButton.gameObject.SetActive(true);

            int margin = 20;

            // With margin 20, OK spans from 0 to its width right of the marker and Cancel spans
            // from minus OK's width to 0. Both start 20 units above the marker.
            okButton.SetAnchor(currentSelector, 0, margin, okButton.width, cancelButton.height + margin);
            cancelButton.SetAnchor(currentSelector, -okButton.width, margin, 0, okButton.height + margin);
        }

        public void ExtinguisherClicked()
        {
            // A stored count of zero opens the purchase dialog and freezes time with timeScale 0,
            // until CloseInAppPurchases sets it back to 1.
            if (PlayerPrefs.GetInt(PowerUp.PowerUps.IncreaseExtinguisher.ToString() + "_amount", 0) == 0)
            {
                inAppPurchaseParent.selectedInAppCategory = PowerUp.PowerUps.IncreaseExtinguisher;
                InAppPurchaseDialog.GetInApps();
                Time.timeScale = 0;
            }
            else
            {
                int amount = PlayerPrefs.GetInt(PowerUp.PowerUps.IncreaseExtinguisher.ToString() + "_amount", 0);
                amount--;
                PlayerPrefs.SetInt(PowerUp.PowerUps.IncreaseExtinguisher.ToString() + "_amount", amount);
                PlayerPrefs.Save();
                foreach (Unit u in StaffManager.Instance.allUnits)
                {
                    var ff = u as Firefighter;
                    if (ff != null)
                    {
                        // Each firefighter gets a full tank added to what is left. Example: max
                        // 100 with 30 left gives 130, which is over the max, so AlignMaxAmount is
                        // called.
                        ff.HandExtinguisher.ExtinguishantAmount += ff.HandExtinguisher.MaxAmountOfExtinguishant;
                        if (ff.HandExtinguisher.MaxAmountOfExtinguishant < ff.HandExtinguisher.ExtinguishantAmount)
                        {
                            ff.HandExtinguisher.AlignMaxAmount();
                        }
                    }
                }
            }
        }

        public void TurretClicked()
        {
            if (PlayerPrefs.GetInt(PowerUp.PowerUps.GiveTurret.ToString() + "_amount", 0) == 0)
            {
                inAppPurchaseParent.selectedInAppCategory = PowerUp.PowerUps.GiveTurret;
                InAppPurchaseDialog.GetInApps();
                Time.timeScale = 0;
            }
            else
            {
                // One turret is spent and saved before the tagged fire engine's turret is turned
                // on.
                int amount = PlayerPrefs.GetInt(PowerUp.PowerUps.GiveTurret.ToString() + "_amount", 0);
                amount--;
                PlayerPrefs.SetInt(PowerUp.PowerUps.GiveTurret.ToString() + "_amount", amount);
                PlayerPrefs.Save();

                GameObject.FindGameObjectWithTag("FireEngine").GetComponent<FireEngineObject>().ActivateTurret();
            }
        }

        public void OkPressed()
        {
            // The mission is told before the helicopter is spawned and sent to the marker's
            // position. The marker is then destroyed, so OkPressed needs CallHelicopter to have
            // run first.
            MissionController.Instance.HelicopterCalled();
            GameObject GO = NGUITools.AddChild(null, fireHelicopterPrefab);
            GO.transform.position = new Vector3(243, 25, -147);
            if (GO != null)
            {               
                FireHelicopter fireHeli = GO.GetComponent<FireHelicopter>();
                if (fireHeli.loadDropped == false)
                {
                    fireHeli.CallFireHelicopter(new Vector3(currentSelector.transform.position.x, currentSelector.transform.position.y, currentSelector.transform.position.z));
                }
            }
            if (currentSelector != null)
            {
                DestroyImmediate(currentSelector);
            }

            // In the ForrestFire_2 mission the copter icon stays visible after use.
            if (LevelStartArguments.Instance.startMission != MissionObjective.Missions.ForrestFire_2)
            {
                copterIcon.gameObject.SetActive(false);
            }
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
        }

        public void CancelPressed()
        {
            if (currentSelector != null)
            {
                DestroyImmediate(currentSelector);
            }
            okButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            // Cancelling gives the copter icon back.
            copterIcon.gameObject.SetActive(true);
        }

        public void CloseInAppPurchases()
        {
            inAppPurchaseParent.gameObject.SetActive(false);
            Time.timeScale = 1;
        }
    }
}
