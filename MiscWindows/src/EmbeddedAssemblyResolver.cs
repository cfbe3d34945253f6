/*
 * Hooks the app domain's ResourceResolve event and answers only requests that come from this
 * assembly. Requested names are matched against a table built on first use from a colon-separated
 * resource string. Each item in that string is a pipe-separated list: its first part names the
 * assembly to load, and the remaining parts are the request names that map to it. A per-thread
 * flag makes nested requests return null while a lookup runs, and the table is built once under a
 * lock with a double check.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class EmbeddedAssemblyResolver
{
    #region Fields

    private static readonly Assembly ownAssembly;
    /// <summary>
    /// Marked volatile so a thread that finds the field non-null also sees the fully filled
    /// dictionary.
    /// </summary>
    private static volatile Dictionary<string, AssemblyEntry> entries;
    /// <summary>
    /// The flag is per thread, so a lookup running on one thread does not turn away requests from
    /// other threads.
    /// </summary>
    [ThreadStatic]
    private static bool resolving;

    #endregion

    #region Constructors / Finalizers

    static EmbeddedAssemblyResolver()
    {
        ownAssembly = typeof( EmbeddedAssemblyResolver ).Assembly;
    }

    #endregion

    #region Methods

    internal static void RegisterResolver()
    {
        AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler( OnResourceResolve );
    }

    [MethodImpl( MethodImplOptions.NoInlining )]
    private static Assembly OnResourceResolve( object sender, ResolveEventArgs args )
    {
        if( args.RequestingAssembly != ownAssembly )
            return null;

        // Returns null for a request raised again on the same thread while a lookup is still in
        // progress.
        if( resolving )
            return null;

        return ResolveAssembly( args.Name );
    }

    [MethodImpl( MethodImplOptions.NoInlining )]
    private static Assembly ResolveAssembly( string name )
    {
        Assembly result;
        resolving = true;
        try
        {
            EnsureEntries();

            AssemblyEntry entry;
            if( !entries.TryGetValue( name, out entry ) )
                result = null;
            else
                result = entry.GetAssembly();
        }
        finally
        {
            // The finally block clears the flag even when building the table or loading an
            // assembly throws.
            resolving = false;
        }

        return result;
    }

    private static void EnsureEntries()
    {
        if( entries == null )
        {
            lock( ownAssembly )
            {
                if( entries == null )
                {
                    string data = StringResources.GetString( 835318173 );
                    string[] items = data.Split( new char[] { ':' } );
                    // Ordinal comparison means names must match exactly, including case.
                    var map = new Dictionary<string, AssemblyEntry>( 19, StringComparer.Ordinal );

                    for( int i = 0; i != items.Length; i++ )
                    {
                        string[] parts = items[i].Split( new char[] { '|' } );
                        var entry = new AssemblyEntry( parts[0] );

                        // For "a|b|c:d|e", names b and c map to one entry for a, and e maps to d.
                        // A repeated name makes Add throw inside the lock before entries is
                        // assigned, so entries stays null and the next request tries again.
                        for( int j = 1; j != parts.Length; j++ )
                            map.Add( parts[j], entry );
                    }

                    entries = map;
                }
            }
        }
    }

    #endregion

    private sealed partial class AssemblyEntry
    {
        private readonly string assemblyName;
        private volatile Assembly assembly;

        internal AssemblyEntry( string assemblyName )
        {
            this.assemblyName = assemblyName;
        }

        private static Assembly LoadAssembly( string name )
        {
            // Assembly.Load is used only when the locator finds nothing.
            Assembly result = AssemblyLocator.FindAssembly( name );
            if( result == null )
                result = Assembly.Load( name );

            return result;
        }
    }
}
#pragma warning restore CS1591
