/*
 * Keeps a ring of random 16-byte AES keys and turns text into Base64 ciphertext packets. The keys
 * come from hex strings in the config store at construction, or CreateChunks replaces them and
 * writes them back as hex. Encrypt picks the ring key whose index equals the flags byte, while
 * EncryptWithPassword derives a key from a password and a fresh salt. Both packets start with a
 * byte 1 and the flags byte, followed by the salt if there is one, then the IV and the ciphertext.
 */
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal sealed class KeyRingCipher : IChunkBuffer
{
    private TelegramBridge rootObject;
    private readonly RNGCryptoServiceProvider randomGenerator = new RNGCryptoServiceProvider();
    /// <summary>
    /// Null until keys are loaded from config or created, and Encrypt needs it set.
    /// </summary>
    private byte[][] encryptionKeys;
    public KeyRingCipher(TelegramBridge rootObject)
    {
        this.rootObject = rootObject ?? throw new BosMonArgumentNullException(StringTable.Get(757337290));
        if (rootObject.GetConfigStore().GetEncryptionKeysHex()!=null)
        {
            encryptionKeys = ToBinary(rootObject.GetConfigStore().GetEncryptionKeysHex());
        }
    }

    public byte[][] ReadChunks() => encryptionKeys;

    public void CreateChunks(int amount)
    {
        // Replaces the whole ring: amount 3 gives indexes 0 to 2, and the earlier keys are also
        // overwritten in config.
        encryptionKeys = new byte[amount][];
        for (int i = 0; i < amount; i++)ReadChunks()[i] = GenerateBytes(16);
        rootObject.GetConfigStore().SetEncryptionKeysHex(ToStrings(ReadChunks()));
    }

    private byte[][] ToBinary(string[] strings) => strings == null ? null : encryptionKeys = strings.Select(item => Converter.HexToByteArray(item)).ToArray();

    private string[] ToStrings(byte[][] binaries) => binaries == null ? null : binaries.Select(item => Converter.ToHexString(item)).ToArray();

    private byte[] GenerateBytes(int size)
    {
        byte[] data = new byte[size];
        randomGenerator.GetBytes(data);
        return data;
    }

    public string EncryptWithKey(byte[] key, byte dataPartFlags, string text)
    {
        using(MemoryStream ms = new MemoryStream())
        using (AesManaged aes = new AesManaged())
        {
            byte[] textBytes = System.Text.Encoding.UTF8.GetBytes(text);

            aes.GenerateIV();
            ms.WriteByte((byte)1);
            ms.WriteByte(dataPartFlags);
            // The IV is one AES block of 16 bytes, so the ciphertext starts at offset 18 of the
            // decoded packet.
            ms.Write(aes.IV, 0, aes.IV.Length);
            BosMonCrypto.Encrypt(aes, textBytes, ms, key, aes.IV);
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    public string EncryptWithPassword(string password, byte dataPartFlags, string text)
    {
        using (MemoryStream ms = new MemoryStream())
        using (AesManaged aes = new AesManaged())
        {
            byte[] textBytes = Encoding.UTF8.GetBytes(text);
            byte[] saltBytes = new byte[16];
            randomGenerator.GetBytes(saltBytes);
            // PBKDF2 with the library's default iteration count; 16 bytes matches the length of
            // the ring keys.
            byte[] masterKey = new Rfc2898DeriveBytes(password, saltBytes).GetBytes(16);

            aes.GenerateIV();
            ms.WriteByte((byte)1);
            ms.WriteByte(dataPartFlags);
            ms.Write(saltBytes, 0, saltBytes.Length);
            // The layout is byte 1, then flags, then the 16-byte salt at offset 2, the 16-byte IV
            // at offset 18, and the ciphertext from offset 34.
            ms.Write(aes.IV, 0, aes.IV.Length);
            BosMonCrypto.Encrypt(aes, textBytes, ms, masterKey, aes.IV);
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    /// <summary>
    /// The flags byte also serves as the key index: flags 2 uses the third key, and a value at or
    /// past the ring size throws.
    /// </summary>
    public string Encrypt(byte dataPartFlags, string text) => EncryptWithKey(ReadChunks()[dataPartFlags], dataPartFlags, text);

    /// <summary>
    /// A device's push payload: encrypted under its password and its additional password (flags 0).
    /// </summary>
    public string TransformPayload(string password, string additionalPassword, string payload) => EncryptWithPassword(password + additionalPassword, 0, payload);
}
