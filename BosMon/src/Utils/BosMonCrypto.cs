using System.IO;
using System.Security.Cryptography;

namespace BosMon.Utils
{
    /// <summary>
    /// Symmetric encryption helpers.
    /// </summary>
    public static class BosMonCrypto
    {
        /// <summary>
        /// Encrypts <paramref name="data"/> with the algorithm under the given key and IV and writes the cipher
        /// text to <paramref name="output"/> (which stays open).
        /// </summary>
        public static void Encrypt(SymmetricAlgorithm algorithm, byte[] data, Stream output, byte[] key, byte[] iv)
        {
            using (ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv))
            {
                byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                output.Write(cipher, 0, cipher.Length);
            }
        }
    }
}
