using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class StringTable
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringTable()
	{
		// All key material in this constructor is derived from constants. Load later reads
		// StringTable.seed once and then zeroes it, so this must run before the first lookup.
		int seed = 606529292;
		int n = (-1898477348 - seed);
		StringTable.dict = new ConcurrentDictionary<int, string>();
		StringTable.seed += -~~-(-~-~~((seed^2028748842)^n));
#if HIDDEN_STRING_RESOURCE
		StringTable.flags = ((StringTable.DecodeFlags)16 | StringTable.flags);
#endif
	}

	/// <summary>
	/// Returns the cached string for an id, or decodes it from the embedded resource on a miss. Two
	/// threads missing the same id may both decode it. The later write to the dictionary wins with
	/// an equal string.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetString(int i)
	{
		string result;
		string result2;
		if (StringTable.dict.TryGetValue(i, out result2))
		{
			result = result2;
		}
		else
		{
#if HIDDEN_STRING_RESOURCE
			result = StringTable.Load(i, true);
#else
			result = "S" + i;
#endif
		}
		return result;
	}

#if HIDDEN_STRING_RESOURCE // the encrypted string resource and its key parts (LicenseGuard, SequenceGenerators, DecodeFlags) are not in the source: each id stands for itself
	/// <summary>
	/// Decodes one entry. The loop repeats only when an entry redirects to another id. Stream reads
	/// happen under the dictionary lock, because they share one stream position. Byte decoding
	/// happens outside the lock on local copies.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string Load(int i, bool cache)
	{
		int num = -809408255;
		int num2 = num + 1753023096;
		string result;
		for (;;)
		{
			int key;
			int flagsWord = 0;
			int length = 0;
			int expected = 0;
			int currentMode = 0;
			int check = 0;
			byte[] keyBytes = null;
			byte[] encrypted = null;
			byte[] token = null;
			bool redirected = false;
			lock (StringTable.dict)
			{
				// The reader, shared key and derived key are set up once. They are rebuilt only if
				// a later close set data back to null.
				if (StringTable.data == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					StringTable.mode = StringTable.mode | (-1751412726 - num + num2);
					StringBuilder name = new StringBuilder();
					int chars = (num + -1515853546) ^ num2;
					name.Append((char)(byte)chars).Append((char)(byte)(chars >> 24)).Append((char)(byte)(chars >> 16)).Append((char)(byte)(chars >> 8));
					chars = 200757481 - num + num2;
					name.Append((char)(byte)chars).Append((char)(byte)(chars >> 24)).Append((char)(byte)(chars >> 16)).Append((char)(byte)(chars >> 8));
					chars = num ^ -134282694 ^ num2;
					name.Append((char)(byte)chars);
					Stream manifestResourceStream = assembly.GetManifestResourceStream(name.ToString());
					StringTable.data = new StringTable.ResourceReader(manifestResourceStream);
					// A non-zero shared length means every entry uses the same key bytes. Zero
					// means a per-table key length follows, where -1 means each entry stores its
					// own length.
					short sharedLength = (short)(StringTable.data.ReadInt16() ^ (short)(-~~-~-~-~(-134196912 + num + num2)));
					if (sharedLength != 0)
					{
						StringTable.sharedKey = StringTable.data.ReadBytes(sharedLength);
					}
					else
					{
						StringTable.keyLength = (short)(StringTable.data.ReadInt16() ^ (short)~-(-~-~~-(-~~((num^-134232995) - num2))));
					}
					StringTable.keys = StringTable.GetPublicKeyToken(StringTable.GetAssemblyName(assembly));
					key = StringTable.seed;
					key ^= (895568430 + num + num2);
					// The seed is used once. Zeroing it means a second initialisation after the
					// stream is closed starts from a different key.
					StringTable.seed = 0;
					long licenseKey = LicenseGuard.ComputeKey();
					// Only the low 32 bits of the computed value affect the key.
					key ^= (int)(uint)licenseKey;
					key ^= (-239520053^num^num2);
					key ^= (num + -784733004 - num2);
					int mix = (key ^ (1939118225 - num + num2)) * ((1753028307 + num) ^ num2) % (161948263 - num - num2);
					int salt = num^-134282739^num2;
					SequenceGenerators.DelegatingSequence sequence = new SequenceGenerators.DelegatingSequence(num + -134206588 + num2);
					sequence.argument = mix;
					IEnumeratorOf<int> enumerator = ((IEnumerableOf<int>)sequence).GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							int value = enumerator.GetCurrent();
							mix ^= (value - salt);
							salt -= (mix + 3 >> 8);
						}
					}
					finally
					{
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
					key ^= (-~~-~-(-~~-~(1796466561 - num - num2)));
					key += mix;
					StringTable.derivedKey = key;
					StringTable.mode = (StringTable.mode & (134228728 + num + num2)) ^ (134213374 - num - num2);
					if (((int)StringTable.flags & ~-(-~~-~-(-~~((-134206570 + num)^num2)))) == 0)
					{
						StringTable.mode = (-1752979134 - num + num2);
					}
				}
				else
				{
					key = StringTable.derivedKey;
				}
				if (StringTable.mode == ((1753044930 + num)^num2))
				{
					return new string(new char[]
					{
						(char)(134206674 - num - num2),
						'0',
						(char)((num^134282718)+num2)
					});
				}
				// The entry offset depends on both the id and the derived key, so a wrong key
				// seeks to the wrong place rather than failing here.
				int position = i ^ ((num + 987098216)^num2) ^ key;
				position ^= (1318163587 ^ num) - num2;
				StringTable.data.GetStream().Position = (long)position;
				if (StringTable.sharedKey != null)
				{
					keyBytes = StringTable.sharedKey;
				}
				else
				{
					short stringKeyLength;
					if (StringTable.keyLength == -1)
					{
						stringKeyLength = (short)(StringTable.data.ReadInt16() ^ (-1752997506 - num + num2) ^ position);
					}
					else
					{
						stringKeyLength = StringTable.keyLength;
					}
					if (stringKeyLength == 0)
					{
						keyBytes = null;
					}
					else
					{
						keyBytes = StringTable.data.ReadBytes(stringKeyLength);
						for (int j = 0; j != keyBytes.Length; j++)
						{
							// Per-entry key bytes are unmasked with the derived key, cycling
							// through its four bytes in little-endian order.
							keyBytes[j] ^= (byte)(StringTable.derivedKey >> ((j & 3) << 3));
						}
					}
				}
				int header = StringTable.data.ReadInt32() ^ position ^ ~-~-~-(-~~-~((num^-378928023) - num2)) ^ key;
				// A redirect entry holds four bytes naming another id. The target id is rebuilt
				// from those bytes in the order 2, 0, 3, 1, low to high.
				if (header == ((-1753023096 - num) ^ num2))
				{
					byte[] target = StringTable.data.ReadBytes(4);
					i = ((-2045771641 ^ num) - num2) ^ key;
					i = (target[2] | target[3] << 16 | target[0] << 8 | target[1] << 24) ^ -i;
					redirected = true;
				}
				else
				{
					expected = num + -132598772 + num2;
					currentMode = StringTable.mode;
					flagsWord = header;
					check = currentMode - 12;
					// The low bits of the header give the payload length. The high bits carry the
					// flags tested below.
					length = header & ((num^-2013330823) - num2);
					encrypted = StringTable.data.ReadBytes(length);
					token = StringTable.keys;
				}
			}
			// A redirect is answered from the cache when possible. Otherwise the loop runs again
			// with the new id, re-entering the lock.
			if (redirected)
			{
				if (StringTable.dict.TryGetValue(i, out result))
				{
					return result;
				}
				continue;
			}
			bool latin = (flagsWord & (num + 2013277062 + num2)) != 0;
			bool compressed = (flagsWord & (-671153544 ^ num ^ num2)) != 0;
			bool volatileEntry = (flagsWord & (-679281272 - num + num2)) != 0;
			// This needs at least three key bytes. A null or short key throws here.
			byte b3 = keyBytes[1];
			int count = encrypted.Length;
			byte previous = (byte)((count + 11) ^ (7 + b3));
			uint state = (keyBytes[0] | (uint)keyBytes[2] << 8) + ((uint)previous << 3);
			ushort keyStream = 0;
			// Each 32-bit step of the generator supplies two bytes, low byte first. The chaining
			// byte is the ciphertext byte, not the plaintext.
			for (int j = 0; j < count; j++)
			{
				if ((j & 1) == 0)
				{
					state = state * (uint)((num^-142555529) - num2) + (uint)((131751611 - num) ^ num2);
					keyStream = (ushort)(state >> 16);
				}
				byte offset = (byte)keyStream;
				keyStream >>= 8;
				byte current = encrypted[j];
				encrypted[j] = (byte)(current ^ b3 ^ (3 + previous) ^ offset);
				previous = current;
			}
			// The token pass runs only when exactly one of two conditions holds: a public key
			// token exists, or the mode differs from the expected value.
			if ((token != null) != (expected != currentMode))
			{
				for (int j = 0; j < length; j++)
				{
					byte b4 = token[7 & j];
					b4 = (byte)(b4 << 3 | b4 >> 5);
					encrypted[j] ^= b4;
				}
			}
			int size;
			byte[] plain;
			if (!compressed)
			{
				size = length;
				plain = encrypted;
			}
			else
			{
				// A compressed payload starts with its decompressed size, read in byte order 2, 0,
				// 3, 1, low to high.
				size = encrypted[2] | encrypted[0] << 16 | encrypted[3] << 8 | encrypted[1] << 24;
				plain = new byte[size];
				StringTable.Decompress(encrypted, 4, plain);
			}
			// Single-byte text is read one char per byte. Otherwise the text is UTF-16LE, and an
			// odd size drops the last byte.
			if (latin && check == expected - 12)
			{
				char[] text = new char[size];
				for (int j = 0; j < size; j++)
				{
					text[j] = (char)plain[j];
				}
				result = new string(text);
			}
			else
			{
				char[] text = new char[size / 2];
				int index = 0;
				for (int j = 0; j < size; j += 2)
				{
					text[index++] = (char)(plain[j] | plain[1 + j] << 8);
				}
				result = new string(text);
			}
			check += ((num ^ -134282503) - num2 + (3 & check)) << 5;
			// When the integrity check fails, a number formatted from the id and length is
			// returned instead of the real text.
			if (check != expected - 12 + ((((1753022981 + num) ^ num2) + ((expected - 12) & 3)) << 5))
			{
				int fallback = (i + length) ^ ((num^135182334) + num2) ^ (check & ((num + 1753023859) ^ num2));
				StringBuilder format = new StringBuilder();
				int chars = -1753023008 - num + num2;
				format.Append((char)(byte)chars);
				result = fallback.ToString(format.ToString());
			}
			// Entries flagged volatile are never cached. Cached strings are interned, so equal
			// texts share one instance.
			if (!volatileEntry && cache)
			{
				result = string.Intern(result);
				StringTable.dict[i] = result;
				// Once the cache holds the expected count, the resource stream and keys are
				// released. Any later miss reopens them.
				if (StringTable.dict.Count == (num^-134282744^num2))
				{
					lock (StringTable.dict)
					{
						if (StringTable.data != null)
						{
							StringTable.data.CloseStream();
							StringTable.data = null;
							StringTable.sharedKey = null;
							StringTable.keys = null;
						}
					}
				}
			}
			return result;
		}
	}
