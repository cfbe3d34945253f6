/*
 * Answers AppDomain resolve requests made by this assembly from a name map built on first use.
 * Register hooks the handler. Each request from this assembly goes through LoadResource, which
 * builds the map, looks up the requested name and asks the matching AssemblyEntry to load it. A
 * thread-static flag keeps nested requests on the same thread from re-entering the lookup.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

static partial class EmbeddedAssemblyResolver {

	private static readonly Assembly ourAssembly = typeof(EmbeddedAssemblyResolver).Assembly;

	internal static void Register() {
		AppDomain.CurrentDomain.ResourceResolve += OnAssemblyResolve;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs e) {
		// Returning null leaves requests from other assemblies to other handlers.
		if (e.RequestingAssembly != ourAssembly) {
			return null;
		}
		if (__recurseCheck) {
			return null;
		}
		return LoadResource(e.Name);
	}

	[ThreadStatic]
	private static bool __recurseCheck;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly LoadResource(string requestedAssemblyName) {
		Assembly result;
		try {
			// While the flag is set, any resolve raised on this thread during map building or
			// loading returns null instead of recursing; finally clears it even when loading
			// throws.
			__recurseCheck = true;
			LoadMap();
			if (!__map.TryGetValue(requestedAssemblyName, out var info)) {
				return null;
			}
			result = info.LoadAssembly();
		}
		finally {
			__recurseCheck = false;
		}
		return result;
	}

	private static volatile System.Collections.Generic.Dictionary<string, AssemblyEntry> __map;

	/// <summary>
	/// Double-checked locking: the volatile field lets later calls skip the lock, and the second
	/// check inside stops two threads from both building the map.
	/// </summary>
	private static void LoadMap() {
		if (__map != null) return;
		lock (ourAssembly) {
			if (__map == null) {
				string keys = "Utf8String:TetraUI.TechnikFunkV3Gsv3:TetraUI.HttpInterfaceV3Gsv3:TetraUI.CellSelectionServerGsv3";
				string[] list = keys.Split(':');
				var map = new System.Collections.Generic.Dictionary<string, AssemblyEntry>(20,  System.StringComparer.Ordinal);
				for (int n = 0; n < list.Length; n++) {
					var entry = list[n];
					// Each colon-separated entry is split on '|'. The first field becomes the
					// entry's thumbprint and every further field is a name key for that same
					// entry; Add throws on a duplicate key.
					var tabs = entry.Split('|');
					var info = new AssemblyEntry(tabs[0]);
					for (int k = 1; k < tabs.Length; k++) {
						var key = tabs[k];
						map.Add(key, info);
					}
				}
				__map = map;
			}
		}
	}

	private sealed partial class AssemblyEntry {

		private readonly string __thumbprint;
		private volatile Assembly __loadedAssembly;

		internal AssemblyEntry(string thumbprint) {
			__thumbprint = thumbprint;
		}

		/// <summary>
		/// Prefers an assembly supplied by DllOverrides and falls back to a normal Assembly.Load by
		/// name.
		/// </summary>
		private static Assembly LoadAssembly(string resourceName) {
			var assembly = DllOverrides.GetAssembly(resourceName);
			if (assembly != null) {
				return assembly;
			}
			assembly = Assembly.Load(resourceName);
			return assembly;
		}
	}

}
