using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// This class provides functions for decoding and encoding the SDS message format called "serialized fragment".
/// </summary>
internal static class PayloadCipher
{
    /// <summary>
    /// The characteristic of the prime field used in elliptic curve Secp256r1.
    /// </summary>
    private static readonly BigInteger FieldPrime = BigInteger.Parse(
        "0ffffffff00000001000000000000000000000000ffffffffffffffffffffffff",
        NumberStyles.HexNumber);

    /// <summary>
    /// The second coefficient in elliptic curve equation of Secp256r1.
    /// </summary>
    private static readonly BigInteger CoefficientB = BigInteger.Parse(
        "05ac635d8aa3a93e7b3ebbd55769886bc651d06b0cc53b0f63bce3c3e27d2604b",
        NumberStyles.HexNumber);

    /// <summary>
    /// Derives the AES key and the HMAC key from a shared secret using HMAC-SHA256.
    /// </summary>
    /// <param name="secret">Shared secret.</param>
    /// <param name="key">Derived AES key.</param>
    /// <param name="macKey">Derived HMAC key.</param>
    private static void DeriveKeys(byte[] secret, out byte[] key, out byte[] macKey)
    {
        // The secret is used as the HMAC key and fixed labels select each output, so both keys
        // come from one shared secret and stay distinct; each is 32 bytes.
        using (var hmac = new HMACSHA256(secret))
        {
            key = hmac.ComputeHash(Encoding.ASCII.GetBytes("Key256"));
            macKey = hmac.ComputeHash(Encoding.ASCII.GetBytes("IV"));
        }
    }

    /// <summary>
    /// Creates an encryptor using the AES algorithm.
    /// </summary>
    /// <param name="key">AES key.</param>
    /// <returns>Created encryptor.</returns>
    private static ICryptoTransform CreateEncryptor(byte[] key)
    {
        using (var aes = new AesCryptoServiceProvider())
        {
            // ECB without padding only produces the keystream for TransformCtr, which always hands
            // it whole 16-byte blocks.
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
            aes.Key = key;

            // The transform is created before the provider is disposed and stays usable; the
            // caller owns and disposes it.
            return aes.CreateEncryptor();
        }
    }

    /// <summary>
    /// CTR-transforms data blocks of 16 bytes each by encrypting a sequence of counter blocks and
    /// XORing the results with the source data.
    /// </summary>
    /// <param name="encryptor">Encryptor transform.</param>
    /// <param name="nonce">Message counter.</param>
    /// <param name="source">Source to transform.</param>
    /// <param name="offSource">Source offset to transform.</param>
    /// <param name="count">Number of bytes to transform.</param>
    /// <param name="target">Target buffer.</param>
    /// <param name="offTarget">Target offset.</param>
    private static void TransformCtr(ICryptoTransform encryptor, uint nonce, byte[] source, int offSource, int count, byte[] target,
        int offTarget)
    {
        // Counter block layout: bytes 0 to 3 hold the nonce and bytes 4 to 7 the block index, both
        // big-endian; bytes 8 to 15 stay zero.
        var counterBlock = new byte[16];
        var keyStream = new byte[16];

        int block;

        WriteUInt32BigEndian(counterBlock, 0, nonce);

        // The last block may be partial; for a 40-byte count blocks 0, 1 and 2 cover 16, 16 and 8
        // bytes.
        for (block = 0; block * 16 < count; ++block)
        {
            // The block index restarts at zero for every message, so the nonce must never repeat
            // under one key.
            WriteUInt32BigEndian(counterBlock, 4, (uint) block);
            encryptor.TransformBlock(counterBlock, 0, 16, keyStream, 0);
            
            var length = Math.Min(16, count - block * 16);
            for (int i = 0; i < length; ++i)
            {
                target[offTarget + block * 16 + i] = (byte) (source[offSource + block * 16 + i] ^ keyStream[i]);
            }
        }
    }

