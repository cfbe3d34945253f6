using System.IO;
using System.Linq;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using TetraInput;
using TetraInput.Models;
using Xunit;

namespace Tests.P007_TetraInput {
	public class PluginTests {
		/// <summary>The start joins the source provider, the talking processor and the config page; without a licence
		/// the limit is 0: a stored source is not loaded and no new one is made.</summary>
		[Fact]
		public void StartJoinsProviderTalkingProcessorAndPage_AndTheLicenceLimitRefusesSources() {
			using (var host = TestHost.Create(false)) {
				var stored = host.Settings.GetSection("TetraInput").AddSection("Favourites");
				stored.Write("Num", 1);
				stored.AddSection("Item0").Write("PortMask", "COM3");
				var plugin = Tetra.StartPlugin(host);

				var telegrams = host.GetEventProcessor<ITelegramEventProcessor>(null);
				Assert.Contains(telegrams.Provider.ToArray(), p => p is TelegramInputProvider);
				Assert.Contains(host.ConfigPages, page => page.Item3 is TetraPortSettingsControl);
				Assert.NotNull(host.GetEventProcessor<TalkingEventProcessor>(null));
				Assert.Empty(TetraInputPlugin.Ports);
				Assert.Throws<BosMonInternalException>(() => plugin.Session.CreateSource());
				plugin.StopPlugin();
			}
		}

		/// <summary>Stored lists read back: the radio's group list in its file (as it was saved) and a source's recent
		/// groups across a restart.</summary>
		[Fact]
		public void TheSavedGroupListAndTheRecentGroupsReadBack() {
			string file = Path.GetTempFileName();
			try {
				File.WriteAllText(file, ",,,,,0,1,North,1001,Fire\n,,,,,0,1,North,1002,Rescue\n");
				GroupDirectory.WriteCsv(file, GroupDirectory.ReadCsv(file));
				Assert.Equal(new[] { "Fire", "Rescue" }, GroupDirectory.ReadCsv(file).GroupsTree["1"].Groups.Values.Select(g => g.Name));
			} finally {
				File.Delete(file);
			}
			using (var host = TestHost.Create(false)) {
				new BosMonSettings(host.Settings.GetSection("Source")).SetGssiList(new[] { new GssiAndMode(OPERATION_MODE.TMO, "1001"), new GssiAndMode(OPERATION_MODE.DMO, "1002") });
			}
			using (var host = TestHost.Create(false, keepSettings: true)) {
				Assert.Equal(new[] { "TMO:1001", "DMO:1002" }, new BosMonSettings(host.Settings.GetSection("Source")).GetGssiList().Select(g => g.Mode + ":" + g.Gssi));
			}
		}

		/// <summary>Licence data that is missing or unreadable gives a limit of 0.</summary>
		[Fact]
		public void MissingOrUnreadableLicenceDataGivesNoSources() {
			Assert.Equal(0, TetraInputSession.ParseLimits(null).Index);
			Assert.Equal(0, TetraInputSession.ParseLimits("bm90IGpzb24=").Index);
		}
	}
}
