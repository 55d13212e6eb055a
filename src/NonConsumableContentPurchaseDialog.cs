/*
 * Runs the purchase dialog for one non-consumable in-app item through the Unibiller API. When
 * billing is ready, it may restore past transactions and shows the localized price. OkPressed
 * starts a purchase, or fakes a completed one in debug builds and the editor. The purchase
 * callbacks switch between the content, progress and success/fail panels and log a tracking event
 * each time. The purchase handlers are attached only while the object is enabled, whereas the
 * ready handler is attached in Awake.
 */
using UnityEngine;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Localization;

public class NonConsumableContentPurchaseDialog : MonoBehaviour {
    public UILabel textLabel;
    public GameObject contentParent;
    public GameObject successFailParent;
    public GameObject failParent;
    public GameObject successParent;
    public GameObject progressParent;
    public UILabel successLabel;
    public UILabel priceLabel;

    string failString = string.Empty;


    void Awake() {
        // Subscribing first and then checking Initialised covers both orders: if billing became
        // ready before this Awake, the handler is called directly with SUCCESS.
        Unibiller.onBillerReady += Unibiller_onBillerReady;

        if(Unibiller.Initialised)
            Unibiller_onBillerReady(UnibillState.SUCCESS);
    }
    void OnEnable() {
        Unibiller.onPurchaseCancelled += Unibiller_onPurchaseCancelled;
        Unibiller.onPurchaseComplete += Unibiller_onPurchaseComplete;
        Unibiller.onPurchaseDeferred += Unibiller_onPurchaseDeferred;
        Unibiller.onPurchaseFailed += Unibiller_onPurchaseFailed;
        Unibiller.onPurchaseRefunded += Unibiller_onPurchaseRefunded;
    }
    void OnDisable() {
        Unibiller.onPurchaseCancelled -= Unibiller_onPurchaseCancelled;
        Unibiller.onPurchaseComplete -= Unibiller_onPurchaseComplete;
        Unibiller.onPurchaseDeferred -= Unibiller_onPurchaseDeferred;
        Unibiller.onPurchaseFailed -= Unibiller_onPurchaseFailed;
        Unibiller.onPurchaseRefunded -= Unibiller_onPurchaseRefunded;
        Unibiller.onBillerReady -= Unibiller_onBillerReady;
    }
    void OnDestroy() {
        Unibiller.onPurchaseCancelled -= Unibiller_onPurchaseCancelled;
        Unibiller.onPurchaseComplete -= Unibiller_onPurchaseComplete;
        Unibiller.onPurchaseDeferred -= Unibiller_onPurchaseDeferred;
        Unibiller.onPurchaseFailed -= Unibiller_onPurchaseFailed;
        Unibiller.onPurchaseRefunded -= Unibiller_onPurchaseRefunded;
        Unibiller.onBillerReady -= Unibiller_onBillerReady;
    }

    void Unibiller_onBillerReady(UnibillState obj) {
        if(obj != UnibillState.CRITICAL_ERROR) {
            string firstLaunch = PlayerPrefs.GetString("firstRunDate", string.Empty);
            // Restore runs when nothing is stored yet under the firstRunDate key that NewsRotator
            // also writes, or when the level arguments mark a first run, so the result depends on
            // which of the two runs first.
            if(firstLaunch == string.Empty || LevelStartArguments.Instance.firstRun) {
                Debug.LogError("NonConsumableContentPurchaseDialog::Unibiller_onBillerReady - do non-consumable restore");
                Unibiller.restoreTransactions();
            }

            priceLabel.text = string.Format(Language.Get("IAP_PRICE", "Menus"), Unibiller.GetPurchasableItemById("com.cyderix.upg1").localizedPriceString);
        } else {
            Debug.LogError("NonConsumableContentPurchaseDialog::Unibiller_onBillerReady - error initializing, can't restore");
        }
    }

    /// <summary>
    /// A refund sends the menu back through MenuRotator's vanilla button handler.
    /// </summary>
    void Unibiller_onPurchaseRefunded(PurchasableItem obj) {
        MenuRotator.instance.VanillaButtonClicked();
    }

