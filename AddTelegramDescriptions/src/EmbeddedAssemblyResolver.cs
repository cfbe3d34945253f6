/*
 * Answers the application domain's resource-resolve requests made by this assembly. It looks the
 * requested name up in a table read from the resources and returns the assembly of the matching
 * entry. Register must be called to hook the event. The table is built once, on first use, and all
 * threads share it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal static partial class EmbeddedAssemblyResolver
{
	private static readonly Assembly mainAssembly;
	/// <summary>
	/// Maps each resource name to its entry; it is built once with double-checked locking and is
	/// volatile so that other threads see the finished dictionary.
	/// </summary>
	private static volatile Dictionary<string, EmbeddedAssemblyEntry> Libraries;
	/// <summary>
	/// Per-thread flag: a request raised while a resolve is already running on the same thread
	/// returns null instead of recursing.
	/// </summary>
	[ThreadStatic]
	private static bool resolvingAssembly;

	static EmbeddedAssemblyResolver()
	{
		mainAssembly = typeof(EmbeddedAssemblyResolver).Assembly;
	}

	internal static void Register()
	{
		AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static Assembly OnResourceResolve( object sender, ResolveEventArgs e )
	{
		// Nur für die angegebene Haupt-Assembly auflösen
		if( e.RequestingAssembly != mainAssembly )
		{
			return null;
		}

		if( resolvingAssembly )
		{
			return null;
		}

		return ResolveAssembly( e.Name );
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static Assembly ResolveAssembly( string resource )
	{
		resolvingAssembly = true;

		try
		{
			EnsureAssemblyLibraryDictionary();

			EmbeddedAssemblyEntry assemblyLibrary;

			if( !Libraries.TryGetValue( resource, out assemblyLibrary ) )
			{
				return null;
			}

			return assemblyLibrary.GetOrCreate();
		}

		finally
		{
			// Cleared in finally so that a failed lookup does not block later requests on this
			// thread.
			resolvingAssembly = false;
		}
	}

	private static void EnsureAssemblyLibraryDictionary()
	{
		if( Libraries == null )
		{
			lock( mainAssembly )
			{
				if( Libraries == null )
				{
					// Entries are separated by ':'. Within an entry the first '|'-separated field
					// is the link, and each later field is a resource name that maps to that same
					// entry. A name listed twice makes Add throw.
					string[] table = ResourceStrings.GetString( 401548926 ).Split( ':' );

					int entries = table.Length;

					var libraries = new Dictionary<string, EmbeddedAssemblyEntry>( 22, StringComparer.Ordinal );

					for( int i=0; i !=entries; i++ )
					{
						string[] entry = table[i].Split( '|' );

						var library = new EmbeddedAssemblyEntry( entry[0] );

						int count = entry.Length;

						for( int j=1; j !=count; j++ )
						{
							string resource = entry[j];
							libraries.Add( resource, library );
						}
					}

					Libraries = libraries;
				}
			}
		}
	}

	private sealed partial class EmbeddedAssemblyEntry
	{
		private readonly string link;
		private volatile Assembly assembly;

		internal EmbeddedAssemblyEntry( string link )
		{
			this.link = link;
		}

		private static Assembly GetReference( string location )
		{
			// Assembly.Load is used only when the loader returns null.
			Assembly reference = AssemblyLoader.LoadAssembly( location );

			if( reference == null )
			{
				reference = Assembly.Load( location );
			}

			return reference;
		}
	}
}
