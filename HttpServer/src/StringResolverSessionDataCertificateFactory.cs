using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Utils;
using HttpServer.Session;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;

internal static class StringResolver
{
	[Flags]
	private enum ResolveFlags
	{
		None = 0,
		Initialized = 16
	}

	private static ResolveFlags flags;

	private static byte[] sharedKey;

	private static int state;

#if HIDDEN_STRING_RESOURCE
	private static StringResolver.ResourceStreamReader reader;
#endif

	private static short keyLength;

	private static int seed;

	private static ConcurrentDictionary<int, string> cache;

	private static int resolvedKey;

	private static byte[] publicKeyToken;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringResolver()
	{
		int baseValue = 764170163;
		int offset = -242034022 - baseValue;
		cache = new ConcurrentDictionary<int, string>();
		seed += -~~-(-~-~~-~((baseValue ^ 845044116) - offset));
		flags |= ResolveFlags.Initialized;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string Resolve(int id)
	{
		string text;
		if (StringResolver.cache.TryGetValue(id, out text))
		{
			return text;
		}
#if HIDDEN_STRING_RESOURCE
		return StringResolver.ResolveCore(id, true);
#else
		return "S" + id;
#endif
	}

#if HIDDEN_STRING_RESOURCE // the encrypted string resource and its key parts (AssemblyVerifier, SequenceFactory) are not in the source: each id stands for itself

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string ResolveCore(int id, bool cacheResult)
	{
		int baseValue = -1195576218;
		int offset = 521451135 + baseValue;
		int key = 0;
		int length = 0;
		int header = 0;
		int expected = 0;
		int current = 0;
		int marker = 0;
		byte[] data = null;
		byte[] keyBytes = null;
		byte[] token = null;
		string result = null;
		// The loop runs again only when an entry redirects to another id. Each pass checks the
		// cache again before taking the lock.
		for (bool retry = false; ; retry = true)
		{
			if (retry && StringResolver.cache.TryGetValue(id, out result))
			{
				return result;
			}
			// The lock serializes setup and the seek-then-read sequence on the shared stream,
			// since concurrent readers would move each other's position.
			ConcurrentDictionary<int, string> lockObject = StringResolver.cache;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(lockObject, ref lockTaken);
				if (StringResolver.reader == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					StringResolver.state |= -1868090931 - baseValue - offset;
					StringBuilder nameBuilder = new StringBuilder();
					int chunk = -656169982 + baseValue + offset;
					nameBuilder.Append((char)((byte)(chunk >> 16))).Append((char)((byte)(chunk >> 24))).Append((char)((byte)chunk)).Append((char)((byte)(chunk >> 8)));
					chunk = (baseValue ^ 56109815 ^ offset);
					nameBuilder.Append((char)((byte)chunk)).Append((char)((byte)(chunk >> 8))).Append((char)((byte)(chunk >> 24))).Append((char)((byte)(chunk >> 16)));
					chunk = (baseValue + -1310537490 + offset);
					nameBuilder.Append((char)((byte)(chunk >> 16))).Append((char)((byte)(chunk >> 24))).Append((char)((byte)chunk)).Append((char)((byte)(chunk >> 8)));
					chunk = (-1869685232 - baseValue ^ offset);
					nameBuilder.Append((char)((byte)chunk)).Append((char)((byte)(chunk >> 8)));
					Stream manifestResourceStream = assembly.GetManifestResourceStream(nameBuilder.ToString());
					StringResolver.reader = new StringResolver.ResourceStreamReader(manifestResourceStream);
					short sharedLength = (short)(StringResolver.reader.ReadInt16() ^ (short)~-(-~-~~-(-~~(1869699375 + baseValue + offset))));
					if (sharedLength != 0)
					{
						StringResolver.sharedKey = StringResolver.reader.ReadBytes(sharedLength);
					}
					else
					{
						StringResolver.keyLength = (short)(StringResolver.reader.ReadInt16() ^ (short)(-~~-(-~-~-~~((baseValue ^ 1869534480) - offset))));
					}
					AssemblyName assemblyName = StringResolver.GetAssemblyName(assembly);
					StringResolver.publicKeyToken = StringResolver.GetPublicKeyToken(assemblyName);
					key = StringResolver.seed;
					StringResolver.seed = 0;
					key ^= -186943946 - baseValue + offset;
					long verification = AssemblyVerifier.ComputeKey();
					key ^= (int)((uint)verification);
					key ^= (baseValue ^ 1180079701) - offset;
					key ^= 1235760061 - baseValue + offset;
					int mixed = ((key ^ ((190820744 ^ baseValue) - offset)) * ((521456098 + baseValue) ^ offset)) % (-1841959624 - baseValue - offset);
					int step = baseValue + 1869701418 + offset;
					SequenceFactory.MixedSequence sequence = new SequenceFactory.MixedSequence(baseValue ^ -1869438595 ^ offset);
					sequence.Seed = mixed;
					ICursor<int> cursor = ((ICollectionSource<int>)sequence).GetEnumerator();
					try
					{
						while (cursor.MoveNext())
						{
							int value = cursor.GetCurrent();
							mixed ^= (value - step);
							step -= 3 + mixed >> 8;
						}
					}
					finally
					{
						if (cursor != null)
						{
							cursor.Dispose();
						}
					}
					key ^= -1868986243 - baseValue - offset + ~-~-(-~~-~-~(baseValue + 1869700991 + offset));
					key ^= -~~-(-~-~-~~((-1819810871 ^ baseValue) - offset));
					key += mixed;
					StringResolver.state = (StringResolver.state & (-1863628291 - baseValue ^ offset) ^ (baseValue ^ 1869426959) - offset);
					StringResolver.resolvedKey = key;
					if ((StringResolver.flags & ResolveFlags.Initialized) == 0)
					{
						StringResolver.state = baseValue + 521495097 - offset;
					}
				}
				else
				{
					key = StringResolver.resolvedKey;
				}
				if (StringResolver.state == (baseValue ^ -1869351757) + offset)
				{
					char[] value = new char[]
					{
						(char)(baseValue + 521451223 - offset),
						'0',
						(char)(-521451047 - baseValue + offset)
					};
					result = new string(value);
					return result;
				}
				int position = id ^ (388507270 ^ baseValue ^ offset) ^ key;
				position ^= 704502666 - baseValue + offset;
				StringResolver.reader.GetStream().Position = (long)position;
				if (StringResolver.sharedKey != null)
				{
					keyBytes = StringResolver.sharedKey;
				}
				else
				{
					short entryKeyLength;
					if (StringResolver.keyLength == -1)
					{
						entryKeyLength = (short)(StringResolver.reader.ReadInt16() ^ (baseValue ^ 1869423473) - offset ^ position);
					}
					else
					{
						entryKeyLength = StringResolver.keyLength;
					}
					if (entryKeyLength == 0)
					{
						keyBytes = null;
					}
					else
					{
						keyBytes = StringResolver.reader.ReadBytes(entryKeyLength);
						for (int i = 0; i != keyBytes.Length; i++)
						{
							keyBytes[i] ^= (byte)(StringResolver.resolvedKey >> ((i & 3) << 3));
						}
					}
				}
				length = StringResolver.reader.ReadInt32() ^ position ^ -~~-(-~-~~(baseValue + -1208362980 ^ offset)) ^ key;
				if (length == -521451137 - baseValue + offset)
				{
					byte[] redirect = StringResolver.reader.ReadBytes(4);
					id = (baseValue ^ -1999196135) - offset ^ key;
					id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
					continue;
				}
				current = StringResolver.state;
				expected = 1871309115 + baseValue + offset;
				marker = current - 12;
				header = length;
				length &= (baseValue ^ 1601003138) - offset;
				data = StringResolver.reader.ReadBytes(length);
				token = StringResolver.publicKeyToken;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
			break;
		}
		bool isNarrow = (header & (-1626032513 + baseValue ^ offset)) != 0;
		bool isCompressed = (header & (1332567683 ^ baseValue) - offset) != 0;
		bool skipCache = (header & 552290689 - baseValue + offset) != 0;
		byte keyByte = keyBytes[1];
		int dataLength = data.Length;
		byte previous = (byte)((dataLength + 11) ^ (keyByte + 7));
		uint generator = (keyBytes[0] | (uint)keyBytes[2] << 8) + ((uint)previous << 3);
		ushort keyStream = 0;
		for (int i = 0; i < dataLength; i++)
		{
			if ((i & 1) == 0)
			{
				generator = generator * (uint)(521665148 + baseValue - offset) + (uint)((baseValue ^ -1863841864) + offset);
				keyStream = (ushort)(generator >> 16);
			}
			byte mask = (byte)keyStream;
			keyStream >>= 8;
			byte encrypted = data[i];
			data[i] = (byte)(encrypted ^ keyByte ^ (3 + previous) ^ mask);
			previous = encrypted;
		}
		if (token != null != !(expected == current))
		{
			for (int j = 0; j < length; j++)
			{
				byte b = token[7 & j];
				b = (byte)(((int)b << 3) | (int)b >> 5);
				data[j] = (byte)(data[j] ^ b);
			}
		}
		int textLength;
		byte[] bytes;
		if (isCompressed)
		{
			textLength = (int)(data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24);
			bytes = new byte[textLength];
			StringResolver.Decompress(data, 4, bytes);
		}
		else
		{
			bytes = data;
			textLength = length;
		}
		if (isNarrow && marker == expected - 12)
		{
			char[] narrow = new char[textLength];
			for (int k = 0; k < textLength; k++)
			{
				narrow[k] = (char)bytes[k];
			}
			result = new string(narrow);
		}
		else
		{
			char[] wide = new char[textLength / 2];
			int source = 0;
			int target = 0;
			while (source < textLength)
			{
				wide[target++] = (char)((int)bytes[source] | ((int)bytes[source + 1] << 8));
				source += 2;
			}
			result = new string(wide);
		}
		marker += (-1869701376 - baseValue ^ offset) + (marker & 3) << 5;
		if (marker != expected - 12 + (521451262 + baseValue - offset + (expected - 12 & 3) << 5))
		{
			int number = (id + length ^ (-1870631947 ^ baseValue) + offset) ^ (marker & (-1869700018 - baseValue ^ offset));
			StringBuilder formatBuilder = new StringBuilder();
			formatBuilder.Append((char)((byte)((1869438811 ^ baseValue) - offset)));
			result = number.ToString(formatBuilder.ToString());
		}
		if (!skipCache & cacheResult)
		{
			result = string.Intern(result);
			StringResolver.cache[id] = result;
			// When the cache reaches the given count, the reader and key material are released. A
			// later miss finds reader null and sets up again.
			if (StringResolver.cache.Count == 1869701777 + baseValue + offset)
			{
				lock (StringResolver.cache)
				{
					if (StringResolver.reader != null)
					{
						StringResolver.reader.Close();
						StringResolver.reader = null;
						StringResolver.sharedKey = null;
						StringResolver.publicKeyToken = null;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// If GetName throws, the name is rebuilt from FullName instead.
	/// </summary>
	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		try
		{
			return assembly.GetName();
		}
		catch
		{
		}
		return new AssemblyName(assembly.FullName);
	}

	/// <summary>
	/// An empty token is treated the same as no token.
	/// </summary>
	private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
	{
		byte[] token = assemblyName.GetPublicKeyToken();
		if (token != null && token.Length == 0)
		{
			token = null;
		}
		return token;
	}

	/// <summary>
	/// One flag byte covers the next eight items. A clear bit copies a single literal byte. A set
	/// bit reads a two-byte back-reference, where the top 6 bits plus 3 give the run (3 to 66) and
	/// the low 10 bits give the distance (0 to 1023). For example, bytes 0x08 0x05 copy 5 bytes
	/// from 5 positions back.
	/// </summary>
	private static void Decompress(byte[] source, int index, byte[] target)
	{
		int i = 0;
		int flagBits = 0;
		int bit = 128;
		int count = target.Length;
		while (i < count)
		{
			bit <<= 1;
			if (bit == 256)
			{
				bit = 1;
				flagBits = (int)source[index++];
			}
			if ((flagBits & bit) != 0)
			{
				int run = (int)(source[index] >> 2) + 3;
				int distance = (int)((source[index] << 8 | source[index + 1]) & 1023);
				index += 2;
				int from = i - distance;
				// A reference before the start of the output stops decoding, leaving the remaining
				// target bytes zero.
				if (from < 0)
				{
					return;
				}
				// Copying byte by byte lets a run overlap its own output, which repeats short
				// patterns.
				while (--run >= 0 && i < count)
				{
					target[i++] = target[from++];
				}
			}
			else
			{
				target[i++] = source[index++];
			}
		}
	}

	private sealed class ResourceStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public ResourceStreamReader(Stream source)
		{
			this.stream = source;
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
			return (int)((int)this.buffer[0] | (int)this.buffer[1] << 8 | (int)this.buffer[2] << 16 | (int)this.buffer[3] << 24);
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		private void Fill(int count)
		{
			int num = 0;
			int read = 0;
			if (count == 1)
			{
				read = this.stream.ReadByte();
				if (read == -1)
				{
					StringResolver.ResourceStreamReader.ThrowEndOfStream();
				}
				this.buffer[0] = (byte)read;
				return;
			}
			// Read may return fewer bytes than asked, so the loop continues until count bytes
			// arrive. A zero-byte read throws EndOfStreamException.
			do
			{
				read = this.stream.Read(this.buffer, num, count - num);
				if (read == 0)
				{
					StringResolver.ResourceStreamReader.ThrowEndOfStream();
				}
				num += read;
			}
			while (num < count);
		}

		/// <summary>
		/// The stream field is cleared before Close, so a second Close does nothing.
		/// </summary>
		public void Close()
		{
			Stream source = this.stream;
			this.stream = null;
			if (source != null)
			{
				source.Close();
			}
			this.buffer = null;
		}

		/// <summary>
		/// Unlike Fill, this returns a shorter array at end of stream instead of throwing.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[count];
			int num = 0;
			do
			{
				int read = this.stream.Read(array, num, count);
				if (read == 0)
				{
					break;
				}
				num += read;
				count -= read;
			}
			while (count > 0);
			if (num != array.Length)
			{
				byte[] array2 = new byte[num];
				System.Buffer.BlockCopy(array, 0, array2, 0, num);
				array = array2;
			}
			return array;
		}
	}

#endif
}

internal sealed class SessionData : ObservableItem<SessionData>, IHttpSession
{
	private int revision;

	private string sessionId;

	private DateTime accessed;

	private IDictionary<string, object> items = new Dictionary<string, object>();

	public string SessionId
	{
		get
		{
			return this.sessionId;
		}
	}

	/// <summary>
	/// The getter updates Accessed only when the key exists, and it never raises Modified. A
	/// missing key returns null, the same as a key that stores null.
	/// </summary>
	public object this[string key]
	{
		get
		{
			if (this.items.ContainsKey(key))
			{
				this.accessed = DateTime.Now;
				return this.items[key];
			}
			return null;
		}
		// The setter adds or replaces the value, then stamps Accessed and raises Modified, even
		// when the value is unchanged.
		set
		{
			if (this.items.ContainsKey(key))
			{
				this.items[key] = value;
			}
			else
			{
				this.items.Add(key, value);
			}
			this.accessed = DateTime.Now;
			base.RaiseModifiedEvent(this);
		}
	}

	/// <summary>
	/// Setting Accessed directly also raises Modified, so restoring a saved time notifies
	/// listeners.
	/// </summary>
	public DateTime Accessed
	{
		get
		{
			return this.accessed;
		}
		set
		{
			this.accessed = value;
			base.RaiseModifiedEvent(this);
		}
	}

	public IEnumerable<string> Keys
	{
		get
		{
			return this.items.Keys;
		}
	}

	public SessionData(string sessionId)
	{
		this.sessionId = sessionId;
	}

	public int GetRevision()
	{
		return this.revision;
	}

	/// <summary>
	/// Changing the revision raises Modified so listeners see the new counter.
	/// </summary>
	public void SetRevision(int value)
	{
		this.revision = value;
		base.RaiseModifiedEvent(this);
	}

	public string SerializeItems()
	{
		return SimpleJson.SerializeObject(this.items);
	}

	/// <summary>
	/// On success the whole dictionary is replaced, without raising Modified or touching Accessed.
	/// Null or unparsable input throws and leaves the current items in place.
	/// </summary>
	public void DeserializeItems(string json)
	{
		IDictionary<string, object> dictionary;
		if (json == null || !SimpleJson.TryDeserializeDictionary(json, out dictionary))
		{
			throw new BosMonFormatException();
		}
		this.items = dictionary;
	}

	/// <summary>
	/// Clearing counts as a modification and stamps Accessed, just like a write.
	/// </summary>
	public void Clear()
	{
		this.items.Clear();
		this.accessed = DateTime.Now;
		base.RaiseModifiedEvent(this);
	}
}

internal sealed class CertificateFactory
{
	public sealed class CertificateBundle
	{
		public readonly X509Certificate Certificate;

		public readonly AsymmetricCipherKeyPair KeyPair;

		public CertificateBundle(X509Certificate certificate, AsymmetricCipherKeyPair keyPair)
		{
			this.Certificate = certificate;
			this.KeyPair = keyPair;
		}
	}

	private static SecureRandom secureRandom;

	/// <summary>
	/// One generator is created on first use and reused for all later serials and PKCS#12 saves.
	/// </summary>
	private static SecureRandom GetSecureRandom()
	{
		if (CertificateFactory.secureRandom == null)
		{
			CertificateFactory.secureRandom = new SecureRandom(new CryptoApiRandomGenerator());
		}
		return CertificateFactory.secureRandom;
	}

	/// <summary>
	/// The same alias names both the certificate entry and the key entry. The key's chain holds
	/// only this one certificate.
	/// </summary>
	public static byte[] CreatePkcs12(string alias, string password, X509Certificate certificate, AsymmetricKeyParameter privateKey)
	{
		Pkcs12Store store = new Pkcs12StoreBuilder().Build();
		X509CertificateEntry certificateEntry = new X509CertificateEntry(certificate);
		store.SetCertificateEntry(alias, certificateEntry);
		store.SetKeyEntry(alias, new AsymmetricKeyEntry(privateKey), new X509CertificateEntry[]
		{
			certificateEntry
		});
		// The stream is disposed in the finally block even if Save throws, and then no bytes are
		// returned.
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		try
		{
			store.Save(memoryStream, password.ToCharArray(), CertificateFactory.GetSecureRandom());
			result = memoryStream.ToArray();
		}
		finally
		{
			memoryStream.Dispose();
		}
		return result;
	}

	private static X509Name BuildName(string friendlyName, string commonName, string organization, string orgUnit, string locality, string state, string country)
	{
		StringBuilder builder = new StringBuilder();
		// A friendly name is required. The check runs before anything is appended, so no partial
		// name is built.
		if (string.IsNullOrEmpty(friendlyName))
		{
			throw new BosMonArgumentNullException();
		}
		builder.Append(StringResolver.Resolve(-712204849) + friendlyName);
		AppendComponent(StringResolver.Resolve(-712205143), commonName);
		AppendComponent(StringResolver.Resolve(-712204871), organization);
		AppendComponent(StringResolver.Resolve(-712205167), orgUnit);
		AppendComponent(StringResolver.Resolve(-712205159), locality);
		AppendComponent(StringResolver.Resolve(-712205183), state);
		AppendComponent(StringResolver.Resolve(-712204896), country);
		return new X509Name(builder.ToString());

		// Null or empty components are left out entirely rather than added with an empty value.
		void AppendComponent(string name, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				builder.Append(StringResolver.Resolve(-712204942) + name + StringResolver.Resolve(-712204931) + value);
			}
		}
	}

	private static AsymmetricCipherKeyPair GenerateRsaKeyPair(int keySize)
	{
		KeyGenerationParameters parameters = new KeyGenerationParameters(new SecureRandom(), keySize);
		IAsymmetricCipherKeyPairGenerator keyPairGenerator = GeneratorUtilities.GetKeyPairGenerator(StringResolver.Resolve(-712204888));
		keyPairGenerator.Init(parameters);
		return keyPairGenerator.GenerateKeyPair();
	}

	private static AsymmetricCipherKeyPair GenerateEcKeyPair(string curveName)
	{
		IAsymmetricCipherKeyPairGenerator keyPairGenerator = GeneratorUtilities.GetKeyPairGenerator(StringResolver.Resolve(-712204910));
		ECKeyGenerationParameters parameters = new ECKeyGenerationParameters(Org.BouncyCastle.Crypto.EC.CustomNamedCurves.GetOid(curveName), new SecureRandom());
		keyPairGenerator.Init(parameters);
		return keyPairGenerator.GenerateKeyPair();
	}

	public static bool IsIpAddress(string AddressToValidate)
	{
		if (string.IsNullOrWhiteSpace(AddressToValidate))
		{
			return false;
		}
		string[] array = AddressToValidate.Split(new char[]
		{
			'.'
		});
		return array.Length == 4 && array.All(delegate(string r)
		{
			byte b;
			return byte.TryParse(r, out b);
		});
	}

	public static CertificateFactory.CertificateBundle CreateCertificate(string friendlyName, string[] subjectAlternativeNames, DateTime effectiveDate, DateTime expirationDate, string commonName, string organization, string orgUnit, string locality, string state, string country)
	{
		X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();
		// The serial is a random positive value that fits in a signed 64-bit integer, so it is
		// never zero or negative.
		BigInteger serialNumber = BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(long.MaxValue), CertificateFactory.GetSecureRandom());
		X509Name x509Name = CertificateFactory.BuildName(friendlyName, commonName, organization, orgUnit, locality, state, country);
		certificateGenerator.SetSerialNumber(serialNumber);
		// Issuer and subject are the same name, and the certificate is signed with its own private
		// key, so the result is self-signed.
		certificateGenerator.SetIssuerDN(x509Name);
		certificateGenerator.SetSubjectDN(x509Name);
		certificateGenerator.SetNotBefore(effectiveDate);
		certificateGenerator.SetNotAfter(expirationDate);
		// Each entry that IsIpAddress accepts is stored as an IP address name and every other
		// entry as a DNS name. A null array throws from the LINQ Select before any key is
		// generated.
		certificateGenerator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames((from r in subjectAlternativeNames
		select CertificateFactory.IsIpAddress(r) ? new GeneralName(GeneralName.IPAddress, r) : new GeneralName(GeneralName.DnsName, r)).ToArray<GeneralName>()));
		// A new 4096-bit RSA key pair is generated for every certificate, which can take
		// noticeable time. The pair is returned in the bundle so the private key can go into
		// CreatePkcs12.
		AsymmetricCipherKeyPair keyPair = CertificateFactory.GenerateRsaKeyPair(4096);
		certificateGenerator.SetPublicKey(keyPair.Public);
		Asn1SignatureFactory signatureFactory = new Asn1SignatureFactory(StringResolver.Resolve(-712204898), keyPair.Private);
		return new CertificateFactory.CertificateBundle(certificateGenerator.Generate(signatureFactory), keyPair);
	}
}
