/*
 * Answers the app domain's resource-resolve event for requests that come from this assembly, by
 * mapping the requested name to an entry that loads an assembly. On first use, a map from names to
 * entries is built once from a string-table value and then shared by all threads. Each entry loads
 * its assembly through the embedded loader and falls back to Assembly.Load. A thread-static flag
 * makes a resolve event raised during an ongoing resolve on the same thread return null instead of
 * recursing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class AssemblyResolver
{
	private static readonly Assembly ownAssembly;

	/// <summary>
	/// Null until EnsureEntries publishes a fully built map; volatile so other threads see the
	/// finished dictionary, not a half-filled one. Keys are compared ordinally.
	/// </summary>
	private static volatile Dictionary<string, AssemblyEntry> entries;

	/// <summary>
	/// Per-thread re-entry guard: set only while Resolve runs on this thread.
	/// </summary>
	[ThreadStatic]
	private static bool resolving;

	static AssemblyResolver()
	{
		ownAssembly = typeof(AssemblyResolver).Assembly;
	}

	internal static void HookResourceResolve()
	{
		AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
	{
		// Requests from any other assembly are left to other handlers.
		if (args.RequestingAssembly != ownAssembly)
		{
			return null;
		}
		if (resolving)
		{
			return null;
		}
		return Resolve(args.Name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly Resolve(string name)
	{
		Assembly result;
		// Set before loading so nested resource-resolve events raised by the load return null; the
		// finally clears it even if the load throws.
		resolving = true;
		try
		{
			EnsureEntries();
			AssemblyEntry entry;
			if (!entries.TryGetValue(name, out entry))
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
			resolving = false;
		}
		return result;
	}

	private static void EnsureEntries()
	{
		// Double-checked: the unlocked test skips the lock once built, and the second test under
		// the lock stops two threads from both building the map.
		if (entries == null)
		{
			lock (ownAssembly)
			{
				if (entries == null)
				{
					// Groups are separated by ':' and parts by '|'. The first part is the assembly
					// name and each later part is a key for it. For example "A|x|y:B|z" maps x and
					// y to one entry for A, and z to an entry for B. A group with no '|' adds no
					// key. A repeated key makes Dictionary.Add throw.
					string data = StringTable.Get(1770914981);
					string[] items = data.Split(new char[] { ':' });
					Dictionary<string, AssemblyEntry> map = new Dictionary<string, AssemblyEntry>(8, StringComparer.Ordinal);
					for (int index = 0; index != items.Length; index++)
					{
						string[] parts = items[index].Split(new char[] { '|' });
						AssemblyEntry entry = new AssemblyEntry(parts[0]);
						for (int i = 1; i != parts.Length; i++)
						{
							map.Add(parts[i], entry);
						}
					}
					entries = map;
				}
			}
		}
	}

	private sealed partial class AssemblyEntry
	{
		private readonly string name;

		private volatile Assembly assembly;

		internal AssemblyEntry(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Prefers an assembly from the embedded loader; only when that returns null is the name
		/// passed to Assembly.Load.
		/// </summary>
		private static Assembly LoadAssembly(string name)
		{
			Assembly loaded = EmbeddedAssemblyLoader.LoadAssembly(name);
			if (loaded != null)
			{
				return loaded;
			}
			return Assembly.Load(name);
		}
	}
}