#endif

	/// <summary>
	/// AssemblyName.GetName can throw in some load contexts. Parsing FullName gives the same
	/// identity without that call.
	/// </summary>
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

	private static byte[] GetPublicKeyToken(AssemblyName key)
	{
		byte[] array = key.GetPublicKeyToken();
		// An empty token is treated like no token, so the token pass depends only on whether a
		// token exists.
		if (array != null && array.Length == 0)
		{
			array = null;
		}
		return array;
	}

	/// <summary>
	/// LZ-style decoder. Each control byte flags eight items, starting at bit 0. A set bit means a
	/// copy: 6 bits of length plus 3, then 10 bits of distance. A clear bit means one literal byte.
	/// </summary>
	private static void Decompress(byte[] compressed, int i, byte[] decompressed)
	{
		int position = 0;
		int mask = 128;
		int control = 0;
		int length = decompressed.Length;
		while (position < length)
		{
			if ((mask <<= 1) == 256)
			{
				mask = 1;
				control = compressed[i++];
			}
			if ((control & mask) != 0)
			{
				int count = (compressed[i] >> 2) + 3;
				int distance = (compressed[i] << 8 | compressed[i + 1]) & 1023;
				i += 2;
				int source = position - distance;
				// A distance reaching before the output start stops decoding and leaves the rest
				// zeroed.
				if (source < 0)
				{
					return;
				}
				// Copying forward byte by byte lets a copy overlap its own output. Distance 1 with
				// length 5 repeats one byte five times.
				while (--count >= 0 && position < length)
				{
					decompressed[position++] = decompressed[source++];
				}
			}
			else
			{
				decompressed[position++] = compressed[i++];
			}
		}
	}

	private static int derivedKey;
