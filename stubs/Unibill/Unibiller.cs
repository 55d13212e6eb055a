// Stand-in for the Unibill billing plugin's Unibiller: a store that answers at the end of the frame in which it was asked (a real store answers later, never at once), and always answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState
{
    SUCCESS,
    CRITICAL_ERROR
}

public enum UnibillError
{
    BILLING_UNAVAILABLE
}

public class PurchasableItem
{
    public PurchasableItem(string id)
    {
        Id = id;
        LocalId = id;
        localizedPriceString = string.Empty;
    }

    public string Id { get; private set; }

    public string LocalId { get; private set; }

    public string localizedPriceString { get; private set; }
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseDeferred;
    public static event Action<PurchasableItem> onPurchaseRefunded;

    // What the store has sold to this player. No billing service stands behind this stand-in, so
    // it never fills the record itself: every count stays 0.
    private static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
    private static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

    public static bool Initialised { get; private set; }

    public static UnibillError[] Errors { get; private set; }

    // The store's answer, waiting for the end of the frame.
    private static UnibillAnswer answer;

    public static bool Initialise(string[] productIds)
    {
        if (!Initialised && answer == null)
        {
            GameObject go = new GameObject("Unibill");
            UnityEngine.Object.DontDestroyOnLoad(go);
            answer = go.AddComponent<UnibillAnswer>();
        }
        return true;
    }

    /// <summary>
    /// The store has answered: it is ready, with nothing sold.
    /// </summary>
    internal static void Ready()
    {
        Initialised = true;
        Errors = new UnibillError[0];
        if (onBillerReady != null)
        {
            onBillerReady(UnibillState.SUCCESS);
        }
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        PurchasableItem item;
        if (!items.TryGetValue(id, out item))
        {
            item = new PurchasableItem(id);
            items.Add(id, item);
        }
        return item;
    }

    public static int GetPurchaseCount(string id)
    {
        int count;
        purchaseCounts.TryGetValue(id, out count);
        return count;
    }

    public static void initiatePurchase(string id, string developerPayload)
    {
        // No store to pay: the purchase fails.
        Debug.Log("Unibill: purchase of " + id + " failed, billing is not available");
        Errors = new UnibillError[] { UnibillError.BILLING_UNAVAILABLE };
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed(GetPurchasableItemById(id));
        }
    }

    public static void restoreTransactions()
    {
        // Nothing was ever bought, so nothing is restored.
        Debug.Log("Unibill: restore transactions found nothing");
    }
}

/// <summary>
/// The hidden object that brings the store's answer at the end of the frame of Initialise, before
/// the player's next input.
/// </summary>
internal sealed class UnibillAnswer : MonoBehaviour
{
    private void LateUpdate()
    {
        Destroy(gameObject);
        Unibiller.Ready();
    }
}
