/*
 * Answers the current AppDomain's ResourceResolve requests, but only those whose requesting
 * assembly contains this class. The first such request builds a name-to-entry map once from a
 * manifest string. The requested name is then looked up and its entry supplies the assembly, while
 * unknown names yield null. A thread-local flag makes nested requests on the same thread return
 * null while a lookup runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class AssemblyResolver
{
	static readonly Assembly
		s_parentAssembly = typeof(AssemblyResolver).Assembly;
	/// <summary>
	/// Null until LoadMap publishes the finished map; volatile so the unlocked check sees a fully
	/// built dictionary.
	/// </summary>
	static volatile Dictionary<string, AssemblyEntry> s_items;
	[ThreadStatic] static bool s_isResolving;
	static AssemblyResolver()
	{
	}
	internal static void RegisterResolveHandler()
	{
		AppDomain.CurrentDomain.ResourceResolve += ResourceResolveHandler;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly ResourceResolveHandler(object sender, ResolveEventArgs e)
	{
		if (!ReferenceEquals(s_parentAssembly, e.RequestingAssembly))
			return (null);
		if (s_isResolving)
			return (null);
		return (Resolve(e.Name));
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly Resolve(string assemblyName)
	{
		Assembly assembly;
		s_isResolving = true;
		try
		{
			LoadMap();
			AssemblyEntry entry;
			if (!s_items.TryGetValue(assemblyName, out entry))
			{
				assembly = (null);
			}
			else
			{
				assembly = (entry.GetAssembly());
			}
		}
		finally
		{
			s_isResolving = false;
		}

		return (assembly);
	}
	private static void LoadMap()
	{
		if (s_items != null)
			return;
		lock (s_parentAssembly)
		{
			if (s_items != null)
				return;

			string data = new AssemblyResource.Manifest().Value;
			// Entries are separated by ':' and, within one, '|' separates a resource name from the
			// assembly names it serves: "r|a|b" maps a and b to one shared entry for r. A name
			// repeated anywhere makes Add throw.
			string[] templates = data.Split(':');
			Dictionary<string, AssemblyEntry> items = new Dictionary<string, AssemblyEntry>(capacity: 6, comparer: StringComparer.Ordinal);
			for (int index = 0; index < templates.Length; index++)
			{
				string template = templates[index];
				string[] names = template.Split('|');
				AssemblyEntry entry = new AssemblyEntry(names[0]);
				for (int j = 1; j != names.Length; j++)
				{
					string name = names[j];
					items.Add(name, entry);

				}
			}
			s_items = (items);
		}
	}
	private sealed partial class AssemblyEntry
	{
		private readonly
			string m_resourceName;
		private volatile
			Assembly m_assembly;
		internal AssemblyEntry(string resource)
		{
			m_resourceName = (resource);
		}
		private static Assembly LoadAssembly(string resourceName)
		{
			Assembly assembly;
			assembly = AssemblyLoader.ReadFromResource(resourceName);
			if (assembly == null)
			{
				assembly = Assembly.Load(resourceName);
			}
			return (assembly);
		}
	}
}
