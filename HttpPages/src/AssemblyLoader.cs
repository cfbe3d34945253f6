using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Collections.Specialized;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.Win32;

internal static class AssemblyLoader
{
	private const int MoveFileDelayUntilReboot = 4;

	private static int runtimeMode;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsCalledFromOwnAssembly()
	{
		if (!CheckCallerAssembly())
			return false;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool CheckCallerAssembly()
	{
		var stackTrace = new StackTrace();
		var stackFrame = stackTrace.GetFrame(3);
		var method = stackFrame == null ? null : stackFrame.GetMethod();
		var type = method == null ? null : method.DeclaringType;
		if (type == typeof(RuntimeMethodHandle))
			return false;
		if (type == null)
			return false;
		var assembly = type.Assembly;
		if (assembly != typeof(AssemblyLoader).Assembly)
			return false;
		return true;
	}

	[DllImport("kernel32.dll", EntryPoint = "MoveFileEx")]
	private static extern bool MoveFileEx(string existingFileName, string newFileName, int flags);

	internal static Assembly LoadAssembly(string name)
	{
		return ResolveAssembly(name);
	}

	private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
	{
		return ResolveAssembly(args.Name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly ResolveAssembly(string name)
	{
		EmbeddedAssemblies.ManifestEntry entry = null;
		// The name is upper-cased before parsing, so lookups ignore the case of the requested name
		// and the manifest names must be stored upper-case to match.
		var assemblyName = new AssemblyNameParts(name.ToUpperInvariant());
		// The version is left out, so any requested version resolves to the same embedded entry.
		var displayName = assemblyName.ToDisplayName(false);
		// Manifest names are stored Base64-encoded, so the filter must be encoded the same way to
		// compare ordinally.
		var encodedName = Convert.ToBase64String(Encoding.UTF8.GetBytes(displayName));
		// Only the first matching entry is used; later duplicates with the same encoded name are
		// ignored.
		foreach (EmbeddedAssemblies.ManifestEntry candidate in EmbeddedAssemblies.ReadManifestEntries(encodedName))
		{
			entry = candidate;
			break;
		}
		if (entry == null)
			return null;
		Dictionary<string, Assembly> dictionary = ResolverCache.AssemblyCache;
		// The lock makes concurrent resolves of one resource load it once and keeps the shared
		// dictionary consistent.
		lock (dictionary)
		{
			Assembly assembly;
			if (!dictionary.TryGetValue(entry.resourceName, out assembly))
			{
				byte[] buffer = EmbeddedAssemblies.ReadResourceBytes(entry);
				if (buffer == null)
					return null;
				// Entries flagged for file loading skip the in-memory load and go straight to a
				// temporary file.
				var flag = entry.PreferFileLoad;
				if (!flag)
				{
					try
					{
						assembly = Assembly.Load(buffer);
					}
					catch (FileLoadException)
					{
						// A byte-array load can fail for images that must come from disk, so these
						// failures fall back to loading from a file.
						flag = true;
					}
					catch (BadImageFormatException)
					{
						flag = true;
					}
				}
				if (flag)
				{
					try
					{
						string fileName = EmbeddedAssemblies.ExtractToTempFile(entry, true, buffer);
						assembly = Assembly.LoadFrom(fileName);
					}
					catch
					{
					}
				}
				// The result is cached even when null, so a resource that failed to load is not
				// retried on later resolves.
				dictionary.Add(entry.resourceName, assembly);
			}
			return assembly;
		}
	}

	private static int DetectRuntime()
	{
		// Zero means not yet detected; the probe runs once and its result, 1 or 2, is kept for
		// later calls.
		int num = runtimeMode;
		if (num == 0)
		{
			if (Type.GetType(EmbeddedStringTable.GetString(303067510)) != null)
				num = 2;
			else
				num = 1;
			runtimeMode = num;
		}
		return num;
	}

	internal static void RegisterAssemblyResolver()
	{
		AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static byte[] DecryptResource(byte[] data)
	{
		var str1 = EmbeddedStringTable.GetString(303067273);
		var buffer = Convert.FromBase64String(str1);
		// The stored key bytes are combined with a token before use, so the Base64 text alone is
		// not the cipher key.
#if HIDDEN_STRING_RESOURCE // the key part (AssemblyTokenProvider) is not in the source; there are no packed assemblies to decrypt
		AssemblyTokenProvider.XorWithToken(buffer);
#endif
		var cipher = new RC4Cipher(buffer);
		var length = data.Length;
		byte counter = 0;
		byte keyByte = 121;
		byte[] mixKey = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		// One keystream byte is drawn every 32 data bytes; with the all-zero mix table every byte
		// is XORed with that keystream byte alone.
		for (int index = 0; index != length; index++)
		{
			if (counter == 0)
				keyByte = cipher.NextByte();
			++counter;
			if (counter == 32)
				counter = 0;
			// The shift and mask pick mix-table slot 0 to 3 from bits 2 and 3 of the index, e.g.
			// index 13 gives slot 3.
			data[index] ^= (byte)(keyByte ^ mixKey[index >> 2 & 3] ^ mixKey[counter & 3]);
		}
		return data;
	}

	private static class EmbeddedAssemblies
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IEnumerable<ManifestEntry> ReadManifestEntries(string nameFilter)
		{
			// The manifest string starts with a directory name, followed by groups of fields per
			// entry; the loop advances by four while reading three of them.
			string[] parts = EmbeddedStringTable.GetString(303067786).Split(new char[1] {','});
			// Listing every entry, without a name filter, is refused unless the call comes from
			// code in this assembly.
			if (nameFilter == null)
			{
				if (!AssemblyLoader.IsCalledFromOwnAssembly())
					yield break;
			}
			string directory = parts[0];
			for (int index = 1; index < parts.Length; index += 4)
			{
				var encodedName = parts[index];
				if (nameFilter != null && !encodedName.Equals(nameFilter, StringComparison.Ordinal))
					continue;
				var entry = new ManifestEntry();
				entry.directoryName = directory;
				entry.encodedName = encodedName;
				var resourceName = parts[index + 1];
				// An optional flag prefix ends at the first '|'; 'a' marks encrypted content, 'c'
				// file loading and 'f' a resource-named folder.
				var length = resourceName.IndexOf('|');
				if (length >= 0)
				{
					var flags = resourceName.Substring(0, length);
					resourceName = resourceName.Substring(length + 1);
					entry.IsCompressed = !(flags.IndexOf('a') == -1);
					entry.PreferFileLoad = !(flags.IndexOf('c') == -1);
					entry.UsesResourceNameForFile = !(flags.IndexOf('f') == -1);
				}
				entry.resourceName = resourceName;
				entry.encodedFileName = parts[index + 2];
				yield return entry;
			}
		}

		internal static byte[] ReadResourceBytes(ManifestEntry entry)
		{
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(entry.resourceName);
			if (manifestResourceStream == null)
				return null;
			// The whole stream is read in one call, which assumes the resource fits in an int and
			// is returned in a single read.
			var length = (int)manifestResourceStream.Length;
			var numArray = new byte[length];
			manifestResourceStream.Read(numArray, 0, length);
			manifestResourceStream.Dispose();
			if (entry.IsCompressed)
				numArray = AssemblyLoader.DecryptResource(numArray);
			return numArray;
		}

		internal static string ExtractToTempFile(ManifestEntry entry, bool deleteOnReboot, byte[] data)
		{
			// Entries flagged 'f' get their own folder named after the resource; others share the
			// manifest directory.
			var str1 = entry.UsesResourceNameForFile ? entry.resourceName : entry.directoryName;
			var str2 = Path.Combine(Path.GetTempPath(), str1);
			try
			{
				Directory.CreateDirectory(str2);
			}
			catch
			{
				// If the temp folder cannot be created, a folder under local application data is
				// used instead; a failure there propagates.
				var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				str2 = Path.Combine(folderPath, EmbeddedStringTable.GetString(303067497));
				str2 = Path.Combine(str2, str1);
				Directory.CreateDirectory(str2);
			}
			var path2 = entry.GetFileName();
			var str3 = Path.Combine(str2, path2);
			// A lock file beside the target serialises extraction across threads and processes, so
			// only one writer creates the file.
			var fileLock = new FileLock(str3 + EmbeddedStringTable.GetString(303067514));
			fileLock.Acquire();
			try
			{
				// An existing file is reused as is and not rewritten, even if its contents differ.
				if (!File.Exists(str3))
				{
					if (data == null)
						data = ReadResourceBytes(entry);
					File.WriteAllBytes(str3, data);
					if (deleteOnReboot)
					{
						try
						{
							// Flag 4 schedules deletion at the next reboot; the file is scheduled
							// before its folder because a folder is only removed when empty.
							AssemblyLoader.MoveFileEx(str3, null, MoveFileDelayUntilReboot);
							AssemblyLoader.MoveFileEx(str2, null, MoveFileDelayUntilReboot);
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
			return str3;
		}

		internal static void DeleteExtractedFiles(string path, bool deleteOnReboot)
		{
			// Deletion is attempted right away; the reboot fallback below only covers whichever of
			// the file or folder could not be removed.
			bool fileDeleted = false;
			try
			{
				File.Delete(path);
				fileDeleted = true;
			}
			catch
			{
			}
			var directoryName = Path.GetDirectoryName(path);
			var directoryDeleted = false;
			try
			{
				Directory.Delete(directoryName);
				directoryDeleted = true;
			}
			catch
			{
			}
			if (!deleteOnReboot)
				return;
			if (!fileDeleted)
			{
				try
				{
					AssemblyLoader.MoveFileEx(path, null, MoveFileDelayUntilReboot);
				}
				catch
				{
				}
			}
			if (directoryDeleted)
				return;
			try
			{
				AssemblyLoader.MoveFileEx(directoryName, null, MoveFileDelayUntilReboot);
			}
			catch
			{
			}
		}

		/// <summary>
		/// A cross-process lock held by an open file created with FileShare.None; DeleteOnClose
		/// removes the file on release.
		/// </summary>
		internal struct FileLock
		{
			private readonly string path;
			private FileStream stream;

			public FileLock(string path)
			{
				this = new FileLock();
				this.path = path;
			}

			public bool TryAcquire()
			{
				try
				{
					if (this.stream != null)
						return false;
					// A second acquire on a lock already held returns false rather than reopening
					// the file.
					this.stream = new FileStream(this.path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 128, FileOptions.DeleteOnClose);
				}
				catch
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// The wait starts at 25 ms and doubles up to 250 ms; after 300 seconds of failed tries
			/// a TimeoutException is thrown.
			/// </summary>
			public void Acquire()
			{
				Stopwatch stopwatch = null;
				int num1 = 25;
				var num2 = 250;
				while (!this.TryAcquire())
				{
					// The first failure only starts the stopwatch, so the timeout is measured from
					// the first retry.
					if (stopwatch == null)
					{
						stopwatch = Stopwatch.StartNew();
					}
					else
					{
						if (stopwatch.Elapsed.TotalSeconds > 300.0)
							throw new TimeoutException(string.Format(EmbeddedStringTable.GetString(303067995), (object)this.path));
						if (num1 < num2)
							num1 = Math.Min(num1 * 2, num2);
					}
					Thread.Sleep(num1);
				}
			}

			public void Release()
			{
				if (this.stream == null)
					return;
				this.stream.Dispose();
				this.stream = null;
			}
		}

		internal sealed class ManifestEntry
		{
			public string encodedName;
			public string directoryName;
			public string resourceName;
			public bool IsCompressed;
			public bool IsOptional;
			public bool PreferFileLoad;
			public bool IsPlatformSpecific;
			public bool IsDebugOnly;
			public bool UsesResourceNameForFile;
			public string encodedFileName;

			public string GetName()
			{
				// Decoded names are cached on first use; the encoded fields must not change
				// afterwards.
				if (this.cachedName == null)
				{
					var bytes = Convert.FromBase64String(this.encodedName);
					this.cachedName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				}
				return this.cachedName;
			}

			public string GetFileName()
			{
				if (this.cachedFileName == null)
				{
					var bytes = Convert.FromBase64String(this.encodedFileName);
					this.cachedFileName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				}
				return this.cachedFileName;
			}

			private string cachedName;
			private string cachedFileName;
		}
	}

	private static class ResolverCache
	{
		/// <summary>
		/// Ordinal keys match resource names exactly, including case.
		/// </summary>
		internal static readonly Dictionary<string, Assembly> AssemblyCache = new Dictionary<string, Assembly>((IEqualityComparer<string>)StringComparer.Ordinal);
	}

	internal static class CompilerHelper
	{
		internal static CompilerResults CompileAssembly(CodeDomProvider provider, CompilerParameters parameters, string[] sources)
		{
			// Disposing the resolver restores the caller's parameters and deletes references
			// extracted for this compile.
			using (var resolver = new ReferenceResolver(parameters))
			{
				return provider.CompileAssemblyFromSource(resolver.GetParameters(), sources);
			}
		}

		internal sealed class ReferenceResolver : IDisposable
		{
			private CompilerParameters originalParameters;
			private CompilerParameters workingParameters;
			private List<string> extractedFiles;
			private string baseDirectory;
			private string[] originalReferences;
			private bool referencesChanged;

			internal ReferenceResolver(CompilerParameters parameters)
			{
				this.originalParameters = parameters;
			}

			/// <summary>
			/// The working parameters are prepared once; repeated calls return the same object.
			/// </summary>
			internal CompilerParameters GetParameters()
			{
				this.PrepareParameters();
				return this.workingParameters;
			}

			private string ExtractReference(EmbeddedAssemblies.ManifestEntry entry)
			{
				// Reference files are not scheduled for deletion on reboot here; their removal is
				// left to disposal.
				var str = EmbeddedAssemblies.ExtractToTempFile(entry, false, null);
				if (this.extractedFiles == null)
					this.extractedFiles = new List<string>();
				this.extractedFiles.Add(str);
				return str;
			}

			private void DeleteExtractedReferences()
			{
				if (extractedFiles == null)
					return;
				foreach (string file in extractedFiles)
					EmbeddedAssemblies.DeleteExtractedFiles(file, true);
				extractedFiles = null;
			}

			private string ResolveReference(string reference)
			{
				try
				{
					var lowerInvariant = reference.ToLowerInvariant();
					// These names are passed through unchanged without a disk or manifest lookup.
					if (lowerInvariant == EmbeddedStringTable.GetString(303067934)
						|| lowerInvariant == EmbeddedStringTable.GetString(303068013)
						|| lowerInvariant == EmbeddedStringTable.GetString(303067978))
						return reference;
					if (this.baseDirectory == null)
						this.baseDirectory = Path.GetDirectoryName(new Uri(typeof(ReferenceResolver).Assembly.EscapedCodeBase).LocalPath);
					var fullPath = Path.GetFullPath(reference);
					// A reference that exists on disk is kept as given.
					if (File.Exists(fullPath))
						return reference;
					// Only missing references under this assembly's own folder are looked up among
					// the embedded entries, matched by file name ignoring case.
					if (fullPath.StartsWith(this.baseDirectory, StringComparison.OrdinalIgnoreCase))
					{
						var fileName = Path.GetFileName(fullPath);
						foreach (EmbeddedAssemblies.ManifestEntry entry in EmbeddedAssemblies.ReadManifestEntries(null))
						{
							if (entry.GetFileName().Equals(fileName, StringComparison.OrdinalIgnoreCase))
							{
								reference = this.ExtractReference(entry);
								break;
							}
						}
					}
					return reference;
				}
				catch (ThreadInterruptedException)
				{
					// Thread interruption is rethrown; any other failure leaves the reference
					// unchanged.
					throw;
				}
				catch
				{
					return reference;
				}
			}

			private void PrepareParameters()
			{
				if (workingParameters != null)
					return;
				if (originalParameters == null)
					return;
				// A clone keeps the caller's object untouched; if cloning fails, the original is
				// edited and its reference list is saved first so it can be put back.
				workingParameters = CloneParameters(originalParameters);
				if (workingParameters == null)
				{
					workingParameters = originalParameters;
					StringCollection stringCollection = originalParameters.ReferencedAssemblies;
					if (stringCollection != null)
					{
						var count = stringCollection.Count;
						originalReferences = new string[count];
						for (int index1 = 0; index1 < count; ++index1)
							originalReferences[index1] = stringCollection[index1];
					}
				}
				StringCollection stringCollection1 = workingParameters.ReferencedAssemblies;
				if (stringCollection1 == null)
					return;
				int count2 = stringCollection1.Count;
				for (int index2 = 0; index2 < count2; ++index2)
				{
					var path = stringCollection1[index2];
					if (!string.IsNullOrEmpty(path))
					{
						var resolvedPath = this.ResolveReference(path);
						// Only references that actually changed set the flag that triggers
						// restoring the original list.
						if (!path.Equals(resolvedPath, StringComparison.Ordinal))
						{
							stringCollection1[index2] = resolvedPath;
							referencesChanged = true;
						}
					}
				}
			}

			private static CompilerParameters CloneParameters(CompilerParameters parameters)
			{
				// Types that are not marked serializable are not cloned, which sends the caller
				// down the edit-in-place path.
				if (!parameters.GetType().IsSerializable)
					return null;
				try
				{
					var clone = new CompilerParameters();
					foreach (string reference in parameters.ReferencedAssemblies)
						clone.ReferencedAssemblies.Add(reference);
					foreach (string resource in parameters.EmbeddedResources)
						clone.EmbeddedResources.Add(resource);
					foreach (string resource in parameters.LinkedResources)
						clone.LinkedResources.Add(resource);
					clone.OutputAssembly = parameters.OutputAssembly;
					clone.GenerateExecutable = parameters.GenerateExecutable;
					clone.GenerateInMemory = parameters.GenerateInMemory;
					clone.IncludeDebugInformation = parameters.IncludeDebugInformation;
					clone.WarningLevel = parameters.WarningLevel;
					clone.TreatWarningsAsErrors = parameters.TreatWarningsAsErrors;
					clone.CompilerOptions = parameters.CompilerOptions;
					clone.Win32Resource = parameters.Win32Resource;
					clone.MainClass = parameters.MainClass;
					clone.CoreAssemblyFileName = parameters.CoreAssemblyFileName;
					clone.UserToken = parameters.UserToken;
					// Only the temp folder and keep setting are copied, so files already in the
					// caller's temp collection are not shared.
					if (parameters.TempFiles != null)
						clone.TempFiles = new TempFileCollection(parameters.TempFiles.TempDir, parameters.TempFiles.KeepFiles);
					return clone;
				}
				catch
				{
					return null;
				}
			}

			private void RestoreParameters()
			{
				// Restoring runs once; a second dispose finds no working parameters and does
				// nothing.
				if (this.workingParameters == null)
					return;
				this.workingParameters = null;
				if (this.originalReferences != null)
				{
					// The original list is rewritten only when edited in place and changed; a
					// clone never touches the caller's object.
					if (this.referencesChanged)
					{
						var referencedAssemblies = this.originalParameters.ReferencedAssemblies;
						referencedAssemblies.Clear();
						referencedAssemblies.AddRange(this.originalReferences);
					}
					this.originalReferences = null;
				}
				this.referencesChanged = false;
			}

			void IDisposable.Dispose()
			{
				this.RestoreParameters();
				this.DeleteExtractedReferences();
			}
		}
	}

	/// <summary>
	/// Standard RC4: key scheduling fills a 256-byte permutation, then each call yields one
	/// keystream byte.
	/// </summary>
	private sealed class RC4Cipher
	{
		public RC4Cipher(byte[] key)
		{
			var length = key.Length;
			i = 0;
			while (i < 256)
			{
				state[i] = (byte)i;
				++i;
			}
			i = j = 0;
			while (i < 256)
			{
				// The key is reused cyclically, so a key of any length greater than zero works; an
				// empty key fails on the modulo.
				Swap(i, j = j + (int)key[i % length] + (int)state[i] & (int)byte.MaxValue);
				++i;
			}
		}

		private void Swap(int first, int second)
		{
			var value = state[first];
			state[first] = state[second];
			state[second] = value;
		}

		public byte NextByte()
		{
			i = i + 1 & (int)byte.MaxValue;
			j = j + (int)state[i] & (int)byte.MaxValue;
			Swap(i, j);
			return state[(state[i] + state[j]) & (int)byte.MaxValue];
		}

		private readonly byte[] state = new byte[256];
		private int i;
		private int j;
	}

	private struct AssemblyNameParts
	{
		public Version Version;
		public bool HasVersion;
		public string Name;
		public string Culture;
		public bool HasCulture;
		public string PublicKeyToken;
		public bool HasPublicKeyToken;

		/// <summary>
		/// The full name is split on commas; each part is matched by prefix, and any part without a
		/// known prefix becomes the name.
		/// </summary>
		public AssemblyNameParts(string fullName)
		{
			this = new AssemblyNameParts();
			this.Version = new Version();
			this.Name = string.Empty;
			foreach (string str1 in fullName.Split(new char[1] {','}))
			{
				var str2 = str1.Trim();
				if (str2.StartsWith(EmbeddedStringTable.GetString(303068085), StringComparison.OrdinalIgnoreCase))
				{
					this.Version = new Version(str2.Substring(EmbeddedStringTable.GetString(303068085).Length));
					this.HasVersion = true;
				}
				else if (str2.StartsWith(EmbeddedStringTable.GetString(303068036), StringComparison.OrdinalIgnoreCase))
				{
					this.Culture = str2.Substring(EmbeddedStringTable.GetString(303068036).Length);
					// A neutral culture marker is normalised to null, and an empty key token
					// likewise, so both print the default text in the display name.
					if (this.Culture.Equals(EmbeddedStringTable.GetString(303068055), StringComparison.OrdinalIgnoreCase))
						this.Culture = null;
					this.HasCulture = true;
				}
				else if (str2.StartsWith(EmbeddedStringTable.GetString(303068129), StringComparison.OrdinalIgnoreCase))
				{
					this.PublicKeyToken = str2.Substring(EmbeddedStringTable.GetString(303068129).Length);
					if (this.PublicKeyToken.Equals(EmbeddedStringTable.GetString(303058136), StringComparison.OrdinalIgnoreCase))
						this.PublicKeyToken = null;
					this.HasPublicKeyToken = true;
				}
				else
					this.Name = str2;
			}
		}

		public string ToDisplayName(bool includeVersion)
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.Append(this.Name);
			if (includeVersion)
				stringBuilder.Append(EmbeddedStringTable.GetString(303068107)).Append((object)this.Version);
			// Culture and token are always written, with defaults for null, so names with and
			// without them compare in one canonical form.
			stringBuilder.Append(EmbeddedStringTable.GetString(303068120)).Append(this.Culture ?? EmbeddedStringTable.GetString(303067945)).Append(EmbeddedStringTable.GetString(303067963)).Append(this.PublicKeyToken ?? EmbeddedStringTable.GetString(303067907));
			return stringBuilder.ToString();
		}
	}
}
