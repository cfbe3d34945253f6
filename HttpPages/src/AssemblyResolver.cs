/*
 * Answers the domain's resource-resolve requests made by its own assembly by looking up the
 * requested name in a table that maps names to lazily held assemblies. RegisterResolver must run
 * first to subscribe the handler. The table is built on the first lookup from one string-table
 * entry, under a lock with a double null check, and is then published through a volatile field. A
 * thread-static flag stops the handler from re-entering on a thread that is already resolving.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class AssemblyResolver
{
	private static readonly Assembly ownAssembly;

	private static volatile Dictionary<string, AssemblyHolder> assemblies;

	/// <summary>
	/// Per thread, so a resolve that raises ResourceResolve again on the same thread gets null
	/// instead of recursing, while other threads can still resolve.
	/// </summary>
	[ThreadStatic]
	private static bool resolving;

	static AssemblyResolver()
	{
		AssemblyResolver.ownAssembly = typeof(AssemblyResolver).Assembly;
	}

	internal static void RegisterResolver()
	{
		AppDomain.CurrentDomain.ResourceResolve += AssemblyResolver.OnResourceResolve;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
	{
		// Requests from any other assembly get null, which leaves them to other handlers.
		if (args.RequestingAssembly != AssemblyResolver.ownAssembly)
		{
			return null;
		}
		if (AssemblyResolver.resolving)
		{
			return null;
		}
		return AssemblyResolver.Resolve(args.Name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly Resolve(string name)
	{
		Assembly result;
		try
		{
			// Cleared in finally, so a throwing lookup does not leave this thread unable to
			// resolve again.
			AssemblyResolver.resolving = true;
			AssemblyResolver.EnsureAssemblies();
			AssemblyHolder holder;
			// Names match ordinally and case-sensitively, and an unknown name yields null.
			if (!AssemblyResolver.assemblies.TryGetValue(name, out holder))
			{
				result = null;
			}
			else
			{
				result = holder.GetAssembly();
			}
		}
		finally
		{
			AssemblyResolver.resolving = false;
		}
		return result;
	}

	private static void EnsureAssemblies()
	{
		if (AssemblyResolver.assemblies == null)
		{
			lock (AssemblyResolver.ownAssembly)
			{
				if (AssemblyResolver.assemblies == null)
				{
					// The entry is a colon-separated list of groups. Each group is bar-separated:
					// first the assembly name, then the names that map to it. For "A|x|y:B|z", x
					// and y share one holder for A, and z maps to B.
					string[] array = EmbeddedStringTable.GetString(303068094).Split(new char[]
					{
						':'
					});
					Dictionary<string, AssemblyHolder> dictionary = new Dictionary<string, AssemblyHolder>(65, StringComparer.Ordinal);
					for (int i = 0; i < array.Length; i++)
					{
						string[] array2 = array[i].Split(new char[]
						{
							'|'
						});
						AssemblyHolder holder = new AssemblyHolder(array2[0]);
						for (int num = 1; num != array2.Length; num++)
						{
							// Add throws when a name appears twice, so the whole build fails
							// instead of keeping either holder.
							dictionary.Add(array2[num], holder);
						}
					}
					// Assigned only after the table is full, so readers that skip the lock never
					// see a partial table.
					AssemblyResolver.assemblies = dictionary;
				}
			}
		}
	}

	private sealed partial class AssemblyHolder
	{
		private readonly string name;

		private volatile Assembly loadedAssembly;

		internal AssemblyHolder(string name)
		{
			this.name = name;
		}

		private static Assembly Load(string name)
		{
			Assembly assembly = AssemblyLoader.LoadAssembly(name);
			if (assembly == null)
			{
				assembly = Assembly.Load(name);
			}
			return assembly;
		}
	}
}
