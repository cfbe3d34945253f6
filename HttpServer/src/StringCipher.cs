/*
 * Encrypts and decrypts strings with TripleDES in ECB mode with PKCS7 padding. Both methods derive
 * the same 16-byte key by MD5-hashing the UTF-8 bytes of m_key, so Encrypt's output can be read
 * back by Decrypt. The ciphertext travels as Base64. An empty string is returned unchanged, and a
 * null string throws at the Length check.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal static class StringCipher
{
    private static string m_key = "EImeH99I";

    public static string Encrypt(string value)
    {
        if (value.Length == 0)
            return value;

        // The 16-byte MD5 digest is a valid two-key TripleDES key size.
        var objDesCryptoServiceProvider = new TripleDESCryptoServiceProvider();
        var textBytes = (new UTF8Encoding()).GetBytes(m_key);
        var hashCryptoService = new MD5CryptoServiceProvider();
        var privateKeyByte = hashCryptoService.ComputeHash(textBytes);

        objDesCryptoServiceProvider.Key = privateKeyByte;
        objDesCryptoServiceProvider.Mode = CipherMode.ECB;
        // PKCS7 rounds the input up to whole 8-byte blocks; a 5-byte string pads to 8 bytes, whose
        // Base64 form is 12 characters.
        objDesCryptoServiceProvider.Padding = PaddingMode.PKCS7;
        var b = (new UTF8Encoding()).GetBytes(value);

        byte[] finalBlock;
        try
        {
            var cTransform = objDesCryptoServiceProvider.CreateEncryptor();
            finalBlock = cTransform.TransformFinalBlock(b, 0, b.Length);
        }
        finally
        {
            // Runs even when the transform throws, so both providers are cleared on every path.
            objDesCryptoServiceProvider.Clear();
            hashCryptoService.Clear();
        }

        return Convert.ToBase64String(finalBlock);
    }

    public static string Decrypt(string value)
    {
        if (value.Length == 0)
            return value;

        var objDesCryptoServiceProvider = new TripleDESCryptoServiceProvider();
        var textBytes = (new UTF8Encoding()).GetBytes(m_key);
        var hashCryptoService = new MD5CryptoServiceProvider();
        var privateKeyByte = hashCryptoService.ComputeHash(textBytes);

        objDesCryptoServiceProvider.Key = privateKeyByte;
        objDesCryptoServiceProvider.Mode = CipherMode.ECB;
        objDesCryptoServiceProvider.Padding = PaddingMode.PKCS7;

        // Input that is not valid Base64 throws FormatException here, before any decryption.
        var b = Convert.FromBase64String(value);
        byte[] finalBlock;
        try
        {
            var cTransform = objDesCryptoServiceProvider.CreateDecryptor();
            // Ciphertext made with another key, or truncated ciphertext, usually fails the padding
            // check and throws CryptographicException.
            finalBlock = cTransform.TransformFinalBlock(b, 0, b.Length);
        }
        finally
        {
            objDesCryptoServiceProvider.Clear();
            hashCryptoService.Clear();
        }

        return (new UTF8Encoding()).GetString(finalBlock);
    }
}
