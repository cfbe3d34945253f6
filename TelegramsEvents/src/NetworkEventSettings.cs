using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class NetworkEventSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings, ICloneable
{
    private bool compact;
    private NETWORK_EVENT_FORMAT format;
    private IBosMonConfigurationStorage storage;
    private NetworkActionProvider parent;
    private bool enabled = true;
    private string endpoint = string.Empty;
    private string sender = string.Empty;
    private string token = string.Empty;
    private int port = 5555;

    public NetworkEventSettings(NetworkActionProvider parentSettings)
        : base(StringResolver.GetString(-1844669697), (IAlarmSettings)null)
    {
        if (parentSettings == null)
        {
            throw new BosMonArgumentNullException();
        }
        parent = parentSettings;
        // Without storage, changes made through the setters stay in memory only, until a storage
        // is assigned.
        storage = null;
    }

    public NetworkEventSettings(NetworkActionProvider parentSettings, IBosMonConfigurationStorage storage)
        : base(StringResolver.GetString(-1844669697), (IAlarmSettings)null)
    {
        if (storage == null || parentSettings == null)
        {
            throw new BosMonArgumentNullException();
        }
        parent = parentSettings;
        this.storage = storage;
        // The template must be applied before LoadSettings, so keys missing from storage read back
        // as the defaults declared in the Variables properties.
        this.storage.ApplyTemplate(this);
        LoadSettings();
    }

    public IActionProvider ActionProvider
    {
        get
        {
            return parent;
        }
    }

    public int GetVersion()
    {
        return 2;
    }

    public IBosMonConfigurationStorage Storage
    {
        get
        {
            return storage;
        }
        // Assigning a non-null storage writes every current value into it, overwriting anything
        // already stored there.
        set
        {
            storage = value;
            if (value != null)
            {
                SaveSettings();
            }
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
            IBosMonConfigurationStorage iBosMonConfigurationStorage = storage;
            if (iBosMonConfigurationStorage != null)
            {
                iBosMonConfigurationStorage.Write(StringResolver.GetString(-1844668988), value);
            }
        }
    }

    public string GetEndpoint()
    {
        return endpoint;
    }

    public void SetEndpoint(string value)
    {
        endpoint = value;
        if (storage != null)
        {
            storage.Write(StringResolver.GetString(-1844669719), value);
        }
    }

    public string GetToken()
    {
        return token;
    }

    public void SetToken(string value)
    {
        token = value;
        if (storage != null)
        {
            storage.Write(StringResolver.GetString(-1844669801), value);
        }
    }

    public int GetPort()
    {
        return port;
    }

    public void SetPort(int value)
    {
        port = value;
        if (storage != null)
        {
            storage.Write(StringResolver.GetString(-1844669818), value);
        }
    }

    public bool GetCompact()
    {
        return compact;
    }

    public void SetCompact(bool value)
    {
        compact = value;
        if (storage != null)
        {
            storage.Write(StringResolver.GetString(-1844669772), value);
        }
    }

    public string GetSender()
    {
        return sender;
    }

    public void SetSender(string value)
    {
        sender = value;
        if (storage != null)
        {
            storage.Write(StringResolver.GetString(-1844669785), value);
        }
    }

    public NETWORK_EVENT_FORMAT GetFormat()
    {
        return format;
    }

    public void SetFormat(NETWORK_EVENT_FORMAT value)
    {
        format = value;
        if (storage != null)
        {
            storage.Write(StringResolver.GetString(-1844670123), (int)value);
        }
    }

    private void LoadSettings()
    {
        enabled = storage.ReadBoolean(StringResolver.GetString(-1844668988));
        endpoint = storage.ReadString(StringResolver.GetString(-1844669719));
        sender = storage.ReadString(StringResolver.GetString(-1844669785));
        port = storage.ReadInteger(StringResolver.GetString(-1844669818));
        token = storage.ReadString(StringResolver.GetString(-1844669801));
        compact = storage.ReadBoolean(StringResolver.GetString(-1844669772));
        int num = storage.ReadInteger(StringResolver.GetString(-1844670123));
        // Stored format values not defined in the enum fall back to LEGACY_SIMPLE, so a corrupt or
        // newer value never becomes an undefined enum.
        if (Enum.IsDefined(typeof(NETWORK_EVENT_FORMAT), num))
        {
            format = (NETWORK_EVENT_FORMAT)num;
        }
        else
        {
            format = NETWORK_EVENT_FORMAT.LEGACY_SIMPLE;
        }
        // Negative ports are clamped to 0. Values above 65535 are not clamped.
        if (port < 0)
        {
            port = 0;
        }
    }

    private void SaveSettings()
    {
        // The version key is written as 2 to match GetVersion, while the template default is -1.
        storage.Write(StringResolver.GetString(-1844668745), 2);
        storage.Write(StringResolver.GetString(-1844668988), enabled);
        storage.Write(StringResolver.GetString(-1844669719), endpoint);
        storage.Write(StringResolver.GetString(-1844669785), sender);
        storage.Write(StringResolver.GetString(-1844669818), port);
        storage.Write(StringResolver.GetString(-1844669801), token);
        storage.Write(StringResolver.GetString(-1844670123), (int)format);
        storage.Write(StringResolver.GetString(-1844669772), GetCompact());
    }

    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[2]
            {
                new TKeyVal<bool>(StringResolver.GetString(-1844668988), true),
                new TKeyVal<bool>(StringResolver.GetString(-1844669772), false)
            };
        }
    }

    public TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[3]
            {
                new TKeyVal<int>(StringResolver.GetString(-1844668745), -1),
                new TKeyVal<int>(StringResolver.GetString(-1844669818), 5555),
                new TKeyVal<int>(StringResolver.GetString(-1844670123), 0)
            };
        }
    }

    public TKeyVal<long>[] LongVariables
    {
        get
        {
            return null;
        }
    }

    public TKeyVal<string>[] StringVariables
    {
        get
        {
            return new TKeyVal<string>[3]
            {
                new TKeyVal<string>(StringResolver.GetString(-1844669719), StringResolver.GetString(-1844670143)),
                new TKeyVal<string>(StringResolver.GetString(-1844669801), string.Empty),
                new TKeyVal<string>(StringResolver.GetString(-1844669785), StringResolver.GetString(-1844663843))
            };
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            return null;
        }
    }

    public object Clone()
    {
        NetworkEventSettings clone = (NetworkEventSettings)MemberwiseClone();
        // The clone is detached from storage, so setters on the clone never write to the
        // original's configuration. The parent reference is still shared.
        clone.storage = null;
        return clone;
    }
}

