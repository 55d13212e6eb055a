using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's coins and upgrade levels, kept encrypted in the PlayerPrefs so that the stored
/// text is not the plain value. A missing key counts as nothing stored (string.Empty, 0).
/// </summary>
public static class CurrencyUtility
{
    private const string SoftCurrencyKey = "softCurrency";
    private const string VehicleUpgradeKey = "ffTruckUpgrades";

    /// <summary>
    /// Key of the prefs cipher (AES-256), derived from the game's own pass phrase.
    /// </summary>
    private static readonly byte[] CipherKey = SHA256.HashData(Encoding.UTF8.GetBytes("rescue-crew prefs key 1"));

    /// <summary>
    /// Raised after the coin balance changed.
    /// </summary>
    public static event Action SoftCurrencyAmountChanged;

    #region Coins

    public static int GetSoftCurrencyValue()
    {
        string stored = GetDecryptedStringFromPrefs(SoftCurrencyKey);
        int value;
        if (stored == string.Empty || !int.TryParse(stored, out value))
        {
            return 0;
        }
        return value;
    }

    public static bool CheckIfEnoughSoftCurrency(int cost)
    {
        return GetSoftCurrencyValue() >= cost;
    }

    /// <summary>
    /// Adds delta (negative to spend) to the balance, saves the prefs and tells the listeners.
    /// </summary>
    public static void AdjustSoftCurrencyAmount(int delta)
    {
        int value = GetSoftCurrencyValue() + delta;
        EncryptValueToPrefs(SoftCurrencyKey, value.ToString());
        PlayerPrefs.Save();
        if (SoftCurrencyAmountChanged != null)
        {
            SoftCurrencyAmountChanged();
        }
    }

    #endregion

    #region Encrypted values

    /// <summary>
    /// Stores the value under the key as base64 of a random IV followed by the AES cipher text.
    /// </summary>
    public static void EncryptValueToPrefs(string key, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = CipherKey;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(value);
            byte[] cipher = aes.EncryptCbc(plain, aes.IV);
            byte[] stored = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, stored, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, stored, aes.IV.Length, cipher.Length);
            PlayerPrefs.SetString(key, Convert.ToBase64String(stored));
        }
    }

    /// <summary>
    /// The value stored by EncryptValueToPrefs, or string.Empty when the key holds nothing.
    /// </summary>
    public static string GetDecryptedStringFromPrefs(string key)
    {
        string stored = PlayerPrefs.GetString(key, string.Empty);
        if (stored == string.Empty)
        {
            return string.Empty;
        }
        byte[] data = Convert.FromBase64String(stored);
        using (Aes aes = Aes.Create())
        {
            aes.Key = CipherKey;
            int ivLength = aes.BlockSize / 8;
            byte[] iv = new byte[ivLength];
            Buffer.BlockCopy(data, 0, iv, 0, ivLength);
            byte[] cipher = new byte[data.Length - ivLength];
            Buffer.BlockCopy(data, ivLength, cipher, 0, cipher.Length);
            return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
        }
    }

    /// <summary>
    /// An encrypted number stored with value.ToString(); defaultValue when nothing is stored.
    /// </summary>
    public static float GetFloat(string key, float defaultValue = 0f)
    {
        string stored = GetDecryptedStringFromPrefs(key);
        float value;
        if (stored == string.Empty || !float.TryParse(stored, out value))
        {
            return defaultValue;
        }
        return value;
    }

    #endregion

    #region Vehicle upgrades

    public static void StoreVehicleUpgradeData(int vehicleId, IxberioStatics.FireTruckUpgradeData data)
    {
        EncryptValueToPrefs(VehicleUpgradeKey + vehicleId, SerializingMobile.XmlSerializeToString(data));
    }

    /// <summary>
    /// The truck's bought upgrades; all zero when none are stored. Never null.
    /// </summary>
    public static IxberioStatics.FireTruckUpgradeData LoadVehicleUpgradeData(int vehicleId)
    {
        string stored = GetDecryptedStringFromPrefs(VehicleUpgradeKey + vehicleId);
        if (stored == string.Empty)
        {
            return new IxberioStatics.FireTruckUpgradeData();
        }
        return SerializingMobile.XmlDeserializeFromString<IxberioStatics.FireTruckUpgradeData>(stored);
    }

    #endregion
}