    /// <summary>
    /// Closes the dialog, hides the result and progress panels, then notifies MenuRotator through
    /// its upgrade button handler.
    /// </summary>
    public void CloseOk() {
        gameObject.SetActive(false);
        successFailParent.SetActive(false);
        progressParent.SetActive(false);
        MenuRotator.instance.Upg1ButtonClicked();
    }
    /// <summary>
    /// Builds a mailto link with an escaped subject and a body holding the errors from the last
    /// failed purchase; the body has no errors if no failure has happened yet.
    /// </summary>
    public void SendSupportMail() {
        string supportMailAddress = "support@cyderix.example";
        string subject = Fragment.RescueMobile.IAP.InAppPurchaseDialog.MyEscapeURL("In app purchase error");
        string body = Fragment.RescueMobile.IAP.InAppPurchaseDialog.MyEscapeURL("\n\nError:\n"+failString);
        Application.OpenURL("mailto:" + supportMailAddress + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// Shows the fail panel, joins every reported error with ", " after each one, so a trailing ",
    /// " remains, logs the errors with the item's LocalId and keeps them for SendSupportMail.
    /// </summary>
    void Unibiller_onPurchaseFailed(PurchasableItem obj) {
        successFailParent.gameObject.SetActive(true);
        failParent.gameObject.SetActive(true);
        successParent.gameObject.SetActive(false);
        progressParent.SetActive(false);
        string allErrors = string.Empty;
        if(Unibiller.Errors != null) {
            for(int i = 0; i < Unibiller.Errors.Length; ++i) {
                allErrors += Unibiller.Errors[i].ToString() + ", ";
            }
        }
        System.Collections.Generic.Dictionary<string, string> errorParams = new System.Collections.Generic.Dictionary<string, string>();
        errorParams.Add("ItemId", obj.LocalId);
        errorParams.Add("Error", allErrors);
        Fragment.RescueMobile.Tracking.FlurryTracker.LogEvent("IN_APP_PURCHASE_FAILED", errorParams, false);
        failString = allErrors;
        Debug.LogError(this.GetType().Name + "::Unibiller_onPurchaseFailed - error: " + failString);
    }

    /// <summary>
    /// A deferred purchase uses the success panel, but shows waiting-for-approval text instead of
    /// the success text.
    /// </summary>
    void Unibiller_onPurchaseDeferred(PurchasableItem obj) {
        successFailParent.gameObject.SetActive(true);
        failParent.gameObject.SetActive(false);
        successParent.gameObject.SetActive(true);

        System.Collections.Generic.Dictionary<string, string> errorParams = new System.Collections.Generic.Dictionary<string, string>();
        errorParams.Add("ItemId", obj.Id);
        Fragment.RescueMobile.Tracking.FlurryTracker.LogEvent("IN_APP_PURCHASE_DEFERRED", errorParams, false);
        successLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "IN_APP_WAITING_APPROVAL_IOS");
    }

    /// <summary>
    /// The tracking event records the item's LocalId and localized price.
    /// </summary>
    void Unibiller_onPurchaseComplete(PurchasableItem obj) {
        successFailParent.gameObject.SetActive(true);
        failParent.gameObject.SetActive(false);
        successParent.gameObject.SetActive(true);

        System.Collections.Generic.Dictionary<string, string> errorParams = new System.Collections.Generic.Dictionary<string, string>();
        errorParams.Add("ItemId", obj.LocalId);
        errorParams.Add("LocalizedPriceString", obj.localizedPriceString);
        Fragment.RescueMobile.Tracking.FlurryTracker.LogEvent("IN_APP_PURCHASE_SUCCESS", errorParams, false);
        successLabel.SetLocalizedText(LocalizationSheets.Sheet.Menus, "IN_APP_PURCHASE_SUCCESS");
    }

    /// <summary>
    /// After a cancel, the item content is shown again so the player can retry or close the dialog.
    /// </summary>
    void Unibiller_onPurchaseCancelled(PurchasableItem obj) {
        System.Collections.Generic.Dictionary<string, string> errorParams = new System.Collections.Generic.Dictionary<string, string>();
        errorParams.Add("ItemId", obj.Id);
        Fragment.RescueMobile.Tracking.FlurryTracker.LogEvent("IN_APP_PURCHASE_CANCELLED", errorParams, false);
        contentParent.SetActive(true);
    }

    /// <summary>
    /// Shows the content panel; none of the game mode cases does anything more.
    /// </summary>
    internal void Initialize(MenuRotator.GameMode gameMode) {
        contentParent.SetActive(true);
        switch(gameMode) {
            case MenuRotator.GameMode.Vanilla:
                break;
            case MenuRotator.GameMode.Stormfront:
                break;
            default:
                break;
        }
    }
    public void OkPressed() {
        // In debug builds and the editor no store is contacted: a debug flag is saved and the
        // completion handler runs directly, so the success panel appears without payment.
        if(Debug.isDebugBuild || Application.isEditor) {
            PlayerPrefs.SetInt("debugUpgPurchased", 1);
            PurchasableItem item = Unibiller.GetPurchasableItemById("com.cyderix.upg1");
            Unibiller_onPurchaseComplete(item);
        } else {
            // Real purchases hide the content and show the progress panel until a purchase
            // callback replaces it.
            contentParent.SetActive(false);
            successFailParent.gameObject.SetActive(false);
            progressParent.SetActive(true);
            Unibiller.initiatePurchase("com.cyderix.upg1", string.Empty);
        }
    }

    public void CancelPressed() {
        gameObject.SetActive(false);
        successFailParent.SetActive(false);
        progressParent.SetActive(false);
    }
}
