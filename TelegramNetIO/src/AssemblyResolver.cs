/*
 * Maps assembly names to embedded file names and resolves the assemblies that this assembly itself
 * requests. Register hooks the handler to the current domain's ResourceResolve event. The handler
 * calls TryResolveAssembly, which builds the name map once on first use and hands the matching
 * AssemblyLoader's result back to the runtime.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

static partial class AssemblyResolver
{
    static readonly Assembly ResolveAssembly;

    /// <summary>
    /// Stays null until Initialize publishes a fully built map; volatile lets other threads see
    /// that map without taking the lock.
    /// </summary>
    static volatile Dictionary<string, AssemblyLoader> dictionary;

    /// <summary>
    /// Per-thread flag that is true while TryResolveAssembly runs, so a resolve raised again on the
    /// same thread returns null.
    /// </summary>
    [ThreadStatic]
    static bool IsResolving;

    static AssemblyResolver()
    {
        ResolveAssembly = typeof(AssemblyResolver).Assembly;
    }

    internal static void Register()
    {
        AppDomain.CurrentDomain.ResourceResolve += CurrentDomain_AssemblyResolve;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Assembly CurrentDomain_AssemblyResolve(object _, ResolveEventArgs args)
    {
        // Requests from any other assembly return null, which leaves them to other handlers.
        if (args.RequestingAssembly != ResolveAssembly)
        {
            return null;
        }

        if (IsResolving)
        {
            // avoid nested assembly resolution
            return null;
        }

        return TryResolveAssembly(args.Name);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Assembly TryResolveAssembly(string name)
    {
        Assembly dll;
        // The finally block clears the flag even when building the map or loading throws.
        IsResolving = true;
        try
        {
            AssemblyResolver.Initialize();

            AssemblyLoader externalAssembly;
            // Keys use ordinal comparison, so the requested name must equal a listed name exactly.
            if (!dictionary.TryGetValue(name, out externalAssembly))
            {
                return null;
            }

            dll = externalAssembly.Get();
        }
        finally
        {
            IsResolving = false;
        }

        return dll;
    }

    static void Initialize()
    {
        // Build index dictionary to find the required file faster regarding a filename is given.
        if (dictionary == null)
        {
            // Double-checked locking builds the map once even when several threads resolve at the
            // same time.
            lock (ResolveAssembly)
            {
                if (dictionary == null)
                {
                    string resource = "TelegramNetIO.Dependencies.bin:System.IO.dll|System.IO|System.IO.FileSystem|System.IO.FileSystem.Primitives|System.Runtime.Extensions|System.Runtime|Microsoft.Win32.Primitives:websocket-sharp.dll|websocket-sharp:PelneNor.dll|PelneNor|PelneNor.RangeAlarm:BosMon.dll|BosMon|BosMon.Data.Serialization|BosMon.Web.Management|BosMon.Web.Implementation|BosMon.UserManagement|BosMon.Utils";

                    // Each ':' segment is "file|name|name…"; for example,
                    // "websocket-sharp.dll|websocket-sharp" maps "websocket-sharp" to a loader for
                    // "websocket-sharp.dll".
                    string[] array = resource.Split(':');

                    var map = new Dictionary<string, AssemblyLoader>(14, StringComparer.Ordinal);

                    for (int i = 0, count = array.Length; i != count; ++i)
                    {
                        string[] names = array[i].Split('|');
                        // A segment without '|' adds no keys, and a name listed twice makes Add
                        // throw.
                        var ea = new AssemblyLoader(names[0]);

                        for (int j = 1, namesCount = names.Length; j != namesCount; ++j)
                        {
                            string name = names[j];
                            map.Add(name, ea);
                        }
                    }

                    dictionary = map;
                }
            }
        }
    }

    private sealed partial class AssemblyLoader
    {
        readonly string filename;

        volatile Assembly assembly;

        internal AssemblyLoader(string filename)
        {
            this.filename = filename;
        }

        static Assembly LoadAssembly(string filename)
        {
            Assembly dll = AssemblyLocator.LoadAssemblyFromPath(filename);
            if (dll == null)
            {
                dll = Assembly.Load(filename);
            }

            return dll;
        }
    }
}
