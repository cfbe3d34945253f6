/*
 * Converts strings to Base64 ciphertext and back using Triple DES, keyed by the MD5 hash of a
 * fixed passphrase, so Decrypt reverses Encrypt for any text Encrypt produced. Each call builds
 * its own hash and cipher providers, and the passphrase is the only state the two methods share.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal static class StringCipher
{
    private static string passphrase = LiteralStore.ahk(-1923395213);
    public static string Encrypt(string a)
    {
        // Empty input is returned unchanged without touching the cipher, and a null argument
        // throws on Length.
        if (a.Length == 0)
        {
            return a;
        }
        UTF8Encoding uTF8Encoding = new UTF8Encoding();
        MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
        // MD5 yields 16 bytes, which Triple DES takes as a two-key key.
        byte[] key = mD5CryptoServiceProvider.ComputeHash(uTF8Encoding.GetBytes(passphrase));
        TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
        tripleDESCryptoServiceProvider.Key = key;
        tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
        // PKCS7 pads to whole 8-byte blocks, so a 5-byte input encrypts to 8 bytes (12 Base64
        // characters) and an 8-byte input to 16 bytes (24 characters).
        tripleDESCryptoServiceProvider.Padding = PaddingMode.PKCS7;
        byte[] bytes = uTF8Encoding.GetBytes(a);
        byte[] inArray;
        try
        {
            using (ICryptoTransform cryptoTransform = tripleDESCryptoServiceProvider.CreateEncryptor())
            {
                inArray = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }
        finally
        {
            // Runs even when the transform throws, clearing the key held by both providers.
            tripleDESCryptoServiceProvider.Clear();
            mD5CryptoServiceProvider.Clear();
        }
        return Convert.ToBase64String(inArray);
    }

    public static string Decrypt(string a)
    {
        if (a.Length == 0)
        {
            return a;
        }
        UTF8Encoding uTF8Encoding = new UTF8Encoding();
        MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
        byte[] key = mD5CryptoServiceProvider.ComputeHash(uTF8Encoding.GetBytes(passphrase));
        TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
        tripleDESCryptoServiceProvider.Key = key;
        tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
        tripleDESCryptoServiceProvider.Padding = PaddingMode.PKCS7;
        // Invalid Base64 throws FormatException here, and a wrong key or altered data can make the
        // padding check in TransformFinalBlock throw.
        byte[] array = Convert.FromBase64String(a);
        byte[] bytes;
        try
        {
            using (ICryptoTransform cryptoTransform = tripleDESCryptoServiceProvider.CreateDecryptor())
            {
                bytes = cryptoTransform.TransformFinalBlock(array, 0, array.Length);
            }
        }
        finally
        {
            tripleDESCryptoServiceProvider.Clear();
            mD5CryptoServiceProvider.Clear();
        }
        return uTF8Encoding.GetString(bytes);
    }
}