    /// <summary>
    /// Serializes the DS value followed by the texts, each preceded by its length in groups of 7 bits.
    /// </summary>
    /// <param name="ds">DS value.</param>
    /// <param name="texts">Texts to serialize.</param>
    /// <returns>Serialized data.</returns>
    private static byte[] SerializeTexts(int ds, IList<string> texts)
    {
        using (var stream = new MemoryStream())
        {
            // Only the low byte of ds is kept, so values outside 0 to 255 are truncated.
            stream.WriteByte((byte) ds);

            foreach (var textItem in texts)
            {
                var text = Encoding.UTF8.GetBytes(textItem ?? string.Empty);
                // Length descriptor is little-endian base-128: each byte carries seven bits and
                // the high bit marks that more follow. Example: 300 is written as 0xAC, 0x02.
                var i = (uint) text.Length;

                /* Length descriptor */
                for ( ; i >= 128; i >>= 7)
                {
                    stream.WriteByte((byte) ((i & 0x7f) | 0x80));
                }

                // A null text item is written as an empty string with the single length byte 0.
                stream.WriteByte((byte) i);
                stream.Write(text, 0, text.Length);
            }

            return stream.ToArray();
        }
    }

    /// <summary>
    /// Decodes the DS value and the string content from data.
    /// </summary>
    /// <param name="data">Serialized data.</param>
    /// <param name="variant">Decoded DS value.</param>
    /// <param name="texts">Decoded texts.</param>
    private static void DeserializeTexts(byte[] data, out int variant, out List<string> texts)
    {
        // An empty array yields variant 0 and no texts; byte 0 is always the DS value.
        variant = data.Length > 0 ? data[0] : 0;
        texts = new List<string>();

        var i = 1;

        while (i < data.Length)
        {
            var len = 0;
            var shift = 0;
            byte b;

            do
            {
                // More than five length bytes is rejected, which bounds the shift at 28.
                if (i >= data.Length || shift > 28)
                {
                    throw new InvalidDataException("Invalid text length descriptor.");
                }

                b = data[i++];
                len |= (b & 0x7f) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);

            // A negative result from a five-byte descriptor that overflows int and any length
            // beyond the remaining bytes both count as corrupt data.
            if (len < 0 || len > data.Length - i)
            {
                throw new InvalidDataException("Text length exceeds the available data.");
            }

            texts.Add(Encoding.UTF8.GetString(data, i, len));
            i += len;
        }
    }

    /// <summary>
    /// Takes data and compresses it using the Deflate algorithm.
    /// </summary>
    /// <param name="data">Data to compress.</param>
    /// <returns>Compressed data.</returns>
    private static byte[] Compress(byte[] data)
    {
        using (var inStream = new MemoryStream())
        {
            // leaveOpen keeps the memory stream usable after the deflate stream is disposed;
            // disposing it first is needed to flush the final compressed block.
            using (var deflateOutStream = new DeflateStream(inStream, CompressionLevel.Optimal, true))
            {
                deflateOutStream.Write(data, 0, data.Length);
            }

            return inStream.ToArray();
        }
    }

    /// <summary>
    /// Takes compressed input data and uncompresses it using the Deflate algorithm.
    /// </summary>
    /// <param name="data">Compressed data.</param>
    /// <returns>Uncompressed data.</returns>
    private static byte[] Decompress(byte[] data)
    {
        using (var inStream = new MemoryStream(data))
        using (var deflateInStream = new DeflateStream(inStream, CompressionMode.Decompress))
        using (var outStream = new MemoryStream())
        {
            deflateInStream.CopyTo(outStream);

            return outStream.ToArray();
        }
    }

    /// <summary>
    /// Compresses the public key using the point compression algorithm in Secp256r1.
    /// </summary>
    /// <param name="uncompressed">Public key blob.</param>
    /// <returns>Compressed public key.</returns>
    private static byte[] CompressPublicKey(byte[] uncompressed)
    {
        // Output is the 33-byte form: a prefix of 2 or 3 carrying the parity of y, then the
        // 32-byte x.
        var compressed = new byte[33];

        // The input is a CNG public blob: an eight-byte header, x at bytes 8 to 39 and y
        // big-endian at 40 to 71, so byte 71 holds the lowest bit of y.
        compressed[0] = (byte) (2 | (uncompressed[71] & 1));
        Buffer.BlockCopy(uncompressed, 8, compressed, 1, 32);

        return compressed;
    }

