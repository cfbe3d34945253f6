using System;
using System.Reflection;
using System.Threading;
using BosMon.Plugins;
using StandInHost;
using StandInRadio;
using TetraInput;

namespace Tests.P007_TetraInput {
	/// <summary>Starts the TETRA plug-in as the host does and drives its sources past the gates.</summary>
	internal static class Tetra {
		/// <summary>The plug-in, initialized and started on <paramref name="host"/> (not licensed).</summary>
		public static TetraInputPlugin StartPlugin(HostApplication host) {
			var plugin = new TetraInputPlugin { PluginHost = host, ConfigurationStorage = host.Settings.GetSection("TetraInput"), LicenseInformation = HostApplication.NotLicensed.Instance };
			plugin.InitializePlugin();
			plugin.StartPlugin();
			return plugin;
		}

		/// <summary>The radio stand-in, speaking the plug-in's line end (a hidden text) and answering its version query (a
		/// hidden command and reply prefix, without which the device restarts instead of starting).</summary>
		public static TetraRadio Radio() {
			var radio = new TetraRadio("S444649902");
			radio.Answers["S444652523"] = new[] { "S4446524461.2.3", "OK" };
			return radio;
		}

		/// <summary>
		/// A source the licence limit would refuse, connected to the radio stand-in: as its start does, but the connection
		/// text (hidden prefixes) and the line encoding (hidden name) are skipped: TCP to the radio on loopback, default encoding.
		/// </summary>
		public static TetraSource Connect(TetraInputPlugin plugin, TetraRadio radio) {
			var source = new TetraSource(plugin.Session, new BosMonSettings());
			var started = new ManualResetEventSlim();
			source.GetDevice().AddStarted((s, e) => started.Set());
			Call(typeof(TetraSource), source, "CreateMonitoredSource");
			Call(typeof(TetraSource), source, "CreateStatusLabel");
			Call(typeof(ConnectionBase), source, "OpenTcp", "127.0.0.1:" + radio.Port);
			if (!started.Wait(20000)) {
				throw new TimeoutException("device did not start; the radio got: " + string.Join(" | ", radio.Commands));
			}
			return source;
		}

		private static void Call(Type type, object target, string method, params object[] args) {
			type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}
	}
}
