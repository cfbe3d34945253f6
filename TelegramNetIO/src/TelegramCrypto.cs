/*
 * Encrypts and decrypts strings with TripleDES in ECB mode with PKCS7 padding, using the MD5 hash
 * of a fixed string as the key. Both methods derive the same key, so Decrypt reverses the Base64
 * text that Encrypt produces. Empty input is returned unchanged.
 */
using System;
using System.Text;
using System.Security.Cryptography;

internal static class TelegramCrypto
{
    private static string Key = "ghryCRxB46q";

    //всегда возвращает строку с кодировкой Base64. если таковой не было как таковой, возвращает пустую строку.
    public static string Encrypt(string toEncrypt)
    {
        // A null argument throws NullReferenceException here.
        if (toEncrypt.Length == 0)
            return toEncrypt;
        var des = new TripleDESCryptoServiceProvider();
        var utf8 = new UTF8Encoding();

        var keyHash = new MD5CryptoServiceProvider();
        // MD5 yields 16 bytes, which TripleDES uses as a two-part key.
        var byteKey = keyHash.ComputeHash(utf8.GetBytes(Key));

        des.Key = byteKey;
        des.Mode = CipherMode.ECB;
        des.Padding = PaddingMode.PKCS7;

        var toEncryptArray = utf8.GetBytes(toEncrypt);

        byte[] resultArray;
        try
        {
            resultArray = des.CreateEncryptor().TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        }
        finally
        {
            // Clears key material even when the transform throws.
            des.Clear();
            keyHash.Clear();
        }
        // PKCS7 pads to 8-byte blocks, so a 5-byte input gives 8 bytes, which is 12 Base64
        // characters.
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt(string toDecrypt)
    {
        if (toDecrypt.Length == 0)
            return toDecrypt;
        var des = new TripleDESCryptoServiceProvider();
        var utf8 = new UTF8Encoding();

        var keyHash = new MD5CryptoServiceProvider();
        var byteKey = keyHash.ComputeHash(utf8.GetBytes(Key));

        des.Key = byteKey;
        des.Mode = CipherMode.ECB;
        des.Padding = PaddingMode.PKCS7;

        // Input that is not Base64 throws FormatException here.
        var toDecryptArray = Convert.FromBase64String(toDecrypt);

        byte[] resultArray;
        try
        {
            resultArray = des.CreateDecryptor().TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        }
        finally
        {
            des.Clear();
            keyHash.Clear();
        }
        return utf8.GetString(resultArray);
    }
}