    /// <summary>
    /// Uncompresses the public key using the point uncompression algorithm in Secp256r1.
    /// </summary>
    /// <param name="compressed">Compressed public key.</param>
    /// <returns>Public key blob.</returns>
    private static byte[] DecompressPublicKey(byte[] compressed)
    {
        // Only the first 33 bytes are read, so a whole message can be passed in as long as it
        // starts with the key.
        if (compressed[0] != 2 && compressed[0] != 3)
        {
            throw new ArgumentException("Not a valid X9.62 compressed public key.");
        }

        var x = ReadBigInteger(compressed, 1, 32);

        /* Elliptic curve: y² = x³ ‒ 3x + b (mod p) */
        var beta = BigInteger.Remainder(
            BigInteger.ModPow(x, 3, FieldPrime) - 3 * x + CoefficientB,
            FieldPrime);

        // BigInteger.Remainder keeps the sign of the dividend, so subtracting 3x can leave a
        // negative value that needs lifting into 0 to p-1.
        if (beta.Sign < 0)
        {
            beta += FieldPrime;
        }

        // The square root is computed as beta raised to (p+1)/4, which works only because this
        // prime is 3 mod 4.
        var yCalc = BigInteger.ModPow(beta, (FieldPrime + 1) / 4, FieldPrime);

        // If the check fails, x is not on the curve and the key is rejected.
        if (BigInteger.Remainder(BigInteger.ModPow(yCalc, 2, FieldPrime) - beta, FieldPrime) != 0)
        {
            throw new ArgumentException("Unable to find solution.");
        }

        // The prefix parity picks which of the two roots y and p-y to use.
        if ((yCalc.IsEven ? 0 : 1) != (compressed[0] & 1))
        {
            yCalc = FieldPrime - yCalc;
        }

        var uncompressed = new byte[72];

        // The header writes the blob magic and the key length of 32 bytes, which is what
        // EccPublicBlob import expects for this curve.
        WriteUInt32LittleEndian(uncompressed, 0, 0x314B4345);
        WriteUInt32LittleEndian(uncompressed, 4, 32);
        
        /* x-coordinate */
        Buffer.BlockCopy(compressed, 1, uncompressed, 8, 32);
        /* y-coordinate */
        WriteBigInteger(yCalc, uncompressed, 40, 32);

        return uncompressed;
    }

    /// <summary>
    /// Decodes a big-endian unsigned number from a given source into a big integer.
    /// </summary>
    /// <param name="source">Source data.</param>
    /// <param name="offSource">Source offset.</param>
    /// <param name="count">Number of bytes.</param>
    /// <returns>Decoded value.</returns>
    private static BigInteger ReadBigInteger(byte[] source, int offSource, int count)
    {
        // The extra zero byte at the top keeps BigInteger from reading a set high bit as a
        // negative sign.
        var value = new byte[count + 1];

        // reverse order
        for (int i = 0; i < count; i++)
        {
            value[i] = source[offSource + count - 1 - i];
        }

        return new BigInteger(value);
    }

    /// <summary>
    /// Encodes a big integer in big-endian format to a target.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="target"></param>
    /// <param name="offTarget"></param>
    /// <param name="count"></param>
    private static void WriteBigInteger(BigInteger value, byte[] target, int offTarget, int count)
    {
        // ToByteArray is little-endian and may carry an extra sign byte; bytes beyond count are
        // dropped and missing ones are padded with zero.
        var bytes = value.ToByteArray();

        // reverse order
        for (int i = 0; i < count; ++i)
        {
            target[offTarget + count - 1 - i] = (i < bytes.Length) ? bytes[i] : (byte) 0x00;
        }
    }

