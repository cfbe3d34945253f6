/*
 * Answers AppDomain ResourceResolve requests raised by this assembly by looking the requested name
 * up in a table and loading the entry it maps to. RegisterResourceResolver attaches TryResolve,
 * which skips requests from other assemblies and reentrant ones and passes the rest to
 * ResolveSync. ResolveSync builds the table once through Initialize, then asks the matching
 * AssemblyEntry to load. The table comes from one looked-up string of colon-separated entries; in
 * each entry, the first pipe-separated part names the assembly and every later part is a key
 * mapped to it. A per-thread flag stops recursion when loading raises another resolve request on
 * the same thread.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Löst Assemblies der Anwendung über eine Zuordnungstabelle auf.
/// </summary>
internal static partial class AssemblyResolver
{
    //--------------------------------------------------------------------------
    #region Interne Vereinbarungen
    //

    //! Eingangs-Assembly
    private static readonly Assembly m_EntryAssembly = typeof(AssemblyResolver).Assembly;

    //! Zuordnungstabelle
    private static volatile Dictionary<string, AssemblyEntry> m_photon;

    #endregion
    //--------------------------------------------------------------------------
    #region Initialisierung

    //
    /// <summary>
    /// Registriert den Resolver in der aktuellen AppDomain.
    /// </summary>
    internal static void RegisterResourceResolver()
    {
        // Each call adds the handler again, so calling this twice makes TryResolve run twice per
        // request.
        AppDomain.CurrentDomain.ResourceResolve += TryResolve;
    }

    #endregion
    #region Implementierung

    //
    /// <summary>
    /// Versucht Assemblies aufzulösen.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="pArgs"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly TryResolve(
        object sender,
        ResolveEventArgs pArgs)
    {
        // Only requests whose RequestingAssembly is this assembly are handled; other requests,
        // including those with a null RequestingAssembly, get null so other handlers can answer.
        if (Equals(pArgs.RequestingAssembly, m_EntryAssembly))
        {
            // The flag is true while ResolveSync runs on this thread, so a resolve raised during
            // that load returns null instead of recursing.
            if (m_Balance)
                return null;

            return ResolveSync(pArgs.Name);
        }

        return null;
    }

    /// <summary>
    /// ThreadStatic gives each thread its own flag, starting false, so a load on one thread does
    /// not block requests on another.
    /// </summary>
    [ThreadStatic] private static bool m_Balance;

    //
    /// <summary>
    /// Löst einen Namen auf und verhindert dabei rekursive Aufrufe.
    /// </summary>
    /// <param name="stEqName"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly ResolveSync(string stEqName)
    {
        Assembly pRet;
        // Set before Initialize and the load, and cleared in finally, so an exception still leaves
        // the flag false for later requests on this thread.
        m_Balance = true;
        try
        {
            Initialize();
            // Lookup is ordinal and case-sensitive on the full requested name; an unknown name
            // returns null and the finally block still clears the flag.
            if (!m_photon.TryGetValue(stEqName, out var pAssemblyref))
                return null;

            pRet = pAssemblyref.TryLoadAssembly();
        }
        finally
        {
            m_Balance = false;
        }
        return pRet;
    }

    private static void Initialize()
    {
        // Double-checked locking: the outer test skips the lock once the table exists, and the
        // inner test stops a thread that waited on the lock from building it again.
        if (m_photon == null)
        {
            lock (m_EntryAssembly)
            {
                if (m_photon == null)
                {
                    var pTable = StringLookup.GetString(-1907459519);
                    var pElassesAssemblyref = pTable.Split(':');
                    var pPhotonTable = new Dictionary<string, AssemblyEntry>(
                        14, StringComparer.Ordinal);
                    int nIdx;
                    var nIdxUpper = pElassesAssemblyref.Length;
                    for (nIdx = 0; nIdx < nIdxUpper; nIdx++)
                    {
                        var stEqEntry = pElassesAssemblyref[nIdx];
                        // Example: an entry "A|x|y" creates one AssemblyEntry for "A" and maps
                        // keys "x" and "y" to it. An entry with no pipe yields a length of 1, so
                        // the inner loop adds no keys.
                        var stEqRefName = stEqEntry.Split('|');
                        var pclass = new AssemblyEntry(stEqRefName[0]);
                        {
                            int nEqRefIdx, nEqRefIdxUpper = stEqRefName.Length;
                            for (nEqRefIdx = 1; nEqRefIdx != nEqRefIdxUpper; nEqRefIdx++)
                            {
                                var stEqName = stEqRefName[nEqRefIdx];
                                // Add throws on a key repeated anywhere in the table; the
                                // exception leaves m_photon null, so the next request tries to
                                // build the table again.
                                pPhotonTable.Add(stEqName, pclass);
                            }
                        }
                    }
                    // The table is assigned only after it is filled, and the field is volatile, so
                    // a reader that skips the lock never sees a partly built dictionary.
                    m_photon = pPhotonTable;
                }
            }

        }
    }

    #endregion
    #region Interne Typdefinitionen

    //
    /// <summary>
    /// Eintrag der Zuordnungstabelle.
    /// </summary>
    private sealed partial class AssemblyEntry
    {
        //! Name der Assembly
        private readonly string m_stEqAssemblyname;

        internal AssemblyEntry(string stName)
        {
            m_stEqAssemblyname = stName;
        }

        //! Geladene Assembly
        private volatile Assembly m_timeframe;

        //
        /// <summary>
        /// Lädt die Assembly zum angegebenen Namen.
        /// </summary>
        /// <returns></returns>
        private static Assembly TryLoad(string stEqUrn)
        {
            Assembly pRet;
            string mood = stEqUrn;

            // The locator is tried first. Assembly.Load is the fallback, and it throws rather than
            // returning null when the name cannot be loaded.
            if ((pRet = AssemblyLocator.TryResolve(mood)) != null)
                return pRet;

            return Assembly.Load(mood);
        }
    }

    #endregion
}
