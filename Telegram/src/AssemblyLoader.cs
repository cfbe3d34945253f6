/*
 * Resolves assemblies the runtime cannot find by matching them to records listed in this
 * assembly's manifest resources and loading the matching resource. After RegisterResolver hooks
 * AppDomain.AssemblyResolve, every request goes through LoadEmbeddedAssembly. It parses and
 * re-formats the requested name, encodes it to find a record, and reads the resource bytes,
 * decrypting them when the record says so. It loads the bytes from memory, or from a file
 * extracted to a temporary folder when that fails or the record requires it. Results are cached
 * per resource name in a shared dictionary under a lock, and extraction is serialised across
 * processes by a lock file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

internal static class AssemblyLoader
{
	/// <summary>
	/// Win32 MoveFileEx; ExtractToTemp calls it with no new name and flag 4 to ask Windows to
	/// delete a path at the next restart.
	/// </summary>
	[DllImport("kernel32.dll", EntryPoint = "MoveFileEx")]
	private static extern bool MoveFileEx(string existingFileName, string newFileName, int flags);

	/// <summary>
	/// Returns only what IsCalledFromOwnAssembly decides; NoInlining keeps this method as its own
	/// stack frame, which the frame index used there counts on.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsCallerTrusted()
	{
		bool result;
		if (!AssemblyLoader.IsCalledFromOwnAssembly())
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsCalledFromOwnAssembly()
	{
		// Frame 3 skips this method, IsCallerTrusted and the frame that called IsCallerTrusted, so
		// it inspects the code further up the stack.
		StackTrace stackTrace = new StackTrace();
		StackFrame frame = stackTrace.GetFrame(3);
		MethodBase methodBase = (frame == null) ? null : frame.GetMethod();
		Type type = (methodBase != null) ? methodBase.DeclaringType : null;
		bool result;
		// A frame declared on RuntimeMethodHandle means the call came through reflection, so it is
		// refused like a caller from another assembly.
		if (type == typeof(RuntimeMethodHandle))
		{
			result = false;
		}
		else if (type == null)
		{
			result = false;
		}
		else if (type.Assembly != typeof(AssemblyLoader).Assembly)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Loads by full assembly name without going through the resolve event; returns null when no
	/// record matches.
	/// </summary>
	internal static Assembly ResolveAssembly(string name)
	{
		Assembly result = AssemblyLoader.LoadEmbeddedAssembly(name);
		return result;
	}

	private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
	{
		Assembly result = AssemblyLoader.LoadEmbeddedAssembly(args.Name);
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly LoadEmbeddedAssembly(string name)
	{
		// The name is upper-cased before parsing, so the encoded name in each record has to have
		// been built from the upper-cased form as well.
		AssemblyLoader.AssemblyIdentity identity = new AssemblyLoader.AssemblyIdentity(name.ToUpperInvariant());
		AssemblyLoader.EmbeddedResources.ResourceEntry entry = null;
		bool flag = false;
		if (entry == null && !flag)
		{
			// Formatting without the version lets one record match any requested version of the
			// same name, culture and token.
			string value = identity.FormatName(false);
			string expectedFileListPreamble = Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
			// Only the first matching record is used; later records with the same encoded name are
			// ignored.
			IEnumerator<AssemblyLoader.EmbeddedResources.ResourceEntry> enumerator = AssemblyLoader.EmbeddedResources.EnumerateResources(expectedFileListPreamble).GetEnumerator();
			if (enumerator.MoveNext())
			{
				entry = enumerator.Current;
			}
		}
		Assembly result;

		if (entry == null)
		{
			result = null;
		}
		else
		{
			Dictionary<string, Assembly> loadedAssemblies = AssemblyLoader.AssemblyCache.LoadedAssemblies;
			// Locking the shared dictionary serialises loads, so two threads asking for the same
			// name read and load its resource once.
			lock (loadedAssemblies)
			{
				Assembly assembly;
				if (!AssemblyLoader.AssemblyCache.LoadedAssemblies.TryGetValue(entry.ResourceName, out assembly))
				{
					byte[] rawBytes = AssemblyLoader.EmbeddedResources.ReadResourceBytes(entry);
					if (rawBytes == null)
					{
						// A missing resource returns null without caching, so a later request
						// tries again.
						return null;
					}
					bool flag2 = entry.RequiresFileLoad;
					if (!flag2)
					{
						try
						{
							// Loading from bytes avoids writing to disk; when the runtime rejects
							// the image this way, the file path below is tried.
							assembly = Assembly.Load(rawBytes);
						}
						catch (FileLoadException)
						{
							flag2 = true;
						}
						catch (BadImageFormatException)
						{
							flag2 = true;
						}
					}
					if (flag2)
					{
						try
						{
							string assemblyPath = AssemblyLoader.EmbeddedResources.ExtractToTemp(entry, true, rawBytes);
							// Any failure here leaves assembly null, and that null is still
							// cached, so later requests for the same resource return null at once.
							assembly = Assembly.LoadFrom(assemblyPath);
						}
						catch
						{
						}
					}
					AssemblyLoader.AssemblyCache.LoadedAssemblies.Add(entry.ResourceName, assembly);
				}
				result = assembly;
			}
		}
		return result;
	}

	/// <summary>
	/// Must run before the first reference that the runtime cannot resolve on its own, or that load
	/// fails without consulting the embedded resources.
	/// </summary>
	internal static void RegisterResolver()
	{
		AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.OnAssemblyResolve;
	}

	/// <summary>
	/// Decrypts in place and returns the same array. The key comes from a resource string, is
	/// Base64-decoded and passed through TimeSource.Transform, then seeds an RC4 keystream. A new
	/// keystream byte is drawn only when the counter is 0, and the counter wraps at 32, so each
	/// keystream byte covers 32 data bytes: bytes 0–31 use the first, and bytes 32–63 use the
	/// second. An empty array is returned unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static byte[] Decrypt(byte[] dta)
	{
		string s = ResourceStrings2.GetString(694530755);
		byte[] array = Convert.FromBase64String(s);
		TimeSource.Transform(array);
		AssemblyLoader.Rc4Cipher cipher = new AssemblyLoader.Rc4Cipher(array);
		int num = dta.Length;
		int num2 = 0;
		byte b = 121;
		byte[] array2 = new byte[]
		{
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			0
		};
		for (int i = 0; i != num; i++)
		{
			if (num2 == 0)
			{
				b = cipher.NextByte();
			}
			num2++;
			num2 %= 32;
			dta[i] ^= (byte)((int)b ^ (int)array2[i >> 2 & 3] ^ (int)array2[num2 & 3]);
		}
		return dta;
	}

	/// <summary>
	/// Keyed by resource name with ordinal comparison; a value may be null when loading failed.
	/// </summary>
	private static class AssemblyCache
	{
		internal static readonly Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>(StringComparer.Ordinal);
	}

	/// <summary>
	/// Splits a full assembly name on commas and sorts each trimmed part by its prefix into
	/// version, culture, token or name. A part that matches no prefix becomes Name, so the last
	/// such part wins. Absent parts keep their defaults: version 0.0, a null culture and a null
	/// token. A culture or token equal to its marker value is stored as null. A malformed version
	/// string makes the Version constructor throw.
	/// </summary>
	private struct AssemblyIdentity
	{
		public AssemblyIdentity(string fullName)
		{
			this = default(AssemblyLoader.AssemblyIdentity);
			this.Version = new Version();
			this.Name = string.Empty;
			foreach (string text in fullName.Split(new char[]
			{
				','
			}))
			{
				string text2 = text.Trim();
				if (text2.StartsWith(ResourceStrings2.GetString(694530239), StringComparison.OrdinalIgnoreCase))
				{
					this.Version = new Version(text2.Substring(ResourceStrings2.GetString(694530239).Length));
					this.HasVersion = true;
				}
				else if (text2.StartsWith(ResourceStrings2.GetString(694530248), StringComparison.OrdinalIgnoreCase))
				{
					this.Culture = text2.Substring(ResourceStrings2.GetString(694530248).Length);
					if (this.Culture.Equals(ResourceStrings2.GetString(694530265), StringComparison.OrdinalIgnoreCase))
					{
						this.Culture = null;
					}
					this.HasCulture = true;
				}
				else if (text2.StartsWith(ResourceStrings2.GetString(694530283), StringComparison.OrdinalIgnoreCase))
				{
					this.PublicKeyToken = text2.Substring(ResourceStrings2.GetString(694530283).Length);
					if (this.PublicKeyToken.Equals(ResourceStrings2.GetString(694530301), StringComparison.OrdinalIgnoreCase))
					{
						this.PublicKeyToken = null;
					}
					this.HasPublicKeyToken = true;
				}
				else
				{
					this.Name = text2;
				}
			}
		}

		/// <summary>
		/// Builds the lookup string from the name, an optional version and the culture and token,
		/// with a fixed placeholder when either is null. The exact output must match what the
		/// resource records were built from, or no record is found.
		/// </summary>
		public string FormatName(bool includeVersion)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(this.Name);
			if (includeVersion)
			{
				stringBuilder.Append(ResourceStrings2.GetString(694530058)).Append(this.Version);
			}
			stringBuilder.Append(ResourceStrings2.GetString(694530073)).Append(this.Culture ?? ResourceStrings2.GetString(694530088)).Append(ResourceStrings2.GetString(694530106)).Append(this.PublicKeyToken ?? ResourceStrings2.GetString(694530114));
			return stringBuilder.ToString();
		}

		public Version Version;

		public bool HasVersion;

		public string Name;

		public string Culture;

		public bool HasCulture;

		public string PublicKeyToken;

		public bool HasPublicKeyToken;
	}

	private static class EmbeddedResources
	{
		/// <summary>
		/// Reads a comma-separated list in which part 0 is the base directory name and records of
		/// four fields follow from index 1. Each record holds an encoded name, an optional flag
		/// prefix before '|' plus the resource name, an encoded file name and a fourth field not
		/// read here. It yields matching records lazily, so this code runs on the first MoveNext.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IEnumerable<ResourceEntry> EnumerateResources(string expectedFileListPreamble)
		{
			string text = ResourceStrings2.GetString(694530440);
			string[] parts = text.Split(new char[]
			{
				','
			});
			// With a null filter every record would be returned, so that case is limited to
			// callers from this assembly.
			if (expectedFileListPreamble == null)
			{
				if (!AssemblyLoader.IsCallerTrusted())
				{
					yield break;
				}
			}
			string baseName = parts[0];
			for (int index = 1; index < parts.Length; index += 4)
			{
				string text2 = parts[index];
				if (expectedFileListPreamble != null && !text2.Equals(expectedFileListPreamble, StringComparison.Ordinal))
				{
					continue;
				}
				ResourceEntry entry = new ResourceEntry();
				entry.BaseName = baseName;
				entry.EncodedName = text2;
				string text3 = parts[index + 1];
				int num2 = text3.IndexOf('|');
				if (num2 >= 0)
				{
					string text4 = text3.Substring(0, num2);
					text3 = text3.Substring(num2 + 1);
					// Flag letters: 'a' marks encrypted bytes, 'c' forces loading from an
					// extracted file, and 'f' names the extraction folder after the resource
					// instead of the base name. Without '|', all flags stay false.
					entry.IsEncrypted = (text4.IndexOf('a') != -1);
					entry.RequiresFileLoad = (text4.IndexOf('c') != -1);
					entry.UseResourceNameForDir = (text4.IndexOf('f') != -1);
				}
				entry.ResourceName = text3;
				entry.EncodedFileName = parts[index + 2];
				yield return entry;
			}
		}

		internal static byte[] ReadResourceBytes(ResourceEntry embeddedFile)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(embeddedFile.ResourceName);
			bool flag = manifestResourceStream == null;
			byte[] result;
			if (flag)
			{
				result = null;
			}
			else
			{
				// The whole resource is read into one array sized from the stream length, which is
				// cast to int.
				int num = (int)manifestResourceStream.Length;
				byte[] array = new byte[num];
				manifestResourceStream.Read(array, 0, num);
				manifestResourceStream.Dispose();
				if (embeddedFile.IsEncrypted)
				{
					array = AssemblyLoader.Decrypt(array);
				}
				result = array;
			}
			return result;
		}

		/// <summary>
		/// Writes the resource to a per-resource or per-base folder under the temp path. If
		/// creating that folder fails, it uses a subfolder of local application data. An existing
		/// file is reused as is. The lock file beside the target makes concurrent processes wait
		/// instead of writing the same file at once. rawData may be null, and the bytes are then
		/// re-read from the resource.
		/// </summary>
		internal static string ExtractToTemp(ResourceEntry embeddedFile, bool attemptDeleteOnExit, byte[] rawData)
		{
			string arg = embeddedFile.UseResourceNameForDir ? embeddedFile.ResourceName : embeddedFile.BaseName;
			string text = Path.Combine(Path.GetTempPath(), arg);
			try
			{
				Directory.CreateDirectory(text);
			}
			catch
			{
				text = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				text = Path.Combine(text, ResourceStrings2.GetString(694530403));
				text = Path.Combine(text, arg);
				Directory.CreateDirectory(text);
			}
			string text2 = Path.Combine(text, embeddedFile.GetFileName());
			FileLock fileLock = new FileLock(text2 + ResourceStrings2.GetString(694530430));
			fileLock.Acquire();
			try
			{
				if (!File.Exists(text2))
				{
					if (rawData == null)
					{
						rawData = AssemblyLoader.EmbeddedResources.ReadResourceBytes(embeddedFile);
					}
					File.WriteAllBytes(text2, rawData);
					if (attemptDeleteOnExit)
					{
						try
						{
							AssemblyLoader.MoveFileEx(text2, null, 4);
							AssemblyLoader.MoveFileEx(text, null, 4);
						}
						catch
						{
						}
					}
				}
			}
			finally
			{
				fileLock.Release();
			}
			return text2;
		}

		/// <summary>
		/// Cross-process lock held by keeping an exclusive handle on a file that is deleted when
		/// the handle closes; it must be released in the same instance that acquired it.
		/// </summary>
		internal struct FileLock
		{
			public FileLock(string fShareMutexPath)
			{
				this = default(FileLock);
				this.path = fShareMutexPath;
			}

			/// <summary>
			/// Fails when another handle holds the file, and also when this instance already holds
			/// it, so it cannot be entered twice.
			/// </summary>
			public bool TryOpen()
			{
				try
				{
					if (this.stream != null)
					{
						return false;
					}
					this.stream = new FileStream(this.path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 128, FileOptions.DeleteOnClose);
				}
				catch
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Retries with growing pauses: 25 ms, then 50, 100, 200 and 250 ms after that. It
			/// throws TimeoutException once 300 seconds have passed since the second failed
			/// attempt.
			/// </summary>
			public void Acquire()
			{
				Stopwatch stopwatch = null;
				int num = 25;
				int num2 = 250;
				while (!this.TryOpen())
				{
					if (stopwatch == null)
					{
						stopwatch = Stopwatch.StartNew();
					}
					else
					{
						if (stopwatch.Elapsed.TotalSeconds > 300.0)
						{
							throw new TimeoutException(string.Format(ResourceStrings2.GetString(694530143), this.path));
						}
						if (num < num2)
						{
							num = Math.Min(num * 2, num2);
						}
					}
					Thread.Sleep(num);
				}
			}

			public void Release()
			{
				bool flag = this.stream != null;
				if (flag)
				{
					this.stream.Dispose();
					this.stream = null;
				}
			}

			private readonly string path;

			private FileStream stream;
		}

		internal sealed class ResourceEntry
		{
			/// <summary>
			/// Decodes EncodedFileName from Base64 as UTF-8 on first use and caches the result.
			/// </summary>
			public string GetFileName()
			{
				bool flag = this.decodedFileName == null;
				if (flag)
				{
					byte[] bytes = Convert.FromBase64String(this.EncodedFileName);
					this.decodedFileName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				}
				return this.decodedFileName;
			}

			public string EncodedName;

			public string BaseName;

			public string ResourceName;

			public bool IsEncrypted;

			public bool IsDeferred;

			public bool RequiresFileLoad;

			public bool IsOptional;

			public bool IsHidden;

			public bool UseResourceNameForDir;

			public string EncodedFileName;

			private string decodedFileName;
		}
	}

	private sealed class Rc4Cipher
	{
		/// <summary>
		/// RC4 key schedule: the key bytes repeat cyclically over 256 swaps of an identity
		/// permutation, and i and j start at 0 for the keystream.
		/// </summary>
		public Rc4Cipher(byte[] key)
		{
			int num = key.Length;
			for (this.i = 0; this.i < 256; this.i++)
			{
				this.state[this.i] = (byte)this.i;
			}
			this.i = (this.j = 0);
			while (this.i < 256)
			{
				this.j = (this.j + (int)key[this.i % num] + (int)this.state[this.i] & 255);
				this.Swap(this.i, this.j);
				this.i++;
			}
		}

		private void Swap(int a, int s)
		{
			byte b = this.state[a];
			this.state[a] = this.state[s];
			this.state[s] = b;
		}

		/// <summary>
		/// RC4 output step: advances i, mixes state[i] into j, swaps, and returns the state byte at
		/// the sum of the two swapped values modulo 256.
		/// </summary>
		public byte NextByte()
		{
			this.i = (this.i + 1 & 255);
			this.j = (this.j + (int)this.state[this.i] & 255);
			this.Swap(this.i, this.j);
			return this.state[(int)(byte)(this.state[this.i] + this.state[this.j])];
		}

		private int i;

		private int j;

		private byte[] state = new byte[256];
	}
}