    /// <summary>
    /// Encodes a 32-bit integer into big-endian format.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="offset"></param>
    /// <param name="value"></param>
    private static void WriteUInt32BigEndian(byte[] target, int offset, uint value)
    {
        target[offset + 0] = (byte) (value >> 24);
        target[offset + 1] = (byte) (value >> 16);
        target[offset + 2] = (byte) (value >> 8);
        target[offset + 3] = (byte) value;
    }

    /// <summary>
    /// Encodes a 32-bit integer into litte-endian format.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="offset"></param>
    /// <param name="value"></param>
    private static void WriteUInt32LittleEndian(byte[] target, int offset, uint value)
    {
        target[offset + 0] = (byte) value;
        target[offset + 1] = (byte) (value >> 8);
        target[offset + 2] = (byte) (value >> 16);
        target[offset + 3] = (byte) (value >> 24);
    }

    /// <summary>
    /// Decodes a 32-bit integer from big-endian format.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    private static uint ReadUInt32BigEndian(byte[] source, int offset)
    {
        return ((uint) source[offset + 0] << 24) | ((uint) source[offset + 1] << 16) | ((uint) source[offset + 2] << 8) | source[offset + 3];
    }

    /// <summary>
    /// Checks whether two byte ranges are the same, in constant time.
    /// </summary>
    /// <param name="a">First array, compared from its start.</param>
    /// <param name="b">Second array.</param>
    /// <param name="offset">Offset in the second array.</param>
    /// <param name="count">Number of bytes to compare.</param>
    /// <returns><c>true</c> if equal; else, <c>false</c>.</returns>
    private static bool BytesEqual(byte[] a, byte[] b, int offset, int count)
    {
        // Every byte is visited with no early exit, so timing does not show where the first
        // difference lies.
        int diffBits = 0;

        for (var i = 0; i < count; ++i)
        {
            diffBits |= (a[i] ^ b[offset + i]);
        }

        return diffBits == 0;
    }

    /// <summary>
    /// Decrypts messages with a private key.
    /// </summary>
    internal sealed class PayloadReader : IDisposable
    {
        private readonly ECDiffieHellmanCng keyAgreement;

        /// <summary>
        /// Maps the Base64 form of a sender's 33-byte compressed key to its AES transform and HMAC
        /// key; entries are never evicted and are disposed only in Dispose.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<ICryptoTransform, byte[]>> keyCache = new Dictionary<string, KeyValuePair<ICryptoTransform, byte[]>>();

        /// <summary>
        /// Synchronizes encryption.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the PayloadReader class.
        /// </summary>
        /// <param name="key">Private enryption key.</param>
        public PayloadReader(byte[] key)
        {
            keyAgreement = new ECDiffieHellmanCng(CngKey.Import(key, CngKeyBlobFormat.EccPrivateBlob));
            keyAgreement.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hash;
            keyAgreement.HashAlgorithm = CngAlgorithm.Sha256;
        }