/// <summary>
/// List of scheduled telegrams. Every access locks the inner items list, so Add, ContainsId and
/// GetLimit may be called from different threads.
/// </summary>
internal sealed class ItemQueue : SynchronizedList<ScheduledTelegram>
{
    private TelegramActionProvider provider;

    public ItemQueue(TelegramActionProvider broadcastServer)
    {
        provider = broadcastServer;
    }

    public override void Add(ScheduledTelegram item)
    {
        lock (items)
        {
            // An active item is always queued, even if an item with the same sequence is already
            // present; an inactive one is queued only when its sequence is not present yet, so
            // duplicates of inactive items are ignored.
            if (item.IsActive() || !ContainsId(item.GetSequence()))
            {
                base.Add(item);
                // An item that is already due is executed at once, while the lock is still held,
                // instead of waiting for the next GetLimit pass.
                if (DateTime.Now.Ticks >= item.GetNextDueTicks())
                {
                    item.Execute();
                }
            }
        }
    }

    public override bool ContainsId(int id)
    {
        lock (items)
        {
            foreach (ScheduledTelegram item in items)
            {
                // Null slots are skipped so a null entry does not stop the search.
                if (item != null && item.GetSequence() == id)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public override int GetLimit()
    {
        // One timestamp is taken before the lock, so every item in this pass is compared against
        // the same moment, even if executions take time.
        long ticks = DateTime.Now.Ticks;
        lock (items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                ScheduledTelegram telegram = items[i];
                // Paused items are never executed here even when overdue, but a paused item that
                // has already failed is still removed below.
                if (!telegram.IsPaused() && ticks >= telegram.GetNextDueTicks())
                {
                    telegram.Execute();
                }
                if (telegram.IsFailed())
                {
                    // Removing while iterating forward needs the index stepped back, so the item
                    // that slides into slot i is not skipped; a failed item is dropped only after
                    // it has had its chance to run in this same pass.
                    items.RemoveAt(i--);
                }
            }
            // The count returned is taken after failed items are removed, so it counts only items
            // still queued.
            return items.Count;
        }
    }
}

internal static class AssemblyLoader
{
    private static class LoadedAssemblyCache
    {
        internal static readonly Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>(StringComparer.Ordinal);
    }

    private static class EmbeddedAssemblies
    {
        /// <summary>
        /// FileLock is a struct, so copies do not share the stream. Acquire and Release must be
        /// called on the same variable.
        /// </summary>
        internal struct FileLock
        {
            private readonly string path;
            private FileStream stream;

            public FileLock(string path)
                : this()
            {
                this.path = path;
            }

            public bool TryAcquire()
            {
                try
                {
                    // A second acquire on the same instance returns false instead of opening a
                    // second stream.
                    if (stream != null)
                    {
                        return false;
                    }
                    // DeleteOnClose removes the lock file when the stream is disposed, so a
                    // released lock leaves nothing behind. FileShare.None makes a second opener
                    // fail, and that failure is what marks the lock as held.
                    stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 128, FileOptions.DeleteOnClose);
                }
                catch
                {
                    return false;
                }
                return true;
            }

            public void Acquire()
            {
                Stopwatch stopwatch = null;
                int num = 25;
                int num2 = 250;
                // The retry wait starts at 25 ms and doubles up to 250 ms (25, 50, 100, 200, 250,
                // 250...). The stopwatch starts only after the first failure, so the 300-second
                // timeout is measured from the first retry.
                while (!TryAcquire())
                {
                    if (stopwatch == null)
                    {
                        stopwatch = Stopwatch.StartNew();
                    }
                    else
                    {
                        if (stopwatch.Elapsed.TotalSeconds > 300.0)
                        {
                            throw new TimeoutException(string.Format(StringResolver.GetString(-1844648363), path));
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
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }
        }

        internal sealed class ManifestEntry
        {
            public string encodedTypeName;
            private string decodedTypeName;
            public string shortName;
            public string resourceName;
            public bool isCompressed;
            public bool isReserved;
            public bool forceFileLoad;
            public bool keepInMemory;
            public bool isShadowed;
            public bool useResourceName;
            public string encodedFileName;
            private string decodedFileName;

            /// <summary>
            /// Decoded names are cached on first use, so the Base64 conversion runs at most once
            /// per entry.
            /// </summary>
            public string GetDecodedTypeName()
            {
                if (decodedTypeName == null)
                {
                    byte[] array = Convert.FromBase64String(encodedTypeName);
                    decodedTypeName = Encoding.UTF8.GetString(array, 0, array.Length);
                }
                return decodedTypeName;
            }

            public string GetDecodedFileName()
            {
                if (decodedFileName == null)
                {
                    byte[] array = Convert.FromBase64String(encodedFileName);
                    decodedFileName = Encoding.UTF8.GetString(array, 0, array.Length);
                }
                return decodedFileName;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<ManifestEntry> EnumerateManifest(string name)
        {
            string text = StringResolver.GetString(-1844648346);
            string[] parts = text.Split(new char[1] { ',' });
            // Listing every entry (null name) is allowed only when the caller check passes; a
            // lookup by a specific name skips that check.
            if (name == null && !CheckCaller())
            {
                yield break;
            }
            string shortName = parts[0];
            // Manifest records are four comma-separated fields after the leading short name:
            // encoded type name, optional flags plus "|" plus resource name, encoded file name,
            // and a fourth field that is not read here.
            for (int i = 1; i < parts.Length; i += 4)
            {
                string encodedType = parts[i];
                if (name == null || encodedType.Equals(name, StringComparison.Ordinal))
                {
                    ManifestEntry entry = new ManifestEntry();
                    entry.shortName = shortName;
                    entry.encodedTypeName = encodedType;
                    string resource = parts[i + 1];
                    int separator = resource.IndexOf('|');
                    if (separator >= 0)
                    {
                        string flags = resource.Substring(0, separator);
                        resource = resource.Substring(separator + 1);
                        // Flag letters are matched anywhere in the prefix, so their order does not
                        // matter.
                        entry.isCompressed = flags.IndexOf('a') != -1;
                        entry.forceFileLoad = flags.IndexOf('c') != -1;
                        entry.useResourceName = flags.IndexOf('f') != -1;
                    }
                    entry.resourceName = resource;
                    entry.encodedFileName = parts[i + 2];
                    yield return entry;
                }
            }
        }

        internal static byte[] ReadResourceBytes(ManifestEntry entry)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(entry.resourceName);
            if (stream == null)
            {
                return null;
            }
            // The resource is read with one Read call sized to the stream length, and lengths are
            // capped by the int cast.
            int length = (int)stream.Length;
            byte[] data = new byte[length];
            stream.Read(data, 0, length);
            stream.Dispose();
            if (entry.isCompressed)
            {
                data = Decrypt(data);
            }
            return data;
        }

        internal static string ExtractToTempFile(ManifestEntry entry, bool deleteOnReboot, byte[] data)
        {
            string folderName = entry.useResourceName ? entry.resourceName : entry.shortName;
            string directory = Path.Combine(Path.GetTempPath(), folderName);
            try
            {
                Directory.CreateDirectory(directory);
            }
            catch
            {
                // If the temp folder cannot be created, the local application data folder is used
                // instead. If that also fails, the exception propagates to the caller.
                directory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                directory = Path.Combine(directory, StringResolver.GetString(-1844648639));
                directory = Path.Combine(directory, folderName);
                Directory.CreateDirectory(directory);
            }
            string path = Path.Combine(directory, entry.GetDecodedFileName());
            // The lock file sits beside the target path, so concurrent extractions of the same
            // file are serialized.
            FileLock fileLock = new FileLock(path + StringResolver.GetString(-1844648588));
            fileLock.Acquire();
            try
            {
                // A file that already exists is reused as it is and never rewritten.
                if (!File.Exists(path))
                {
                    if (data == null)
                    {
                        data = ReadResourceBytes(entry);
                    }
                    File.WriteAllBytes(path, data);
                    if (deleteOnReboot)
                    {
                        try
                        {
                            // Flag 4 asks Windows to delete the file and then its folder at the
                            // next reboot. Failures are ignored, because the extracted file is
                            // still usable without it.
                            MoveFileEx(path, null, 4);
                            MoveFileEx(directory, null, 4);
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
            return path;
        }
    }

    private struct AssemblyIdentity
    {
        public Version Version;
        public bool HasVersion;
        public string Name;
        public string Culture;
        public bool HasCulture;
        public string PublicKeyToken;
        public bool HasPublicKeyToken;

        /// <summary>
        /// A part with none of the recognised prefixes becomes the name. If the string has several
        /// such parts, the last one wins.
        /// </summary>
        public AssemblyIdentity(string config)
            : this()
        {
            Version = new Version();
            Name = string.Empty;
            string[] array = config.Split(new char[1] { ',' });
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i].Trim();
                if (text.StartsWith(StringResolver.GetString(-1844648139), StringComparison.OrdinalIgnoreCase))
                {
                    Version = new Version(text.Substring(StringResolver.GetString(-1844648139).Length));
                    HasVersion = true;
                }
                else if (text.StartsWith(StringResolver.GetString(-1844648154), StringComparison.OrdinalIgnoreCase))
                {
                    Culture = text.Substring(StringResolver.GetString(-1844648154).Length);
                    if (Culture.Equals(StringResolver.GetString(-1844647977), StringComparison.OrdinalIgnoreCase))
                    {
                        // This marker value is stored as null, so BuildIdentityString writes its
                        // default text instead.
                        Culture = null;
                    }
                    HasCulture = true;
                }
                else if (text.StartsWith(StringResolver.GetString(-1844647991), StringComparison.OrdinalIgnoreCase))
                {
                    PublicKeyToken = text.Substring(StringResolver.GetString(-1844647991).Length);
                    if (PublicKeyToken.Equals(StringResolver.GetString(-1844647949), StringComparison.OrdinalIgnoreCase))
                    {
                        PublicKeyToken = null;
                    }
                    HasPublicKeyToken = true;
                }
                else
                {
                    Name = text;
                }
            }
        }

        public string BuildIdentityString(bool requireVersion)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Name);
            if (requireVersion)
            {
                stringBuilder.Append(StringResolver.GetString(-1844647960)).Append(Version);
            }
            stringBuilder.Append(StringResolver.GetString(-1844648041)).Append(Culture ?? StringResolver.GetString(-1844648058)).Append(StringResolver.GetString(-1844648008)).Append(PublicKeyToken ?? StringResolver.GetString(-1844648032));
            return stringBuilder.ToString();
        }
    }

    private sealed class Rc4Cipher
    {
        private int i;
        private int j;
        private byte[] state = new byte[256];

        public Rc4Cipher(byte[] passkey)
        {
            int num = passkey.Length;
            i = 0;
            while (i < 256)
            {
                state[i] = (byte)i;
                i++;
            }
            i = (j = 0);
            while (i < 256)
            {
                // Standard key schedule: the key bytes repeat cyclically (i % length), so the key
                // must not be empty, or this throws a divide-by-zero error.
                j = j + passkey[i % num] + state[i] & 0xFF;
                Swap(i, j);
                i++;
            }
        }

        private void Swap(int first, int second)
        {
            byte b = state[first];
            state[first] = state[second];
            state[second] = b;
        }

        public byte NextKeyByte()
        {
            i = i + 1 & 0xFF;
            j = j + state[i] & 0xFF;
            Swap(i, j);
            return state[(byte)(state[i] + state[j])];
        }
    }

    [DllImport("kernel32.dll", EntryPoint = "MoveFileEx")]
    private static extern bool MoveFileEx(string existingFileName, string newFileName, int flags);

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool CheckCaller()
    {
        if (!IsTrustedCaller())
        {
            return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller()
    {
        StackTrace stackTrace = new StackTrace();
        // Frame 3 is counted from this method, through CheckCaller and the enumerator, up to
        // whoever drives the enumeration. Adding or removing a call layer here changes which frame
        // is tested; both methods are marked NoInlining so the frame count holds.
        MethodBase method = stackTrace.GetFrame(3)?.GetMethod();
        Type declaringType = method?.DeclaringType;
        if (declaringType == typeof(RuntimeMethodHandle))
        {
            return false;
        }
        if ((object)declaringType == null)
        {
            return false;
        }
        if (declaringType.Assembly != typeof(AssemblyLoader).Assembly)
        {
            return false;
        }
        return true;
    }

    internal static Assembly LoadAssembly(string name)
    {
        return Resolve(name);
    }

    private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
    {
        return Resolve(args.Name);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly Resolve(string name)
    {
        // The requested name is upper-cased and rebuilt without its version, so requests that
        // differ only in case or version match the same manifest entry.
        AssemblyIdentity identity = new AssemblyIdentity(name.ToUpperInvariant());
        EmbeddedAssemblies.ManifestEntry entry = null;
        string s = identity.BuildIdentityString(requireVersion: false);
        string encodedName = Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        // Only the first matching manifest entry is used.
        foreach (EmbeddedAssemblies.ManifestEntry item in EmbeddedAssemblies.EnumerateManifest(encodedName))
        {
            entry = item;
            break;
        }
        if (entry == null)
        {
            return null;
        }
        lock (LoadedAssemblyCache.LoadedAssemblies)
        {
            // The cache is keyed by resource name. A failed load stores null as well, so later
            // requests for the same entry return null at once without reading the resource again.
            if (!LoadedAssemblyCache.LoadedAssemblies.TryGetValue(entry.resourceName, out Assembly value))
            {
                byte[] data = EmbeddedAssemblies.ReadResourceBytes(entry);
                if (data == null)
                {
                    return null;
                }
                // An in-memory load comes first. Only a FileLoadException or
                // BadImageFormatException, or an entry flagged for file loading, falls back to
                // extracting the bytes to disk and loading from that path.
                bool loadFromFile = entry.forceFileLoad;
                if (!loadFromFile)
                {
                    try
                    {
                        value = Assembly.Load(data);
                    }
                    catch (FileLoadException)
                    {
                        loadFromFile = true;
                    }
                    catch (BadImageFormatException)
                    {
                        loadFromFile = true;
                    }
                }
                if (loadFromFile)
                {
                    try
                    {
                        string path = EmbeddedAssemblies.ExtractToTempFile(entry, true, data);
                        value = Assembly.LoadFrom(path);
                    }
                    catch
                    {
                    }
                }
                // Add runs only when TryGetValue missed, and the whole block holds the lock, so a
                // duplicate key cannot reach this line.
                LoadedAssemblyCache.LoadedAssemblies.Add(entry.resourceName, value);
            }
            return value;
        }
    }

    internal static void RegisterResolver()
    {
        AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static byte[] Decrypt(byte[] data)
    {
        string encodedKey = StringResolver.GetString(-1844648671);
        byte[] key = Convert.FromBase64String(encodedKey);
        AssemblyIntegrity.ApplySeedMask(key);
        Rc4Cipher cipher = new Rc4Cipher(key);
        int num = data.Length;
        byte counter = 0;
        byte keyByte = 121;
        byte[] mask = new byte[8]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };
        for (int i = 0; i != num; i++)
        {
            // A new keystream byte is drawn only every 32 data bytes, when the counter wraps back
            // to 0.
            if (counter == 0)
            {
                keyByte = cipher.NextKeyByte();
            }
            counter++;
            if (counter == 32)
            {
                counter = 0;
            }
            data[i] = (byte)(data[i] ^ (keyByte ^ mask[i >> 2 & 3] ^ mask[counter & 3]));
        }
        return data;
    }
}
