/*
 * Keeps string values in Unity PlayerPrefs, either plain or encrypted. An encrypted field is
 * stored under the Base64 of its key's UTF-8 bytes; Encrypt turns the value into UTF-8, encrypts
 * it with one shared static Rijndael instance and Base64-encodes it, and Decrypt reverses those
 * steps.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Text.RegularExpressions;

public sealed class BRATEVELSaveLoadUtils {
    private static readonly BRATEVELSaveLoadUtils instance = new BRATEVELSaveLoadUtils();

    /// <summary>
    /// Its initializer runs after instance's, so it resets the cipher built by the constructor to
    /// null; Encrypt and Decrypt then build it through Init on first use.
    /// </summary>
    private static RijndaelManaged rDel = null;

    private BRATEVELSaveLoadUtils() {
        Init();
    }
    #region static methods
    public static BRATEVELSaveLoadUtils Instance {
        get {
            return instance;
        }
    }

    private static void Init() {
        if(rDel != null) return;

        // Each UTF-8 byte of the literal is lowered by one; changing the literal makes existing
        // encrypted fields fail to decrypt and can give an invalid key length.
        byte [] rgbKey = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!");
        for(int i = 0; i < rgbKey.Length; i++) {
            rgbKey[i] = (byte)(rgbKey[i] - 1);
        }
        // We are using Rijndael for encryption purposes
        rDel = new RijndaelManaged();
        rDel.Key = rgbKey;
        // ECB with PKCS7 padding in 16-byte blocks: padding always adds 1 to 16 bytes, so a 5-byte
        // value encrypts to 16 bytes and a 16-byte value to 32.
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
    }

    #endregion
    #region Class Methods

    public void SaveString(string key, string val) {
        PlayerPrefs.SetString(key,val);
    }
    public string LoadString(string key, string fallback = null) {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : fallback;
    }
    public bool HasString(string key) {
        return PlayerPrefs.HasKey(key);
    }

    public void DeleteEncryptedField(string key) {
        string newkey=Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
        PlayerPrefs.DeleteKey(newkey);
    }

    public void SaveEncryptedField(string key, string data) {
        string newkey=Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
        SaveString(newkey,Encrypt(data));
    }
    public string LoadEncryptedField(String key, string fallback = null) {
        string newkey=Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
        // Decrypt can throw when the stored text is not valid Base64 or not valid ciphertext for
        // the current key.
        return PlayerPrefs.HasKey(newkey) ? Decrypt(PlayerPrefs.GetString(newkey)) : fallback;
    }

    private string CleanInput(string strIn) {
        // Replace invalid characters with empty strings.
        return Regex.Replace(strIn, @"[\n\t]", String.Empty);
    }

    #endregion
    #region Static Methods
    public static string Encrypt(string toEncrypt) {
        if(rDel == null) Init();
        // Encode the string
        byte [] tEnc = Encoding.UTF8.GetBytes(toEncrypt);
        // Create encryptor
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        // Transform data
        byte [] resultArray = cTransform.TransformFinalBlock(tEnc, 0, tEnc.Length);
        cTransform.Dispose();
        // Return the Base64 string
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt(string toDecrypt) {
        if(rDel == null) Init();
        // Decode the Base64 string and store it in a byte array
        byte [] tDec = Convert.FromBase64String(toDecrypt);
        // Create decryptor
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        // Transform data
        byte [] resultArray = cTransform.TransformFinalBlock(tDec, 0, tDec.Length);
        cTransform.Dispose();
        // Return string value.
        return Encoding.UTF8.GetString(resultArray);
    }
    # endregion
}
