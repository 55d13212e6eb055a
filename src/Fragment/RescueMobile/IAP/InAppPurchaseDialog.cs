/*
 * Builds the power-up store from store products and credits completed purchases to saved counters.
 * Show fetches one product per power-up and pack size, records which power-up each product id
 * belongs to, builds the category buttons once and opens the selected category. CategorySelected
 * rebuilds the item buttons for one power-up, and a buy click hands the id to Unibiller.
 * Unibiller's completion and failure events are handled only while the component is enabled, and a
 * completed purchase's id is looked up in the list Show built to find the power-up and amount to
 * add.
 */
using System;
using System.Collections.Generic;
using Fragment.RescueMobile.Tracking;
using UnityEngine;

namespace Fragment.RescueMobile.IAP
{
    /// <summary>
    /// The power-up store: one InAppCategory per power-up and one InAppItem per pack of the selected
    /// power-up. A completed purchase adds the pack's amount to the "&lt;PowerUp&gt;_amount" counter
    /// that SingleUsePowerUps spends.
    /// </summary>
    public class InAppPurchaseDialog : MonoBehaviour
    {
        /// <summary>
        /// Pack sizes offered per power-up; each becomes the last part of a product id.
        /// </summary>
        private static readonly int[] PackAmounts = { 1, 5, 10 };

        public event Action DialogClosed;

        public PowerUp.PowerUps selectedInAppCategory;
        public UIPanel myPanel;
        public GameObject iapParent;
        public UIGrid categoryGrid;
        public GameObject categoryPrefab;
        public UIGrid itemGrid;
        public GameObject itemPrefab;

        /// <summary>
        /// The instance that GetInApps opens; the most recently awoken dialog.
        /// </summary>
        private static InAppPurchaseDialog current;

        private readonly List<WaitingInAppItem> products = new List<WaitingInAppItem>();
        /// <summary>
        /// Maps each product id to its power-up, so a selection or a completed purchase can find
        /// the power-up from the id alone.
        /// </summary>
        private readonly Dictionary<string, PowerUp.PowerUps> productPowerUps = new Dictionary<string, PowerUp.PowerUps>();
        private readonly List<InAppCategory> categories = new List<InAppCategory>();
        private readonly List<InAppItem> items = new List<InAppItem>();

        private void Awake()
        {
            current = this;
        }

        /// <summary>
        /// Subscriptions follow the enabled state; CloseClicked sets enabled to false, which
        /// detaches both handlers.
        /// </summary>
        private void OnEnable()
        {
            Unibiller.onPurchaseComplete += PurchaseComplete;
            Unibiller.onPurchaseFailed += PurchaseFailed;
        }

        private void OnDisable()
        {
            Unibiller.onPurchaseComplete -= PurchaseComplete;
            Unibiller.onPurchaseFailed -= PurchaseFailed;
        }

        private void OnDestroy()
        {
            // Cleared only when this instance is the registered one, so a newer dialog's
            // registration is kept.
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// Fetches the store's power-up packs and shows them in the scene's store dialog, opened on
        /// its selected category.
        /// </summary>
        public static void GetInApps()
        {
            current.Show();
        }

        public static string MyEscapeURL(string text)
        {
            // Percent-encodes reserved characters, so a space becomes %20.
            return Uri.EscapeDataString(text);
        }

        /// <summary>
        /// The dialog's close button.
        /// </summary>
        public void CloseClicked()
        {
            enabled = false;
            myPanel.enabled = false;
            iapParent.SetActive(false);
            if (DialogClosed != null)
            {
                DialogClosed();
            }
        }

        private void Show()
        {
            gameObject.SetActive(true);
            enabled = true;
            myPanel.enabled = true;
            iapParent.SetActive(true);

            // Both lists are cleared before refilling: Dictionary.Add throws on a key already
            // present, which a second Show would hit for every id.
            Unibiller.Initialise(null);
            products.Clear();
            productPowerUps.Clear();
            // Counts up from zero to the value before Last, so every power-up before Last gets
            // products.
            for (PowerUp.PowerUps powerUp = 0; powerUp < PowerUp.PowerUps.Last; powerUp++)
            {
                foreach (int amount in PackAmounts)
                {
                    // With the amount 5, the id ends in ".5"; the power-up's name is lowercased in
                    // the middle part.
                    string id = "powerup." + powerUp.ToString().ToLowerInvariant() + "." + amount;
                    PurchasableItem item = Unibiller.GetPurchasableItemById(id);
                    products.Add(new WaitingInAppItem(id, powerUp.ToString(), item.localizedPriceString, string.Empty, string.Empty, amount));
                    productPowerUps.Add(id, powerUp);
                }
            }

            // Category buttons are made on the first Show only and reused on later ones, while the
            // products above are fetched again each time.
            if (categories.Count == 0)
            {
                for (PowerUp.PowerUps powerUp = 0; powerUp < PowerUp.PowerUps.Last; powerUp++)
                {
                    InAppCategory category = NGUITools.AddChild(categoryGrid.gameObject, categoryPrefab).GetComponent<InAppCategory>();
                    category.Id = powerUp;
                    category.selected += CategorySelected;
                    categories.Add(category);
                }
                categoryGrid.Reposition();
            }
            // Opens on the category last selected, or the serialized default on the first Show.
            CategorySelected(selectedInAppCategory);
        }

        private void CategorySelected(PowerUp.PowerUps powerUp)
        {
            selectedInAppCategory = powerUp;
            foreach (InAppCategory category in categories)
            {
                category.SetSelected(powerUp);
            }

            // The old buttons are unsubscribed and destroyed first, so only the selected
            // power-up's packs stay in the grid.
            foreach (InAppItem item in items)
            {
                item.buyClicked -= BuyClicked;
                Destroy(item.gameObject);
            }
            items.Clear();

            foreach (WaitingInAppItem product in products)
            {
                // Keeps the three packs of the chosen power-up; with PackAmounts of 1, 5 and 10
                // their labels read x1, x5 and x10.
                if (productPowerUps[product.Id] != powerUp)
                {
                    continue;
                }
                InAppItem item = NGUITools.AddChild(itemGrid.gameObject, itemPrefab).GetComponent<InAppItem>();
                item.id = product.Id;
                item.priceLabel.text = product.Price;
                item.amountLabel.text = "x" + product.AmountToGive;
                item.topSellerObj.SetActive(false);
                item.buyClicked += BuyClicked;
                items.Add(item);
            }
            itemGrid.Reposition();
        }

        private void BuyClicked(string id)
        {
            Unibiller.initiatePurchase(id, string.Empty);
        }

        private void PurchaseComplete(PurchasableItem item)
        {
            // An id not found among the fetched products credits nothing; a matching one credits
            // its pack once.
            foreach (WaitingInAppItem product in products)
            {
                if (product.Id == item.Id)
                {
                    // Buying the 10 pack adds 10 to the stored count under the key
                    // "<PowerUp>_amount", starting from 0 if none is saved.
                    string key = productPowerUps[product.Id].ToString() + "_amount";
                    PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + product.AmountToGive);
                    PlayerPrefs.Save();

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("ItemId", item.Id);
                    FlurryTracker.LogEvent("IN_APP_PURCHASE_SUCCESS", parameters);
                }
            }
        }

        private void PurchaseFailed(PurchasableItem item)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ItemId", item.Id);
            FlurryTracker.LogEvent("IN_APP_PURCHASE_FAILED", parameters);
            Debug.LogWarning("InAppPurchaseDialog::PurchaseFailed - " + item.Id);
        }
    }
}