#if HIDDEN_STRING_RESOURCE
	private static StringTable.DecodeFlags flags;
#endif
	private static int seed;
	private static StringTable.ResourceReader data;
	private static short keyLength;
	private static byte[] keys;
	private static ConcurrentDictionary<int, string> dict;
	private static byte[] sharedKey;
	private static int mode;

	private sealed class ResourceReader
	{
		public ResourceReader(Stream stream)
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
			this.Fill(2);
			return (short)((int)this.buffer[0] | (int)this.buffer[1] << 8);
		}

		public int ReadInt32()
		{
			this.Fill(4);
			return (int)this.buffer[0] | (int)this.buffer[1] << 8 | (int)this.buffer[2] << 16 | (int)this.buffer[3] << 24;
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		private void Fill(int l)
		{
			int num = 0;
			int num2 = 0;
			if (l == 1)
			{
				num2 = this.stream.ReadByte();
				if (num2 == -1)
				{
					StringTable.ResourceReader.ThrowEndOfStream();
				}
				this.buffer[0] = (byte)num2;
			}
			else
			{
				do
				{
					// Loops until l bytes are read. Read may return fewer bytes than asked for.
					num2 = this.stream.Read(this.buffer, num, l - num);
					if (num2 == 0)
					{
						StringTable.ResourceReader.ThrowEndOfStream();
					}
					num += num2;
				}
				while (num < l);
			}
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

		public byte[] ReadBytes(int l)
		{
			if (l < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[l];
			int num = 0;
			do
			{
				// Passing l as the count is correct only because l shrinks as num grows.
				int num2 = this.stream.Read(array, num, l);
				if (num2 == 0)
				{
					break;
				}
				num += num2;
				l -= num2;
			}
			while (l > 0);
			// A short stream returns a shorter array instead of throwing. Callers see the
			// truncation only as missing data.
			if (num != array.Length)
			{
				byte[] array2 = new byte[num];
				Buffer.BlockCopy(array, 0, array2, 0, num);
				array = array2;
			}
			return array;
		}

		private Stream stream;
		private byte[] buffer;
	}
}
