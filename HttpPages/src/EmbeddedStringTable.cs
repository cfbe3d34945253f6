using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class EmbeddedStringTable
{
	private static int cachedKey;

#if HIDDEN_STRING_RESOURCE
	private static StoreFlags flags;
#endif

	private static int seed;

#if HIDDEN_STRING_RESOURCE
	private static BinaryStreamReader reader;
#endif

	private static short keyLength;

	private static byte[] publicKeyToken;

	private static ConcurrentDictionary<int, string> cache;

	private static byte[] sharedKey;

	private static int mode;

	/// <summary>
	/// Creates the cache, adjusts seed and sets flag bit 16, which LoadString tests on its first
	/// load.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static EmbeddedStringTable()
	{
		int a = -1768304190;
		int b = 255600213 - a;
		cache = new ConcurrentDictionary<int, string>();
		seed += ~-(-~~-~-(-~~(a + -1673846327 ^ b)));
#if HIDDEN_STRING_RESOURCE
		flags = (StoreFlags)16 | flags;
#endif
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetString(int id)
	{
		string value;
		if (cache.TryGetValue(id, out value))
		{
			return value;
		}
#if HIDDEN_STRING_RESOURCE
		return LoadString(id, true);
#else
		return "S" + id;
#endif
	}

#if HIDDEN_STRING_RESOURCE // the encrypted string resource and its key parts (StoreFlags, AssemblyTokenProvider, SequenceIterators) are not in the source: each id stands for itself

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string LoadString(int id, bool cacheResult)
	{
		int mixA = -1707114996;
		int mixB = -119572775 - mixA;
		string result = null;
		bool lookUpFirst = false;
		for (;;)
		{
			if (lookUpFirst && cache.TryGetValue(id, out result))
			{
				return result;
			}
			int header;
			int length;
			int modeSnapshot;
			int expectedTag;
			int tag;
			byte[] data;
			byte[] xorKey;
			byte[] token;
			// All stream reads happen under the lock because the stream position is shared;
			// decoding afterwards works only on local copies.
			lock (cache)
			{
				int key;
				// Only the first load opens the resource and derives the key, which is then reused
				// through cachedKey. Seed is cleared after use, so it is mixed in once.
				if (reader == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					mode |= (-994569149 ^ mixA) ^ mixB;
					StringBuilder resourceName = new StringBuilder();
					int part = mixA + 2136599672 + mixB;
					resourceName.Append((char)(byte)part).Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 16)).Append((char)(byte)(part >> 8));
					part = mixA ^ -1936072015 ^ mixB;
					resourceName.Append((char)(byte)part).Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 16)).Append((char)(byte)(part >> 8));
					part = -119559638 - mixA - mixB;
					resourceName.Append((char)(byte)part).Append((char)(byte)(part >> 8));
					reader = new BinaryStreamReader(assembly.GetManifestResourceStream(resourceName.ToString()));
					short sharedKeyLength = (short)(reader.ReadInt16() ^ (short)~-(-~~-~-~(-1000330134 + mixA ^ mixB)));
					// A non-zero length means one shared key for all entries. Zero means per-entry
					// keys, of fixed length or read per entry when the length is -1.
					if (sharedKeyLength != 0)
					{
						sharedKey = reader.ReadBytes(sharedKeyLength);
					}
					else
					{
						keyLength = (short)(reader.ReadInt16() ^ (short)~-(-~~-(-~-~~((996098286 ^ mixA) + mixB))));
					}
					// Null for an unsigned assembly, because an empty token is turned into null.
					publicKeyToken = GetPublicKeyToken(GetAssemblyName(assembly));
					key = seed;
					key ^= mixA + 29464937 - mixB;
					seed = 0;
					key ^= (int)(uint)AssemblyTokenProvider.ComputeToken();
					key ^= (mixA ^ 1033455082) + mixB;
					key ^= (-798846723 - mixA) ^ mixB;
					int mixed = key ^ (mixA + -483253200 + mixB);
					mixed = mixed * (-119567482 - mixA - mixB) % ((mixA + -990300396) ^ mixB);
					int step = -119572658 - mixA - mixB;
					ITypedIterator<int> iterator = ((ITypedIterable<int>)new SequenceIterators.NestedMixIterator((119572775 + mixA) ^ mixB) { Count = mixed }).GetEnumerator();
					try
					{
						while (iterator.MoveNext())
						{
							mixed ^= iterator.Current() - step;
							step -= (3 + mixed) >> 8;
						}
					}
					finally
					{
						if (iterator != null)
						{
							iterator.Dispose();
						}
					}
					key ^= -~-~-~~-~(1247554721 - mixA - mixB);
					key = mixed + key;
					mode = (mode & ((727677097 ^ mixA) + mixB)) ^ ((-1000315843 + mixA) ^ mixB);
					cachedKey = key;
					if (((int)flags & ~-(-~~-(-~-~~((-996112719 ^ mixA) - mixB)))) == 0)
					{
						mode = (-119615101 - mixA) ^ mixB;
					}
				}
				else
				{
					key = cachedKey;
				}
				// In this mode a fixed three-character string is returned and nothing is read.
				if (mode == 119616737 + mixA + mixB)
				{
					char[] placeholder = new char[3];
					placeholder[0] = (char)((-119572831 - mixA) ^ mixB);
					placeholder[1] = '0';
					placeholder[2] = (char)(119572863 + mixA + mixB);
					return new string(placeholder);
				}
				// The entry offset comes from id and key together, so a different key lands on a
				// different position.
				int position = id ^ ((-682886478 - mixA) ^ mixB) ^ key;
				position ^= (1884153648 ^ mixA) + mixB;
				reader.GetStream().Position = position;
				if (sharedKey != null)
				{
					xorKey = sharedKey;
				}
				else
				{
					short entryKeyLength;
					if (keyLength == -1)
					{
						entryKeyLength = (short)(reader.ReadInt16() ^ ((mixA + -1000325217) ^ mixB) ^ position);
					}
					else
					{
						entryKeyLength = keyLength;
					}
					if (entryKeyLength == 0)
					{
						xorKey = null;
					}
					else
					{
						xorKey = reader.ReadBytes(entryKeyLength);
						// Key bytes are unmasked with bytes 0..3 of cachedKey in turn (i & 3).
						for (int i = 0; i != xorKey.Length; i++)
						{
							xorKey[i] ^= (byte)(cachedKey >> ((3 & i) << 3));
						}
					}
				}
				length = reader.ReadInt32() ^ position ^ -~-~-~~-~((mixA ^ -316349166) + mixB) ^ key;
				// This length value marks a redirect: the next 4 bytes give another id, and the
				// loop runs again for that id.
				if (length == ((119572775 + mixA) ^ mixB))
				{
					byte[] redirect = reader.ReadBytes(4);
					id = (1709437269 - mixA + mixB) ^ key;
					id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
					lookUpFirst = true;
					continue;
				}
				modeSnapshot = mode;
				expectedTag = mixA + -998702265 - mixB;
				tag = modeSnapshot - 12;
				header = length;
				// The masked low bits are the byte count; the high bits of header carry the flags
				// read below.
				length &= mixA ^ -882935490 ^ mixB;
				data = reader.ReadBytes(length);
				token = publicKeyToken;
			}
			bool isSingleByte = (header & (mixA + -2027910873 + mixB)) != 0;
			bool isCompressed = (header & ((-459241791 ^ mixA) - mixB)) != 0;
			bool skipCache = (header & (2074051903 - mixA + mixB)) != 0;
			// The key must have at least 3 bytes here; a null or shorter key throws.
			byte salt = xorKey[1];
			int dataLength = data.Length;
			byte previous = (byte)((11 + dataLength) ^ (salt + 7));
			uint state = (xorKey[0] | (uint)xorKey[2] << 8) + ((uint)previous << 3);
			ushort keyStream = 0;
			// Each state step yields 16 bits for two bytes, low byte at even i and high byte at
			// odd i. Each output byte also depends on the previous input byte.
			for (int i = 0; i < dataLength; i++)
			{
				if ((i & 1) == 0)
				{
					state = state * (uint)(-1000096066 + mixA - mixB) + (uint)((1002036218 ^ mixA) + mixB);
					keyStream = (ushort)(state >> 16);
				}
				byte low = (byte)keyStream;
				keyStream >>= 8;
				byte current = data[i];
				data[i] = (byte)(salt ^ current ^ (previous + 3) ^ low);
				previous = current;
			}
			// The token layer is applied only when token presence differs from the mode test.
			if ((token != null) != (expectedTag != modeSnapshot))
			{
				for (int i = 0; i < length; i++)
				{
					byte tokenByte = token[i & 7];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					data[i] = (byte)(data[i] ^ tokenByte);
				}
			}
			int textLength;
			byte[] plain;
			if (!isCompressed)
			{
				textLength = length;
				plain = data;
			}
			else
			{
				// Compressed data starts with 4 bytes holding the plain length in shuffled byte
				// order; the packed stream begins at offset 4.
				textLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
				plain = new byte[textLength];
				Decompress(data, 4, plain);
			}
			if (isSingleByte && tag == expectedTag - 12)
			{
				char[] chars = new char[textLength];
				for (int i = 0; i < textLength; i++)
				{
					chars[i] = (char)plain[i];
				}
				result = new string(chars);
			}
			else
			{
				// Two bytes per char, low byte first.
				char[] chars = new char[textLength / 2];
				int index = 0;
				for (int i = 0; i < textLength; i += 2)
				{
					chars[index++] = (char)(plain[i] | plain[1 + i] << 8);
				}
				result = new string(chars);
			}
			tag += (-119572648 - mixA - mixB + (tag & 3)) << 5;
			// When the tag check fails, the text is replaced by a number formatted as a string.
			if (tag != expectedTag - 12 + ((((-1000310106 + mixA) ^ mixB) + ((expectedTag - 12) & 3)) << 5))
			{
				int number = (length + id) ^ ((995176359 ^ mixA) + mixB) ^ (tag & (-119571482 - mixA - mixB));
				StringBuilder format = new StringBuilder();
				int formatChar = (996112775 ^ mixA) + mixB;
				format.Append((char)(byte)formatChar);
				result = number.ToString(format.ToString());
			}
			// The result is interned and cached unless the entry flag says not to. Once the cache
			// reaches a set count, the stream and keys are released.
			if (!skipCache & cacheResult)
			{
				result = string.Intern(result);
				cache[id] = result;
				if (cache.Count == ((-1000309929 + mixA) ^ mixB))
				{
					lock (cache)
					{
						if (reader != null)
						{
							reader.CloseStream();
							reader = null;
							sharedKey = null;
							publicKeyToken = null;
						}
					}
				}
			}
			return result;
		}
	}

	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		AssemblyName result;
		try
		{
			result = assembly.GetName();
		}
		catch
		{
			result = new AssemblyName(assembly.FullName);
		}
		return result;
	}

	/// <summary>
	/// An empty token is normalised to null so that callers test only for null.
	/// </summary>
	private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
	{
		byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
		if (publicKeyToken != null && publicKeyToken.Length == 0)
		{
			publicKeyToken = null;
		}
		return publicKeyToken;
	}

	/// <summary>
	/// LZ-style unpacking: a flag byte precedes every 8 items, and a set bit marks a
	/// back-reference. For bytes 0x0C 0x05: count (0x0C&gt;&gt;2)+3 = 6, distance 0x0C05 &amp; 1023
	/// = 5. A distance reaching before the start stops early and leaves the rest zero.
	/// </summary>
	private static void Decompress(byte[] source, int offset, byte[] target)
	{
		int written = 0;
		int flagBits = 0;
		int mask = 128;
		int length = target.Length;
		while (written < length)
		{
			if ((mask <<= 1) == 256)
			{
				mask = 1;
				flagBits = source[offset++];
			}
			if ((flagBits & mask) != 0)
			{
				int count = (source[offset] >> 2) + 3;
				int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
				offset += 2;
				int from = written - distance;
				if (from < 0)
				{
					return;
				}
				// Copying byte by byte lets a copy overlap its own output, which repeats short
				// runs.
				while (--count >= 0 && written < length)
				{
					target[written++] = target[from++];
				}
			}
			else
			{
				target[written++] = source[offset++];
			}
		}
	}

	private sealed class BinaryStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public BinaryStreamReader(Stream stream)
		{
			this.stream = stream;
			this.buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return this.stream;
		}

		public short ReadInt16()
		{
			this.FillBuffer(2);
			return (short)(this.buffer[0] | this.buffer[1] << 8);
		}

		public int ReadInt32()
		{
			this.FillBuffer(4);
			return this.buffer[0] | this.buffer[1] << 8 | this.buffer[2] << 16 | this.buffer[3] << 24;
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Throws at end of stream, unlike ReadBytes, which returns a shorter array.
		/// </summary>
		private void FillBuffer(int count)
		{
			int offset = 0;
			int read;
			if (count == 1)
			{
				read = this.stream.ReadByte();
				if (read == -1)
				{
					ThrowEndOfStream();
				}
				this.buffer[0] = (byte)read;
				return;
			}
			do
			{
				// Read may return fewer bytes than asked, hence the loop.
				read = this.stream.Read(this.buffer, offset, count - offset);
				if (read == 0)
				{
					ThrowEndOfStream();
				}
				offset += read;
			}
			while (offset < count);
		}

		public void CloseStream()
		{
			Stream stream = this.stream;
			this.stream = null;
			if (stream != null)
			{
				stream.Close();
			}
			this.buffer = null;
		}

		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] result = new byte[count];
			int offset = 0;
			do
			{
				int read = this.stream.Read(result, offset, count);
				if (read == 0)
				{
					break;
				}
				offset += read;
				count -= read;
			}
			while (count > 0);
			if (offset != result.Length)
			{
				byte[] trimmed = new byte[offset];
				Buffer.BlockCopy(result, 0, trimmed, 0, offset);
				result = trimmed;
			}
			return result;
		}
	}
#endif
}
