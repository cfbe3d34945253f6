/*
 * Supplies assemblies through the app domain's ResourceResolve event, but only for requests raised
 * by this class's own assembly. A resource-loaded string is parsed once, lazily, into a map from
 * names to shared EmbeddedAssembly loaders. Each ':'-separated entry starts with the loader's key,
 * followed by '|'-separated names that all map to that loader. A thread-static flag stops a
 * resolve raised during loading from entering the lookup again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class EmbeddedAssemblyResolver
{
    private static readonly global::System.Reflection.Assembly assemblyResponseUi;
    /// <summary>
    /// Volatile because the map is published under a lock but read without one in
    /// InitializeEmbeddedResources.
    /// </summary>
    private static volatile Dictionary<string, EmbeddedAssembly> resourceAssemblies;
    /// <summary>
    /// Thread-static, so the re-entry guard applies per thread and other threads can still resolve
    /// meanwhile.
    /// </summary>
    [ThreadStatic] private static bool loading;

    static EmbeddedAssemblyResolver()
    {
        assemblyResponseUi = typeof(EmbeddedAssemblyResolver).Assembly;
    }

    internal static void RegisterResolver()
    {
        AppDomain.CurrentDomain.ResourceResolve += ResolveResourceAssembly;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly ResolveResourceAssembly(object sender, ResolveEventArgs e)
    {
        Assembly requestingAssembly = e.RequestingAssembly;
        // The cast to object makes this a reference comparison instead of using Assembly's
        // overloaded equality operator.
        if ((object)requestingAssembly != assemblyResponseUi)
            return null;

        // Returning null during a load leaves nested requests on this thread unresolved instead of
        // recursing.
        if (loading)
            return null;

        var assemblyName = e.Name;
        return LoadFromEmbeddedResource(assemblyName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly LoadFromEmbeddedResource(string resourceKeyName)
    {
        Assembly assembly;

        // The finally block clears the flag even when the key is missing or loading throws.
        loading = true;
        try
        {
            InitializeEmbeddedResources();

            EmbeddedAssembly loader;
            // Keys are compared ordinally, so the requested name must match a listed name exactly,
            // including case.
            if (!resourceAssemblies.TryGetValue(resourceKeyName, out loader))
            {
                return null;
            }

            assembly = loader.GetAssembly();
        }
        finally
        {
            loading = false;
        }

        return assembly;
    }

    private static void InitializeEmbeddedResources()
    {
        if (resourceAssemblies is null)
        {
            // Double-checked locking: the inner check covers a thread that waited while another
            // built the map.
            lock (assemblyResponseUi)
            {
                if (resourceAssemblies is null)
                {
                    string encodedAssemblyResources = ResourceStringLoader.DecodeString(-151790979);
                    string[] assemblyEntries = encodedAssemblyResources.Split(':');
                    var newAssemblies = new Dictionary<string, EmbeddedAssembly>(14, StringComparer.Ordinal);

                    // Example: an entry "K|a|b" creates one loader for key K and maps both "a" and
                    // "b" to it. A name listed twice makes Add throw, which leaves
                    // resourceAssemblies null so the next call builds it again.
                    for (int i = 0; i != assemblyEntries.Length; i++)
                    {
                        string assemblyEncodedString = assemblyEntries[i];
                        string[] resourceData = assemblyEncodedString.Split('|');

                        var loader = new EmbeddedAssembly(resourceData[0]);
                        for (int i2 = 1; i2 != resourceData.Length; i2++)
                        {
                            string resourcePath = resourceData[i2];
                            newAssemblies.Add(resourcePath, loader);
                        }
                       
                    }
                    // Assigned only when complete, so lock-free readers never see a partly filled
                    // map.
                    resourceAssemblies = newAssemblies;
                }
            }
        }
    }

    private sealed partial class EmbeddedAssembly
    {
        private readonly string assemblyKeyName;

        private volatile Assembly loadedAssembly;

        internal EmbeddedAssembly(string resourceKeyName)
        {
            this.assemblyKeyName = resourceKeyName;
        }

        /// <summary>
        /// Assembly.Load throws rather than returning null when the name cannot be found.
        /// </summary>
        private static Assembly LoadAssemblyFromResource(string resourceKeyName)
        {
            Assembly assembly = AssemblyLocator.TryLoadFrameworkAssembly(resourceKeyName);
            if (assembly != null)
                return assembly;

            return Assembly.Load(resourceKeyName);
        }
    }
}
