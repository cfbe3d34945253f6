using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Prefs;
using FmsStatusStorage;
using FmsStatusStorage.Events;
using Xunit;

namespace Tests.P006_FmsStatusStorage {
	public class FmsStatusStorageTests {
		private static ITelegramEventProcessor Telegrams(StandInHost.HostApplication host) {
			return host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");
		}

		private static void Send(StandInHost.HostApplication host, long timestamp, byte status, byte info) {
			Telegrams(host).NewEvent(host, new TelegramEventArgs(new FmsTelegram(timestamp, "12345678", status, info, 0u, 0, string.Empty)));
		}

		/// <summary>FMS telegrams set the vehicle's status in their direction (info 0 from, 2 to the vehicle) and raise the
		/// change event; a repeat of the same status raises nothing.</summary>
		[Fact]
		public void FmsTelegramsSetTheStatusPerVehicleAndDirection() {
			using (var host = TestHost.Create(true)) {
				IFmsStatusEventProcessor processor = host.GetEventProcessor<IFmsStatusEventProcessor>("StatusChangeEvent");
				int changes = 0;
				processor.StatusChangedEvent += (s, e) => changes++;
				Send(host, DateTime.Now.Ticks, 3, 0);
				Send(host, DateTime.Now.Ticks, 3, 0);
				Send(host, DateTime.Now.Ticks, 9, 2);

				IFmsStatus vehicle = processor.GetStatus("12345678");
				Assert.Equal(3, vehicle.Status1.Status);
				Assert.Equal(9, vehicle.Status2.Status);
				Assert.Equal(2, changes);
				Assert.Equal(new[] { "1", "2", "34", "5678" }, new[] { vehicle.Bos, vehicle.Lkz, vehicle.Okz, vehicle.Fzg });
			}
		}

		/// <summary>With the no-response check and the report on (settings file), a status older than the interval falls back
		/// to the no-response status (the page's hidden test button wakes the check), and that change is sent on as an FMS
		/// telegram of the configured source. A vehicle whose status is on the exempt list keeps it.</summary>
		[Fact]
		public void SilentVehicleGetsTheNoResponseStatusWhichIsSentOn() {
			using (var first = TestHost.Create(true)) {
				IBosMonConfigurationStorage settings = first.Plugins.OfType<FmsStatusStoragePlugin>().Single().ConfigurationStorage;
				settings.Write("EnableCheckForMissingDataAgain", true);
				settings.Write("ExecuteOnce", true);
				settings.Write("TimerInterval", 77);
				settings.Write("UpdateCorrectStateForEvents", 1);
				settings.Write("ExcludeAddressesList", "4");
			}
			using (var host = TestHost.Create(true, true)) {
				FmsTelegram sent = null;
				ManualResetEvent done = new ManualResetEvent(false);
				Telegrams(host).TelegramEvent += (s, e) => {
					if (e.Telegram.SourceId == 77) {
						sent = (FmsTelegram)e.Telegram;
						done.Set();
					}
				};
				Telegrams(host).NewEvent(host, new TelegramEventArgs(new FmsTelegram(DateTime.Now.AddMinutes(-2).Ticks, "12345679", 4, 0, 0u, 0, string.Empty)));
				Send(host, DateTime.Now.AddMinutes(-2).Ticks, 3, 0);

				UserControl page = host.ConfigPages.Single(p => p.Item3.GetType().Name == "ReceiverSettingsPanel").Item3;
				((BosMon.Gui.IPreferencesUserControl)page).LoadSettings();
				Button test = (Button)page.GetType().GetField("m_btnTestRefresh", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
				typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(test, new object[] { EventArgs.Empty });

				Assert.True(done.WaitOne(5000));
				IFmsStatusEventProcessor processor = host.GetEventProcessor<IFmsStatusEventProcessor>("StatusChangeEvent");
				Assert.Equal(2, processor.GetStatus("12345678").Status1.Status);
				Assert.Equal(4, processor.GetStatus("12345679").Status1.Status);
				Assert.Equal("12345678", sent.Address);
				Assert.Equal(2, sent.Status);
			}
		}

		[Fact(Skip = "blocked: the status table's SQL (create S579937405, select S579937899, update S579937512, insert S579938168, ...) and its column names (S579937985 ...) are hidden texts")]
		public void StoredStatusesReload() {
		}
	}
}
