/*
 * Plugin configuration bound to a storage that adds no settings of its own; reading and writing
 * defer entirely to the base class.
 */
using BosMon.Data;
using BosMon.Prefs;

using TetraInput;

namespace TetraInput.Prefs
{
	internal class PluginConfiguration : BosMonConfiguration
	{
		public PluginConfiguration(IBosMonConfigurationStorage storage)
			: base(storage)
		{ }

		public override void ReadConfiguration()
		{
			base.ReadConfiguration();
		}

		public override void WriteConfiguration()
		{
			base.WriteConfiguration();
		}
	}
}
