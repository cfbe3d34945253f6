/*
 * Turns a string into Base64 text and back with TripleDES in ECB mode with PKCS7 padding. The key
 * is the 16-byte MD5 hash of a fixed passphrase, so Encrypt and Decrypt have to use identical
 * settings for a value to round-trip.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace BmConnect
{
    static class Crypt
    {
        /// <summary>
        /// Key material for both directions; changing it makes every earlier output impossible to
        /// decrypt.
        /// </summary>
        static String PASSPHRASE = "***REMOVED***";

        public static String Encrypt(String s)
        {
            // An empty string is returned unchanged; a null string throws at the Length access.
            if (s.Length == 0) return s;

            System.Text.UTF8Encoding utf8encoder = new System.Text.UTF8Encoding();

            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] key = md5.ComputeHash(utf8encoder.GetBytes(PASSPHRASE));

            System.Security.Cryptography.TripleDESCryptoServiceProvider des =
                new System.Security.Cryptography.TripleDESCryptoServiceProvider();
            des.Key = key;
            // Worked example: a 5-byte UTF-8 input pads to one 8-byte block, which gives 12 Base64
            // characters, while an 8-byte input gains a whole padding block and becomes 16 bytes,
            // or 24 characters.
            des.Mode = System.Security.Cryptography.CipherMode.ECB;
            des.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            byte[] bytes = utf8encoder.GetBytes(s);
            byte[] encrypted;
            try
            {
                System.Security.Cryptography.ICryptoTransform DESEncrypt = des.CreateEncryptor();
                encrypted = DESEncrypt.TransformFinalBlock(bytes, 0, bytes.Length);
            }
            finally
            {
                // The finally block clears both providers even if the transform throws.
                des.Clear();
                md5.Clear();
            }
            return Convert.ToBase64String(encrypted);
        }

        public static String Decrypt(String s)
        {
            if (s.Length == 0) return s;

            System.Text.UTF8Encoding utf8encoder = new System.Text.UTF8Encoding();

            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] key = md5.ComputeHash(utf8encoder.GetBytes(PASSPHRASE));

            System.Security.Cryptography.TripleDESCryptoServiceProvider des =
                new System.Security.Cryptography.TripleDESCryptoServiceProvider();
            des.Key = key;
            des.Mode = System.Security.Cryptography.CipherMode.ECB;
            des.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            // Input that is not Base64 throws here; wrong key material or damaged data fails the
            // padding check in TransformFinalBlock instead.
            byte[] bytes = Convert.FromBase64String(s);
            byte[] decrypted;
            try
            {
                System.Security.Cryptography.ICryptoTransform DESDecrypt = des.CreateDecryptor();
                decrypted = DESDecrypt.TransformFinalBlock(bytes, 0, bytes.Length);
            }
            finally
            {
                des.Clear();
                md5.Clear();
            }
            return utf8encoder.GetString(decrypted);
        }
    }
}
