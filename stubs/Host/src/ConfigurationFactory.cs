// Stand-in for the host program (the original is missing): the settings-store factory parts use for files of their own.
using System.IO;

using BosMon;
using BosMon.Prefs;

namespace StandInHost {
	/// <summary>Opens a settings store over an XML file (of every type: the stand-in has one format).</summary>
	public class ConfigurationFactory : IBosMonConfigurationFactory {
		public IBosMonConfigurationStorage CreateStorage(string type, string name) {
			return CreateStorage(type, Path.Combine(BosMonEnvironment.AppDataPath, name + ".xml"), name);
		}

		public IBosMonConfigurationStorage CreateStorage(string type, string fileName, string name) {
			return new XmlConfigurationStorage(fileName);
		}
	}
}
