using System;
using System.Collections.Generic;
using System.IO;
using BosMon.Data;
using BosMon.Exceptions;
using StandInHost;

namespace Tests {
	/// <summary>Creates host stand-ins the way the program does; all hosts of the test run share one settings folder.</summary>
	public static class TestHost {
		public static readonly string AppData = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
		public static readonly string PluginFolder = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>A host; with <paramref name="loadPlugins"/> it loads and starts every plug-in beside the tests.
		/// It starts from empty settings unless <paramref name="keepSettings"/> (a restart of the program); <paramref name="beforeStart"/>
		/// gives it what the host stand-in lacks before the plug-ins load.</summary>
		public static HostApplication Create(bool loadPlugins, bool keepSettings = false, Action<HostApplication> beforeStart = null) {
			if (!keepSettings) {
				File.Delete(Path.Combine(Directory.CreateDirectory(AppData).FullName, "settings.xml"));
			}
			// a new program starts with an empty process-wide source list: the plug-ins of earlier hosts leave theirs behind
			try {
				var sources = MonitoredSourcesManager.GetInstance().Sources;
				var left = new List<IMonitoredSource>();
				foreach (IMonitoredSource s in sources)
					left.Add(s);
				left.ForEach(s => sources.Remove(s));
			} catch (BosMonIllegalStateException) {
				// no host made yet
			}
			string folder = loadPlugins ? PluginFolder : Directory.CreateDirectory(Path.Combine(AppData, "no-plugins")).FullName;
			HostApplication host = new HostApplication(folder, AppData);
			beforeStart?.Invoke(host);
			host.Start();
			return host;
		}
	}
}
