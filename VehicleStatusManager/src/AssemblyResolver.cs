/*
 * Resolves resource requests from its own assembly by looking the requested name up in a lazily
 * built table of AssemblyEntry objects. Register hooks Resolver onto the current AppDomain's
 * ResourceResolve event, and Resolver screens out other callers and nested calls. The table is
 * shared by all threads and built once under a lock, while the loading flag is kept per thread.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class AssemblyResolver
{
    // 登録済みのアセンブリ。
    private static readonly Assembly asm;

    // 埋め込みリソースの情報。
    private static volatile Dictionary<string, AssemblyEntry> assemblies;

    // アセンブリロード時の別の ResolveEventHandler の再入呼出防止用。
    [ThreadStatic]
    private static bool loading;

    static AssemblyResolver()
    {
        asm = typeof(AssemblyResolver).Assembly;
    }

    // ResolveEventHandler を AppDomain に登録する。
    internal static void Register()
    {
        AppDomain.CurrentDomain.ResourceResolve += Resolver;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly Resolver(object sender, ResolveEventArgs args)
    {
        // Requests from any other assembly get null, which leaves them to other handlers.
        if (args.RequestingAssembly != asm)
        {
            return null;
        }
        else if (loading)
        {
            // A nested request on the same thread while resolve is running gets null, which stops
            // recursion.
            return null;
        }

        return resolve(args.Name);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly resolve(string name)
    {
        Assembly dll = null;
        // ロード中は Resolver() からの再入を一時的に抑止する。
        loading = true;
        try
        {
            things();
            AssemblyEntry info;
            if (assemblies.TryGetValue(name, out info))
            {
                dll = info.someone();
            }
        }
        finally
        {
            // Reset in finally so that a throwing load does not leave this thread blocked for
            // good.
            loading = false;
        }

        return dll;
    }

    private static void things()
    {
        if (assemblies == null)
        {
            lock (asm)
            {
                // The second check inside the lock ensures only one thread builds the table.
                if (assemblies == null)
                {
                    string key = ResourceCache.GetString(582215734);
                    Dictionary<string, AssemblyEntry> dic = new Dictionary<string, AssemblyEntry>(3, StringComparer.Ordinal);
                    // Entries are split on ':' and their parts on '|'. For example, "k|A|B" maps
                    // both A and B to a single entry with key k.
                    foreach (var pair in key.Split(new char[] { ':' }))
                    {
                        string[] names = pair.Split(new char[] { '|' });
                        AssemblyEntry info = new AssemblyEntry(names[0]);
                        for (int i = 1; i != names.Length; ++i)
                        {
                            // A duplicate name makes Add throw, and the table then stays unset.
                            dic.Add(names[i], info);
                        }
                    }
                    // Published only after it is fully filled, so readers never see a partial
                    // table.
                    assemblies = dic;
                }
            }
        }
    }

    private sealed partial class AssemblyEntry
    {
        private readonly string resourceKey;
        private volatile Assembly lazyAssembly;
        internal AssemblyEntry(string resourceKey)
        {
            this.resourceKey = resourceKey;
        }

        private static Assembly TryLoadAssembly(string path)
        {
            // Falls back to Assembly.Load when the embedded loader returns null.
            return EmbeddedAssemblyLoader.LoadAssembly(path) ?? Assembly.Load(path);
        }
    }
}
