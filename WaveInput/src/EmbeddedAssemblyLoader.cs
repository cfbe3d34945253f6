/*
 * Resolves assembly requests raised by its own assembly from a table of embedded assemblies.
 * RegisterResolveHandler subscribes OnResourceResolve to the AppDomain's ResourceResolve event.
 * The handler answers only requests whose RequestingAssembly is this assembly. ResolveAssembly
 * then looks the requested name up in a lazily built alias table and asks the matching
 * AssemblyEntry for its assembly. The table is built once under a lock and shared by all threads,
 * while a per-thread flag blocks re-entrant lookups.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

internal static partial class EmbeddedAssemblyLoader
{
    private static readonly Assembly ownAssembly;

    /// <summary>
    /// Maps each alias to its entry and stays null until EnsureEntries first builds it. It is
    /// volatile so that the unlocked null check in EnsureEntries sees a fully built map that
    /// another thread published.
    /// </summary>
    private static volatile Dictionary<string, AssemblyEntry> entries;

    /// <summary>
    /// Set per thread while a lookup is in progress, so a resolve request raised during that lookup
    /// on the same thread returns null instead of recursing.
    /// </summary>
    [ThreadStatic]
    private static bool resolving;

    static EmbeddedAssemblyLoader()
    {
        ownAssembly = typeof(EmbeddedAssemblyLoader).Assembly;
    }

    internal static void RegisterResolveHandler()
    {
        AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
    {
        ResolveEventArgs requestArgs = args;

        // Requests from any other assembly get null, which leaves them to other handlers.
        if (requestArgs.RequestingAssembly == ownAssembly)
        {
            if (resolving)
            {
                return null;
            }

            ResolveEventArgs nameArgs = args;
            return ResolveAssembly(nameArgs.Name);
        }

        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly ResolveAssembly(string name)
    {
        Assembly result;
        // The finally block clears the flag even if building the table or loading throws, so a
        // failed lookup doesn't block later lookups on this thread.
        resolving = true;
        try
        {
            EnsureEntries();
            AssemblyEntry entry;
            // The requested name is used exactly as given with ordinal comparison, so it must
            // match an alias character for character.
            if (!entries.TryGetValue(name, out entry))
            {
                Assembly none = null;
                result = none;
            }
            else
            {
                result = entry.GetAssembly();
            }
        }
        finally
        {
            resolving = false;
        }

        return result;
    }

    private static void EnsureEntries()
    {
        string table;
        // The outer test skips the lock once the table exists, and the inner test stops a thread
        // that waited on the lock from rebuilding it.
        if (entries == null)
        {
            int recordIndex, partIndex;
            string[] parts;
            Assembly lockObject = ownAssembly;
            Monitor.Enter(lockObject);
            try
            {
                if (entries == null)
                {
                    string entryList = TextResources.GetText(1754066344);
                    table = entryList;
                    // Records are separated by ':' and fields within a record by '|'. The first
                    // field names the assembly and every later field is an alias that maps to it,
                    // so the record "A|x|y" registers one entry for A under the keys x and y.
                    string[] records = table.Split(':');
                    Dictionary<string, AssemblyEntry> map;
                    int count = records.Length;
                    map = new Dictionary<string, AssemblyEntry>(2, StringComparer.Ordinal);
                    for (recordIndex = 0; recordIndex != count; recordIndex++)
                    {
                        string record = records[recordIndex];
                        parts = record.Split('|');
                        AssemblyEntry entry = new AssemblyEntry(parts[0]);
                        {
                            var partCount = parts.Length;
                            for (partIndex = 1; partIndex != partCount; partIndex++)
                            {
                                string alias = parts[partIndex];
                                // Add throws on a duplicate alias; that leaves entries null, so
                                // the next call tries to build the table again.
                                map.Add(alias, entry);
                            }
                        }
                    }

                    // The map is published only once it is complete, so readers never see a
                    // partial table.
                    entries = map;
                }
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }
    }

    private sealed partial class AssemblyEntry
    {
        private readonly string assemblyName;

        private volatile Assembly loadedAssembly;

        internal AssemblyEntry(string name)
        {
            assemblyName = name;
        }

        /// <summary>
        /// Tries the embedded resources first and falls back to Assembly.Load with the same name
        /// when they yield null.
        /// </summary>
        private static Assembly LoadAssembly(string name)
        {
            var resourceName = name;
            var assembly = EmbeddedAssemblyStore.LoadFromResources(resourceName);

            if (assembly == null)
            {
                string fullName = name;
                assembly = Assembly.Load(fullName);
            }

            return assembly;
        }
    }
}
