using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Class providing run-time resolution of shared application libraries.
/// </summary>
internal static class AssemblyResolver
{
	static readonly Assembly thisAssembly;
	/// <summary>
	/// The field is volatile so that the null check outside the lock sees a dictionary that has
	/// been fully built.
	/// </summary>
	static volatile Dictionary<String, AssemblyEntry> assemblyDict;
	/// <summary>
	/// isLoading is per thread, so one thread's load does not suppress resolution on another
	/// thread.
	/// </summary>
	[ThreadStatic]
	static bool isLoading;

	static AssemblyResolver()
	{
		thisAssembly = typeof(AssemblyResolver).Assembly;
	}

	internal static void RegisterResolver()
	{
		// The handler is attached to ResourceResolve, not AssemblyResolve, so it runs only for
		// resource lookups.
		AppDomain.CurrentDomain.ResourceResolve += OnResolveAssembly;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static Assembly OnResolveAssembly(Object sender, ResolveEventArgs e)
	{
		// Returning null lets other handlers or the default probing deal with requests from other
		// assemblies.
		if (e.RequestingAssembly != AssemblyResolver.thisAssembly)		// only interested if it's the code in this assembly.
			return null;
		if (isLoading)					// don't process any recursive calls
			return null;

		return loadAssembly(e.Name);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static Assembly loadAssembly(String assemblyName)
	{
		isLoading = true;

		try
		{
			prepareAssemblyDict();

			if (!assemblyDict.TryGetValue(assemblyName, out AssemblyEntry entry))			// Quay trở lại để sử dụng sự kiện phân giải mặc định
				return null;

			return entry.GetAssembly();
		}
		finally
		{
			// The flag is cleared in finally so that a failed load does not block later resolution
			// on this thread.
			isLoading = false;
		}
	}


	static void prepareAssemblyDict()
	{
		if (assemblyDict == null)
		{
			lock (thisAssembly)										// ensure multiple threads don't collide while initialising
			{
				if (assemblyDict == null)
				{
					// List of all the assemblies to be dynamically located.  The format is:
					//		file-name1  |  assembly-name1  |  assembly-name2 : file-name2 | assembly-name3.
					const string AssemblyList = "VehicleStatusManager|AddTelegramDescriptions:BitConv";

					// Each ':' group is one file; within a group, the first '|' field is the file
					// and the remaining fields are the names it serves. Here one entry serves
					// "AddTelegramDescriptions", and the "BitConv" group serves no names.
					String[] assemblies = AssemblyList.Split(':');

					// Keys are compared ordinally, so the requested name must match the listed
					// name exactly, including case.
					var dict = new Dictionary<String, AssemblyEntry>(12, StringComparer.Ordinal);

					foreach (String group in assemblies)
					{
						String[] entries = group.Split('|');
						var entry = new AssemblyEntry(entries[0]);			// file name
						for (int i = 1; i != entries.Length; ++i)			// assembly names served by this file
						{
							// Add throws if a name is listed twice.
							dict.Add(entries[i], entry);
						}
					}

					assemblyDict = dict;
				}
			}
		}
	}


	sealed class AssemblyEntry					// bundle of a file name and the assembly loaded from it
	{
		readonly String filePath;
		volatile Assembly assembly;

		internal AssemblyEntry(String filePath)
		{
			this.filePath = filePath;
		}

		internal Assembly GetAssembly()
		{
			// The loaded assembly is never stored in the field, so every call loads again.
			return assembly ?? loadAssembly(this.filePath);
		}


		static Assembly loadAssembly(String filePath)
		{
			Assembly result = AssemblyLocator.LoadRuntimeAssembly(filePath);
			if (result == null)
				result = Assembly.Load(filePath);								// fallback

			return result;
		}
	}
}
