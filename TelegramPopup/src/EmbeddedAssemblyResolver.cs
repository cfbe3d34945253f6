/*
 * Answers the app domain's ResourceResolve event for requests coming from this assembly, looking
 * the requested name up in a table of entries that load assemblies. RegisterResourceResolver hooks
 * OnResourceResolve, which drops other requesters and re-entrant calls before Resolve builds the
 * table once and looks the name up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class EmbeddedAssemblyResolver
{
	private static readonly Assembly owningAssembly = typeof(EmbeddedAssemblyResolver).Assembly;
	private static volatile Dictionary<string, EmbeddedAssemblyResolver.AssemblyEntry> entries;
	/// <summary>
	/// This is a per-thread guard. A resolve triggered while this thread is already resolving
	/// returns null instead of recursing.
	/// </summary>
	[ThreadStatic]
	private static bool resolving;

	internal static void RegisterResourceResolver()
	{
		AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(EmbeddedAssemblyResolver.OnResourceResolve);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
	{
		if (args.RequestingAssembly != EmbeddedAssemblyResolver.owningAssembly)
		{
			return null;
		}
		if (EmbeddedAssemblyResolver.resolving)
		{
			return null;
		}
		return EmbeddedAssemblyResolver.Resolve(args.Name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly Resolve(string name)
	{
		Assembly result;
		// The flag is set before EnsureEntries and cleared in finally, so a throw while building
		// or loading cannot leave it stuck.
		EmbeddedAssemblyResolver.resolving = true;
		try
		{
			EmbeddedAssemblyResolver.EnsureEntries();
			EmbeddedAssemblyResolver.AssemblyEntry entry;
			if (!EmbeddedAssemblyResolver.entries.TryGetValue(name, out entry))
			{
				result = null;
			}
			else
			{
				result = entry.GetAssembly();
			}
		}
		finally
		{
			EmbeddedAssemblyResolver.resolving = false;
		}
		return result;
	}

	private static void EnsureEntries()
	{
		if (EmbeddedAssemblyResolver.entries != null)
		{
			return;
		}
		// The volatile field is read without the lock first. The dictionary is published only
		// after it is completely filled.
		lock (EmbeddedAssemblyResolver.owningAssembly)
		{
			if (EmbeddedAssemblyResolver.entries == null)
			{
				string text = StringTable.GetString(-275997068);
				// Entries are separated by ':'. Within an entry, the first '|' field is the load
				// id and each later field is a name mapped to that shared entry. Names compare
				// ordinally, and a duplicate name throws from Add.
				string[] array = text.Split(new char[]
				{
					':'
				});
				Dictionary<string, EmbeddedAssemblyResolver.AssemblyEntry> dictionary = new Dictionary<string, EmbeddedAssemblyResolver.AssemblyEntry>(6, StringComparer.Ordinal);
				for (int i = 0; i != array.Length; i++)
				{
					string[] parts = array[i].Split(new char[]
					{
						'|'
					});
					EmbeddedAssemblyResolver.AssemblyEntry entry = new EmbeddedAssemblyResolver.AssemblyEntry(parts[0]);
					for (int j = 1; j != parts.Length; j++)
					{
						dictionary.Add(parts[j], entry);
					}
				}
				EmbeddedAssemblyResolver.entries = dictionary;
			}
		}
	}

	private sealed partial class AssemblyEntry
	{
		private readonly string name;
		private volatile Assembly assembly;

		internal AssemblyEntry(string id)
		{
			this.name = id;
		}

		/// <summary>
		/// Tries the embedded copy first, then falls back to a normal load by the same id.
		/// </summary>
		private static Assembly LoadAssembly(string id)
		{
			Assembly assembly = EmbeddedAssemblyLoader.LoadEmbeddedAssembly(id);
			if (assembly == null)
			{
				assembly = Assembly.Load(id);
			}
			return assembly;
		}
	}
}