        /// <summary>
        /// Decrypts a message.
        /// </summary>
        /// <param name="message">Message to decrypt.</param>
        /// <param name="payload">Text preceding the encrypted part.</param>
        /// <param name="declaringStationSSI">Station SSI.</param>
        /// <param name="texts">Secondary payload containing text messages.</param>
        /// <returns>
        /// <c>true</c> if successful; else, <c>false</c>.
        /// </returns>
        public bool TryDecode(string message, out string payload, out int declaringStationSSI, out List<string> texts)
        {
            /* Search encapsulated message start marker */
            var index = message?.IndexOf("AAS+", StringComparison.Ordinal) ?? -1;

            // Message layout after the marker, in Base64: compressed key (33), counter (4),
            // ciphertext, then a truncated HMAC (16).
            if (index < 0)
            {                
                payload = null;
                declaringStationSSI = 0;
                texts = null;

                return false;
            }
            
            byte[] messageRaw;
            
            try
            {
                // Skips the four marker characters; surrounding whitespace is trimmed before
                // Base64 decoding.
                messageRaw = Convert.FromBase64String(message
                                                      .Substring(index + 1 + 3).Trim());
            }
            catch (FormatException)
            {
                payload = null;
                declaringStationSSI = 0;
                texts = null;

                return false;
            }

            /* Should be at a minimum: 33 (compressed public key) + 4 + 16 = 53 */
            if (messageRaw.Length < 53)
            {
                payload = null;
                declaringStationSSI = 0;
                texts = null;

                return false;
            }

            var payloadLen = messageRaw.Length - 33 - 4 - 16;

            // A key that cannot be decompressed is returned as a default pair with a null HMAC
            // key, which is checked next.
            var keys = GetKeys(messageRaw);

            if (keys.Value == null)
            {
                payload = null;
                declaringStationSSI = 0;
                texts = null;

                return false;
            }

            var hmacChck = new HMACSHA256(keys.Value);
            try
            {
                // The MAC covers the key, counter and ciphertext and is checked before any
                // decryption or decompression of untrusted data.
                if (!BytesEqual(hmacChck.ComputeHash(messageRaw, 0, 37 + payloadLen), messageRaw, 37 + payloadLen, 16))
                {
                    payload = null;
                    declaringStationSSI = 0;
                    texts = null;

                    return false;
                }
            }
            finally
            {
                hmacChck.Dispose();
            }

            var counter = ReadUInt32BigEndian(messageRaw, 33);
            var payloadRaw = new byte[payloadLen];

            // The cached transform is shared between calls, so use of it is serialized on the same
            // lock as the cache.
            lock (syncRoot)
            {
                // The high bit flags compression and is not part of the nonce, matching the writer
                // that encrypts with the unflagged sequence.
                TransformCtr(keys.Key, counter & 0x7fffffff, messageRaw, 37, payloadLen, payloadRaw, 0);
            }

            try
            {
                if ((counter & 0x80000000) != 0)
                {
                    payloadRaw = Decompress(payloadRaw);
                }

                // The DS byte is returned as declaringStationSSI.
                DeserializeTexts(payloadRaw, out declaringStationSSI, out texts);
            }
            catch (InvalidDataException)
            {
                payload = null;
                declaringStationSSI = 0;
                texts = null;

                return false;
            }
            
            // Payload is the text before the marker, which is a timestamp when produced by
            // PayloadWriter.
            payload = message.Substring(0, index);

            return true;
        }

        /// <summary>
        /// Takes a message and a key and generates a key cache.
        /// </summary>
        /// <param name="messageRaw">Message containing key.</param>
        /// <returns>Key cache containing AES transform and HMAC-SHA256.</returns>
        private KeyValuePair<ICryptoTransform, byte[]> GetKeys(byte[] messageRaw)
        {
            var keyRaw = Convert.ToBase64String(messageRaw, 0, 33);

            lock (syncRoot)
            {
                /* Use cache to avoid time-consuming cryptography */
                if (keyCache.TryGetValue(keyRaw, out var entry))
                {
                    return entry;
                }

                /* Attempt to uncompress public key */
                byte[] receiverExternalPublicKeyDer;

                try
                {
                    receiverExternalPublicKeyDer = DecompressPublicKey(messageRaw);
                }
                catch (ArgumentException)
                {
                    // Failures are not cached, so an invalid key is decompressed again on every
                    // message.
                    return default(KeyValuePair<ICryptoTransform, byte[]>);
                }

                using (var receiverExternalPublicKey =
                    ECDiffieHellmanCngPublicKey.FromByteArray(receiverExternalPublicKeyDer,
                                                              CngKeyBlobFormat.EccPublicBlob))
                {
                    DeriveKeys(keyAgreement.DeriveKeyMaterial(receiverExternalPublicKey), out var okey, out var oivv);
                    entry = new KeyValuePair<ICryptoTransform, byte[]>(CreateEncryptor(okey), oivv);
                }

                keyCache[keyRaw] = entry;

                return entry;
            }
        }

