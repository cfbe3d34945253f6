using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

internal static partial class StringResources
{
	/// <summary>
	/// Decoded text keyed by entry index. Reads of it take no lock, but every use of the stream
	/// locks on this same object.
	/// </summary>
	private static ConcurrentDictionary<int, string> cache;

#if HIDDEN_STRING_RESOURCE // the encrypted string resource and its key parts (ResourceFlags, AssemblyIntegrity, the iterators of ce.cs) are not in the source: each id stands for itself
	private static ResourceFlags flags;

	private static byte[] sharedKey;

	private static int status;

	private static ResourceStreamReader reader;

	private static short sharedKeyLength;

	private static int seed;

	private static int streamKey;

	private static byte[] keyToken;
#endif

	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringResources()
	{
		int start = 1354975564;
		int offset = -189911291 - start;
		cache = new ConcurrentDictionary<int, string>();
#if HIDDEN_STRING_RESOURCE
		seed += -~-~-~~-~(start + 1167355066 - offset);
		flags |= ResourceFlags.Initialized;
#endif
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string Resolve(int index)
	{
		string result;
		if (cache.TryGetValue(index, out result))
		{
			return result;
		}
#if HIDDEN_STRING_RESOURCE
		return Decode(index, true);
#else
		return "S" + index;
#endif
	}

#if HIDDEN_STRING_RESOURCE
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string Decode(int index, bool cacheResult)
	{
		int seedA = 930943317;
		int seedB = 2043029256 - seedA;
		int key = 0;
		int temp;
		string result = null;
		byte[] data = null;
		byte[] entryKey = null;
		byte[] token = null;
		int length = 0;
		int header = 0;
		int marker = 0;
		int check = 0;
		int currentStatus = 0;
		while (true)
		{
			bool redirected = false;
			bool lockTaken = false;
			try
			{
				// Setup and every seek-and-read happen under this lock, because all entries share
				// the reader's single stream position.
				Monitor.Enter(cache, ref lockTaken);
				// The reader, the keys and streamKey are built once, on first use; later calls
				// reuse streamKey. Entry offsets below are XORed with this key, so it must come
				// out the same as when the resource was written.
				if (reader == null)
				{
					Assembly executing = Assembly.GetExecutingAssembly();
					status |= (-1968018022 ^ seedA) + seedB;
					StringBuilder name = new StringBuilder();
					temp = 1341617209 - seedA ^ seedB;
					name.Append((char)(byte)(temp >> 16)).Append((char)(byte)(temp >> 24)).Append((char)(byte)temp).Append((char)(byte)(temp >> 8));
					temp = (-931322680 ^ seedA) + seedB;
					name.Append((char)(byte)temp).Append((char)(byte)(temp >> 8)).Append((char)(byte)(temp >> 24)).Append((char)(byte)(temp >> 16));
					temp = seedA + 179442817 ^ seedB;
					name.Append((char)(byte)(temp >> 16)).Append((char)(byte)temp).Append((char)(byte)(temp >> 8));
					Stream stream = executing.GetManifestResourceStream(name.ToString());
					reader = new ResourceStreamReader(stream);
					short keyLength = (short)(reader.ReadInt16() ^ (short)~-(-~~-~-~((seedA ^ 1966357579) - seedB)));
					// A non-zero length means one key is shared by all entries. Zero means each
					// entry has its own key, with a fixed length or, when the stored length is -1,
					// a length read before each entry.
					if (keyLength != 0)
					{
						sharedKey = reader.ReadBytes(keyLength);
					}
					else
					{
						sharedKeyLength = (short)(reader.ReadInt16() ^ (short)~-(-~-~~-~-~(2043032305 - seedA ^ seedB)));
					}
					keyToken = GetPublicKeyToken(GetAssemblyName(executing));
					key = seed;
					// seed is cleared after its single use.
					seed = 0;
					key ^= seedA + 515649811 - seedB;
					long integrity = AssemblyIntegrity.ComputeKey();
					key ^= (int)integrity;
					key ^= 1378661288 ^ seedA ^ seedB;
					key ^= 1576068574 - seedA + seedB;
					int mix = (key ^ (1725660517 + seedA ^ seedB)) * ((seedA ^ -1966346321) + seedB) % (2070770933 - seedA - seedB);
					int step = 1966343315 ^ seedA ^ seedB;
					ITypedEnumerator<int> enumerator = ((ITypedEnumerable<int>)new Iterators.MaskingEnumerator(-181142624 - seedA + seedB) { Offset = mix }).GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							int current = enumerator.__neae1931751f0b41f1fcc6411();
							mix ^= current - step;
							step -= mix + 3 >> 8;
						}
					}
					finally
					{
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
					key ^= seedA + 181857680 - seedB + -~~-~-(-~-~~(-1966343640 ^ seedA ^ seedB));
					key ^= -~~-~-~-~(-2019198857 - seedA + seedB);
					key += mix;
					streamKey = key;
					status = status & (1697907824 ^ seedA) - seedB ^ (181140962 + seedA ^ seedB);
					if (((int)flags & ~-~-(-~~-~-~(-181142642 - seedA + seedB))) == 0)
					{
						status = seedA + 181186584 - seedB;
					}
				}
				else
				{
					key = streamKey;
				}
				// In this status every lookup returns a fixed three-character string without
				// reading the resource.
				if (status == (seedA ^ 1966387036 ^ seedB))
				{
					char[] fallback = new char[3];
					fallback[0] = (char)(-181142534 - seedA + seedB);
					fallback[1] = '0';
					fallback[2] = (char)(seedA + 181142710 - seedB);
					result = new string(fallback);
					return result;
				}
				// The index maps to a byte offset in the resource through XOR with the key, and
				// the stream is seeked there before the entry is read.
				int position = index ^ (2125991331 ^ seedA ^ seedB) ^ key;
				position ^= -1025984239 - seedA - seedB;
				reader.GetStream().Position = position;
				if (sharedKey != null)
				{
					entryKey = sharedKey;
				}
				else
				{
					short entryKeyLength;
					if (sharedKeyLength == -1)
					{
						entryKeyLength = (short)(reader.ReadInt16() ^ (-1966361379 ^ seedA ^ seedB) ^ position);
					}
					else
					{
						entryKeyLength = sharedKeyLength;
					}
					if (entryKeyLength == 0)
					{
						entryKey = null;
					}
					else
					{
						entryKey = reader.ReadBytes(entryKeyLength);
						for (int i = 0; i != entryKey.Length; i++)
						{
							entryKey[i] ^= (byte)(streamKey >> ((i & 3) << 3));
						}
					}
				}
				length = reader.ReadInt32() ^ position ^ -~~-~-(-~-~~(385076847 + seedA - seedB)) ^ key;
				// One reserved length marks an alias. The next four bytes give another index, and
				// the loop retries with it after first checking the cache outside the lock.
				if (length == (-1966343394 ^ seedA) + seedB)
				{
					byte[] target = reader.ReadBytes(4);
					index = 1839095031 - seedA - seedB ^ key;
					index = (target[2] | target[3] << 16 | target[0] << 8 | target[1] << 24) ^ -index;
					redirected = true;
				}
				else
				{
					check = -2041421442 + seedA + seedB;
					currentStatus = status;
					marker = currentStatus - 12;
					header = length;
					length &= -2060190815 - seedA ^ seedB;
					data = reader.ReadBytes(length);
					token = keyToken;
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(cache);
				}
			}
			// The lock is released before this point, so an alias takes it again on the next pass.
			if (!redirected)
			{
				break;
			}
			if (cache.TryGetValue(index, out result))
			{
				return result;
			}
		}
		// Header bits select single-byte or two-byte text, compression, and whether the result is
		// cached. All later work uses local copies, so it runs outside the lock.
		bool isAscii = (header & seedA + 104454392 + seedB) != 0;
		bool isCompressed = (header & (1429472486 ^ seedA ^ seedB)) != 0;
		bool skipCache = (header & seedA + 1254884446 - seedB) != 0;
		byte keyByte = entryKey[1];
		int count = data.Length;
		byte previous = (byte)(count + 11 ^ 7 + keyByte);
		uint state = (entryKey[0] | (uint)entryKey[2] << 8) + ((uint)previous << 3);
		ushort pad = 0;
		// Each byte is unmasked with the entry key, the previous encoded byte and a pad from a
		// linear congruential state that steps every two bytes. The bytes must therefore be
		// processed in order.
		for (int i = 0; i < count; i++)
		{
			if ((i & 1) == 0)
			{
				state = state * (uint)(1966556955 ^ seedA ^ seedB) + (uint)(-178611611 - seedA + seedB);
				pad = (ushort)(state >> 16);
			}
			byte padByte = (byte)pad;
			pad >>= 8;
			byte current = data[i];
			data[i] = (byte)(current ^ keyByte ^ 3 + previous ^ padByte);
			previous = current;
		}
		if ((token != null) != (check != currentStatus))
		{
			for (int i = 0; i < length; i++)
			{
				byte tokenByte = token[i & 7];
				tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
				data[i] = (byte)(data[i] ^ tokenByte);
			}
		}
		int size;
		byte[] plain;
		if (!isCompressed)
		{
			size = length;
			plain = data;
		}
		else
		{
			// Compressed data begins with the four-byte output size, stored in a shuffled byte
			// order. The payload starts at offset 4.
			size = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
			plain = new byte[size];
			Decompress(data, 4, plain);
		}
		if (isAscii && marker == check - 12)
		{
			char[] chars = new char[size];
			for (int i = 0; i < size; i++)
			{
				chars[i] = (char)plain[i];
			}
			result = new string(chars);
		}
		else
		{
			char[] chars = new char[size / 2];
			int charIndex = 0;
			for (int i = 0; i < size; i += 2)
			{
				chars[charIndex++] = (char)(plain[i] | plain[i + 1] << 8);
			}
			result = new string(chars);
		}
		marker += seedA + 181142749 - seedB + (3 & marker) << 5;
		if (marker != check - 12 + ((1966343321 ^ seedA ^ seedB) + (check - 12 & 3) << 5))
		{
			int number = index + length ^ 2043965824 - seedA - seedB ^ marker & (seedA ^ -1966342641) + seedB;
			StringBuilder format = new StringBuilder();
			temp = seedA + 181142710 - seedB;
			format.Append((char)(byte)temp);
			result = number.ToString(format.ToString());
		}
		// Interning makes equal texts share one instance. Once the cache reaches a set count, the
		// stream and keys are released; the null check under the lock keeps the reader from being
		// closed twice.
		if (!skipCache & cacheResult)
		{
			result = string.Intern(result);
			cache[index] = result;
			if (cache.Count == (2043029649 - seedA ^ seedB))
			{
				bool taken = false;
				ConcurrentDictionary<int, string> sync = cache;
				try
				{
					Monitor.Enter(sync, ref taken);
					if (reader != null)
					{
						reader.CloseStream();
						reader = null;
						sharedKey = null;
						keyToken = null;
					}
				}
				finally
				{
					if (taken)
					{
						Monitor.Exit(sync);
					}
				}
			}
		}
		return result;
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

	private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
	{
		// An empty token is treated the same as no token.
		byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
		if (publicKeyToken != null)
		{
			if (publicKeyToken.Length == 0)
			{
				publicKeyToken = null;
			}
		}
		return publicKeyToken;
	}

	/// <summary>
	/// Each control byte supplies eight flags, low bit first. A clear flag copies one literal byte.
	/// A set flag reads two bytes: length (first &gt;&gt; 2) + 3, from 3 to 66, and a 10-bit
	/// distance. Example: 0x14 0x05 copies 8 bytes starting 5 back. The copy runs byte by byte, so
	/// an overlapping reference repeats recent output. A distance past the start stops decoding and
	/// leaves the rest zero.
	/// </summary>
	private static void Decompress(byte[] input, int inputIndex, byte[] output)
	{
		int position = 0;
		int control = 0;
		int source;
		int bit = 128;
		int size = output.Length;
		while (position < size)
		{
			if ((bit = bit << 1) == 256)
			{
				bit = 1;
				control = input[inputIndex++];
			}
			if ((control & bit) != 0)
			{
				int count = (input[inputIndex] >> 2) + 3;
				int distance = (input[inputIndex] << 8 | input[inputIndex + 1]) & 1023;
				inputIndex += 2;
				source = position - distance;
				if (source < 0)
				{
					return;
				}
				while ((count = count - 1) >= 0 && position < size)
				{
					output[position++] = output[source++];
				}
			}
			else
			{
				output[position++] = input[inputIndex++];
			}
		}
	}

	private sealed class ResourceStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public ResourceStreamReader(Stream stream)
		{
			this.stream = stream;
			this.buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return this.stream;
		}

		/// <summary>
		/// Both integer reads are little-endian.
		/// </summary>
		public short ReadInt16()
		{
			this.Fill(2);
			return (short)(this.buffer[0] | this.buffer[1] << 8);
		}

		public int ReadInt32()
		{
			this.Fill(4);
			return this.buffer[0] | this.buffer[1] << 8 | this.buffer[2] << 16 | this.buffer[3] << 24;
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Loops until exactly count bytes arrive. A stream that ends early throws
		/// EndOfStreamException.
		/// </summary>
		private void Fill(int count)
		{
			int offset = 0;
			int read = 0;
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
				read = this.stream.Read(this.buffer, offset, count - offset);
				if (read == 0)
				{
					ThrowEndOfStream();
				}
				offset += read;
			}
			while (offset < count);
		}

		/// <summary>
		/// The field is cleared before closing, so a second call does nothing.
		/// </summary>
		public void CloseStream()
		{
			Stream current = this.stream;
			this.stream = null;
			if (current != null)
			{
				current.Close();
			}
			this.buffer = null;
		}

		/// <summary>
		/// Unlike Fill, this returns a shorter array when the stream ends early instead of
		/// throwing. A negative count throws.
		/// </summary>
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
