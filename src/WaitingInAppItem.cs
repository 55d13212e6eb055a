using UnityEngine;

/// <summary>
/// Used for storing the in-app purchase information that is asked from the mobile store.
/// </summary>
public class WaitingInAppItem
{
    /// <summary>
    /// Holds one store item and the amount granted on purchase; ImageTexture is not set by the
    /// constructor.
    /// </summary>
    public string Id;
    public string Name;
    public string Price;
    public string ImageUri;
    public string Description;
    public Texture2D ImageTexture;
    private int _amountToGive;

    public WaitingInAppItem(string id, string name, string price, string imageUri, string description, int amount)
    {
        _amountToGive = amount;
        Id = id;
        Price = price;
        ImageUri = imageUri;
        Description = description;
        Name = name;
    }

    public int AmountToGive
    {
        get { return _amountToGive; }
    }
}