        public void Dispose()
        {
            foreach (var entry in keyCache.Values)
            {
                entry.Key.Dispose();
            }

            keyAgreement.Dispose();
        }
    }

    /// <summary>
    /// Takes plaintext and encrypts it with an external public key.
    /// </summary>
    internal sealed class PayloadWriter : IDisposable
    {
        private readonly byte[] publicKey;

        private readonly byte[] macKey;

        private readonly ICryptoTransform encryptor;

        /// <summary>
        /// Internal sequence counter.
        /// </summary>
        private uint counter;

        /// <summary>
        /// Initializes a new instance of the PayloadWriter class.
        /// </summary>
        /// <param name="publicKey">External public encryption key.</param>
        public PayloadWriter(byte[] publicKey)
        {
            // A fresh ephemeral key pair per writer; its compressed public half goes in every
            // message so the reader can derive the same secret.
            using (var decoder = new ECDiffieHellmanCng(256))
            using (var pubKey = ECDiffieHellmanCngPublicKey.FromByteArray(publicKey,
                                                                          CngKeyBlobFormat.EccPublicBlob))
            {
                decoder.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hash;
                decoder.HashAlgorithm = CngAlgorithm.Sha256;

                /* Own public key is transmitted inside the message */
                this.publicKey = CompressPublicKey(decoder.PublicKey.ToByteArray());

                /* Key derivation for AES and HMAC-SHA256 */
                DeriveKeys(decoder.DeriveKeyMaterial(pubKey),
                               out var oKey, out macKey);

                encryptor = CreateEncryptor(oKey);
            }
        }

        /// <summary>
        /// Counter overflow?
        /// </summary>
        /// <returns><c>true</c> if counter overflow; else, <c>false</c>.</returns>
        public bool IsCounterExhausted()
        {
            // The counter has 31 bits because the top bit is the compression flag; reaching
            // 0x7fffffff stops the writer rather than letting nonces repeat.
            return counter >= 0x7fffffff;
        }

        /// <summary>
        /// Encrypts a message.
        /// </summary>
        /// <param name="timestamp">Time of message.</param>
        /// <param name="ds">DS priority/audit flag.</param>
        /// <param name="texts">Text contents to serialize.</param>
        /// <returns>Encrypted message.</returns>
        public string FormatMessage(DateTime timestamp, int ds, IList<string> texts)
        {
            if (IsCounterExhausted())
            {
                throw new InvalidOperationException("Counter overflow reached.");
            }

            /* Serialize texts into binary data */
            var texta = SerializeTexts(ds, texts);
            /* Increment message counter */
            var sequence = counter++;
            // Only the stored counter carries the flag; encryption uses the plain sequence.
            var flaggedCounter = sequence;

            /* Compress data */
            if (texta.Length >= 256)
            {
                var packed = Compress(texta);

                if (packed.Length < texta.Length)
                {
                    texta = packed;
                    flaggedCounter |= 0x80000000;
                }
            }

            /* Prepare output */
            var final = new byte[33 + 4 + texta.Length + 16];

            /* Store 33 bytes compressed public key */
            Buffer.BlockCopy(publicKey, 0, final, 0, 33);

            /* 31 bits counter and 1 bit marking compression with high bit */
            WriteUInt32BigEndian(final, 33, flaggedCounter);

            TransformCtr(encryptor, sequence, texta, 0, texta.Length, final,
                           37);

            using (var hmac = new HMACSHA256(macKey))
            {
                // Only the first 16 of the 32 HMAC bytes are appended, and the reader compares
                // exactly those.
                Buffer.BlockCopy(hmac.ComputeHash(final, 0, 37 + texta.Length), 0, final, 37 + texta.Length, 16);
            }

            // The "s" format gives an invariant sortable timestamp before the marker, which the
            // reader returns as payload.
            return timestamp.ToString("s", CultureInfo.InvariantCulture) + "AAS+" + Convert.ToBase64String(final);
        }

        public void Dispose()
        {
            encryptor.Dispose();
        }
    }
}
