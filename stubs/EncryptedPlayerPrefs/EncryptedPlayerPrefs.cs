// Stands in for EncryptedPlayerPrefs (the small Unity script that keeps settings in
// PlayerPrefs with the names hashed and the values encrypted). Written from the game's calls:
// KeyInit, Get/Set Int and String, HasKey, DeleteKey.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    private const string c_Secret = "EncryptedPlayerPrefs.stand-in";

    private static byte[] s_Key;

    // Derives the key the values are encrypted with.
    public static void KeyInit()
    {
        using (SHA256 sha = SHA256.Create())
        {
            s_Key = sha.ComputeHash(Encoding.UTF8.GetBytes(c_Secret));
        }
    }

    private static byte[] Key
    {
        get
        {
            if (s_Key == null)
                KeyInit();
            return s_Key;
        }
    }

    // The name a value is kept under in PlayerPrefs: a hash of the game's key.
    private static string StoredName(string key)
    {
        using (HMACSHA256 h = new HMACSHA256(Key))
        {
            byte[] hash = h.ComputeHash(Encoding.UTF8.GetBytes(key));
            return "EPP_" + Convert.ToHexString(hash, 0, 16);
        }
    }

    private static string Encrypt(string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(value);
            byte[] cipher = aes.EncryptCbc(plain, aes.IV);
            byte[] all = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
            return Convert.ToBase64String(all);
        }
    }

    // Gives null when the stored text does not decrypt (not written by this class).
    private static string Decrypt(string stored)
    {
        try
        {
            byte[] all = Convert.FromBase64String(stored);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                int ivLength = aes.BlockSize / 8;
                if (all.Length <= ivLength)
                    return null;
                byte[] iv = new byte[ivLength];
                Buffer.BlockCopy(all, 0, iv, 0, ivLength);
                byte[] cipher = new byte[all.Length - ivLength];
                Buffer.BlockCopy(all, ivLength, cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
            }
        }
        catch (FormatException)
        {
            return null;
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    private static string Read(string key)
    {
        string name = StoredName(key);
        if (!PlayerPrefs.HasKey(name))
            return null;
        return Decrypt(PlayerPrefs.GetString(name, string.Empty));
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(StoredName(key), Encrypt(value ?? string.Empty));
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return Read(key) ?? defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        int value;
        if (int.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        return defaultValue;
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(StoredName(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(StoredName(key));
    }
}
