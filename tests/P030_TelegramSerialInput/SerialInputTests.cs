extern alias TSI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using PelneNor.Gui;
using PelneNor.TelegramGrouping;
using SerialReceiverStandIn;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P030_TelegramSerialInput {
	/// <summary>The serial input's sources made through their providers on the host's telegram processor, reading the
	/// receiver stand-in over TCP loopback.</summary>
	public class SerialInputTests {
		private static ITelegramEventProcessor Processor(StandInHost.HostApplication host) =>
			host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");

		private static List<PocsagTelegram> Collect(ITelegramEventProcessor processor) {
			var got = new List<PocsagTelegram>();
			processor.TelegramEvent += (s, e) => { if (e.Telegram is PocsagTelegram p) lock (got) got.Add(p); };
			return got;
		}

		/// <summary>Deletes the source as the source list does.</summary>
		private static void Delete(ITelegramSource source) => source.Provider.DeleteSettings(source);

		private static void WaitFor(Func<bool> condition) {
			for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
		}

		/// <summary>A status source (its provider's new source) on the receiver, with one alarm list entry; started.</summary>
		private static TSI::TelegramSource StatusSource(StandInHost.HostApplication host, Receiver receiver) {
			var source = (TSI::TelegramSource)Processor(host).Provider.OfType<TSI::StatusInputProvider>().Single().CreateSettings();
			TSI::BasicSettings settings = source.GetSourceConfig();
			settings.HostAddress = receiver.PortName;
			settings.GetAlarmListDictionary().Add("1234567a", "1234567b");
			((TSI::ISettingsHolder)source).Reload();
			((TSI::ISettingsHolder)source).Start();
			Assert.True(receiver.WaitForClient(5000));
			return source;
		}

		[Fact]
		public void StatusSourceDecodesTheMessageLinesOfTheReceiverThroughTheAlarmList() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				TSI::TelegramSource source = StatusSource(host, receiver);
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 0), "1234567c", "not in the list");
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 0), "1234567a", "Einsatz Stra~e"); // German 7-bit: ~ is sharp s
				receiver.SendLines("20261213210000123", "1234567a", "Probealarm"); // a time stamp with milliseconds
				WaitFor(() => got.Count > 1);
				Delete(source);
				Assert.Equal(2, got.Count);
				PocsagTelegram t = got[0];
				Assert.Equal(new[] { "1234567", "b", "Einsatz Stra\u00dfe" }, new[] { t.Address, t.Func, t.Message });
				Assert.Equal(source.Id, t.SourceId);
				Assert.Equal("Probealarm", got[1].Message);
			}
		}

		[Fact]
		public void RepeatedMessageIsMarkedByTheRepeatFilter() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				TSI::TelegramSource source = StatusSource(host, receiver);
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 0), "1234567a", "Probealarm");
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 1), "1234567a", "Probealarm");
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 2), "1234567a", "Einsatz");
				WaitFor(() => got.Count > 2);
				Thread.Sleep(300);
				Delete(source);
				// the repeat is passed on marked as forwarded (036's TelegramFlags.Forwarded, 1)
				Assert.Equal(new[] { "Probealarm", "Probealarm", "Einsatz" }, got.Select(t => t.Message).ToArray());
				Assert.Equal(new[] { false, true, false }, got.Select(t => t.IsFlagSet(1u)).ToArray());
			}
		}

		/// <summary>Adds a receiver source on the host's source list, set up in its options dialog; once the receiver is set
		/// up (debug on).</summary>
		private static TSI::PelneNorSource ReceiverSource(StandInHost.HostApplication host, Receiver receiver, Action<TSI::OptionsForm> more = null) {
			Ui.Show<StandInHost.SourcesDialog, bool>(() => { host.MainForm.ShowSources(); return true; }, list => {
				list.Providers.Items.Cast<ListViewItem>().Single(i => i.Tag is TSI::ReceiverInputProvider).Selected = true;
				Ui.Show<TSI::OptionsForm, bool>(() => { ((Button)list.Controls.Find("Add", true).Single()).PerformClick(); return true; }, dlg => {
					Ui.Get<TextBox>(dlg, "textBoxName").Text = "Empfaenger";
					Ui.Get<ComboBox>(dlg, "comboBoxPort").Text = receiver.PortName;
					Ui.Get<TextBox>(dlg, "textBoxFrequency").Text = (173.255).ToString(); // MHz, in the current culture
					Ui.Get<ComboBox>(dlg, "comboBoxRate").SelectedIndex = 0; // 512 Bd
					more?.Invoke(dlg);
					Ui.Click(dlg, "buttonOk");
				});
				list.Close();
			});
			Assert.True(receiver.WaitForClient(5000));
			WaitFor(() => receiver.Received.Contains("SBD"));
			return Processor(host).Sources.OfType<TSI::PelneNorSource>().Single();
		}

		[Fact]
		public void ReceiverSourceSetsUpTheReceiverAndDecodesItsRawMessages() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				TSI::PelneNorSource source = ReceiverSource(host, receiver);
				Assert.Equal(new[] { "Hallo", "SB", "SI", "F173255", "B0", "X1", "SR", "SBD" }, receiver.Received);
				Assert.Equal(SourceState.Connected, ((ITelegramSource)source).SourceState);
				receiver.SendRaw("7654321", 'C', '1', "Brand B3");
				receiver.SendRaw("7654321", 'D', '2', "function 2 is not shown");
				WaitFor(() => got.Count > 0);
				Thread.Sleep(300);
				Delete(source);
				PocsagTelegram t = Assert.Single(got);
				Assert.Equal(new[] { "7654321", "c", "Brand B3" }, new[] { t.Address, t.Func, t.Message });
			}
		}

		[Fact]
		public void ReceiverSourceWithGroupingSetInItsDialogJoinsTheStopTelegramsText() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				TSI::PelneNorSource source = ReceiverSource(host, receiver, dlg => {
					Ui.Get<CheckBox>(dlg, "checkBoxGrouping").Checked = true;
					Ui.Show<TelegramGroupingDlg, bool>(() => { Ui.Click(dlg, "buttonGrouping"); return true; }, g => {
						var control = Ui.Get<TelegramGroupingControl>(g, "GRP_CONFIG");
						Ui.Get<TextBox>(control, "FLD_STOP_RICS").Text = "1200001";
						Ui.Get<ComboBox>(control, "CBX_FILLUP_MODE").SelectedIndex = 1;
						Ui.Click(g, "BTN_SAVE");
					});
					Ui.Get<CheckBox>(dlg, "checkBoxGrouping").Checked = true; // the dialog's OK set it back to the stored flag
				});
				receiver.SendRaw("1234567", 'C', '1', "Fire ");
				receiver.SendRaw("1200001", 'C', '1', "Street 1");
				WaitFor(() => got.Count > 1);
				Delete(source);
				Assert.Equal(new[] { "1234567:Fire Street 1", "1200001:Street 1" }, got.Select(t => t.Address + ":" + t.Message));
			}
		}

		[Fact]
		public void ReceiverSourceConnectsAgainAfterALostConnectionAndSetsUpTheReceiverAgain() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				TSI::PelneNorSource source = ReceiverSource(host, receiver);
				receiver.Drop();
				Assert.True(receiver.WaitForClient(40000)); // the source waits 30 s before it connects again
				WaitFor(() => receiver.Received.Count(c => c == "SBD") == 2);
				Assert.Equal(2, receiver.Received.Count(c => c == "Hallo"));
				receiver.SendRaw("7654321", 'A', '1', "wieder da");
				WaitFor(() => got.Count > 0);
				Delete(source);
				Assert.Equal("wieder da", Assert.Single(got).Message);
			}
		}

		[Fact]
		public void SecondReceptionBlockGivesATelegramWithTheSerialExtension() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				TSI::PelneNorSource source = ReceiverSource(host, receiver);
				receiver.SendLines("ZVEI10012  Funkgespr.T000034", // header: two averaged values
					"abc def 00000A00000000000+ 7654321B", // entry: level 0x0A (at 12), indicator, capcode, sub-address
					"abc def 00000000000000000|0 | OKAY"); // ends the entry
				WaitFor(() => got.Count > 0);
				Delete(source);
				PocsagTelegram t = Assert.Single(got);
				Assert.Equal(new[] { "7654321", "b" }, new[] { t.Address, t.Func });
				var extension = (TSI::TelegramExtension)t.Extensions[TelegramExtensionManager.GetExtIndex("Extension")];
				Assert.Equal(new[] { 12, 10, 34 }, new[] { extension.GetPrimaryCode(), extension.GetSecondaryCode(), extension.GetTertiaryCode() });
				Assert.True(TelegramExtensionManager.GetInstance().TryGetValue("Extension", out ITelegramExtensionProvider provider));
				using (var form = new Form())
				using (Control editor = provider.GetControl(extension)) {
					form.Controls.Add(editor);
					form.Show(); // the editor shows the codes when it loads
					Assert.Equal(new[] { "12", "10", "34" }, new[] { "headerTextBox", "comPortTextBox", "stopBitTextBox" }.Select(f => Ui.Get<TextBox>(editor, f).Text).ToArray());
				}
			}
		}

		/// <summary>Adds a status source on the host's source list (File > Sources...) and sets it up in its dialog (with
		/// <paramref name="more"/> done in the dialog before OK).</summary>
		private static TSI::TelegramSource AddInSourceList(StandInHost.HostApplication host, Receiver receiver, Action<TSI::GroupingSettingsForm> more = null) {
			Ui.Show<StandInHost.SourcesDialog, bool>(() => { host.MainForm.ShowSources(); return true; }, list => {
				list.Providers.Items.Cast<ListViewItem>().Single(i => i.Tag is TSI::StatusInputProvider).Selected = true;
				Ui.Show<TSI::GroupingSettingsForm, bool>(() => { ((Button)list.Controls.Find("Add", true).Single()).PerformClick(); return true; }, dlg => {
					Ui.Get<TextBox>(dlg, "textBoxName").Text = "Leitstelle";
					Ui.Get<ComboBox>(dlg, "comboBoxPort").Text = receiver.PortName;
					Ui.Get<ComboBox>(dlg, "comboBoxFormat").SelectedIndex = 0;
					more?.Invoke(dlg);
					Ui.Click(dlg, "buttonOk");
				});
				Assert.Equal("Leitstelle (Serial)", Assert.Single(list.Sources.Items.Cast<ListViewItem>()).Text);
				list.Close();
			});
			return Processor(host).Sources.OfType<TSI::TelegramSource>().Single();
		}

		[Fact]
		public void StatusSourceAddedOnTheSourceListIsStartedWithItsSettings() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				TSI::TelegramSource source = AddInSourceList(host, receiver);
				Assert.True(receiver.WaitForClient(5000)); // enabled: restarted with the new port
				source.GetSourceConfig().GetAlarmListDictionary().Add("1234567a", "1234567b");
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 0), "1234567a", "Probealarm");
				WaitFor(() => got.Count > 0);
				Delete(source);
				Assert.Equal("1234567", Assert.Single(got).Address);
				Assert.Empty(Processor(host).Sources.OfType<TSI::TelegramSource>());
			}
		}

		[Fact(Skip = "the line sources' encoding name is a hidden text (StringTable.GetString(-1339908632)): their port cannot be set up")]
		public void SerialLineSourceDecodesTheFramesOfTheReceiver() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				var source = (TSI::MonitoredSourceItem)Processor(host).Provider.OfType<TSI::SerialLineInputProvider>().Single().CreateSettings();
				source.GetConfig().HostAddress = receiver.PortName;
				source.GetConfig().GetAlarmListDictionary().Add("1234567a", "1234567b");
				((TSI::ISettingsHolder)source).Reload();
				((TSI::ISettingsHolder)source).Start();
				Assert.True(receiver.WaitForClient(5000));
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 0), "1234567a", "Probealarm");
				WaitFor(() => got.Count > 0);
				Delete(source);
				Assert.Equal("1234567", Assert.Single(got).Address);
			}
		}

		[Fact]
		public void MonitoredSourceParsesTheReceiversLinesThroughTheAlarmList() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				List<PocsagTelegram> got = Collect(Processor(host));
				var source = (TSI::MonitoredTelegramSource)Processor(host).Provider.OfType<TSI::SettingsInputProvider>().Single().CreateSettings();
				source.GetSourceSettings().HostAddress = receiver.PortName;
				source.GetSourceSettings().GetAlarmListDictionary().Add("1234567a0", "7654321b"); // the address with a 0 appended
				((TSI::ISettingsHolder)source).Reload();
				((TSI::ISettingsHolder)source).Start();
				Assert.True(receiver.WaitForClient(5000));
				receiver.SendLines("13.12.26 21:00:00 1234567a".PadRight(60) + "Probealarm"); // date, address at 18, text at 60
				WaitFor(() => got.Count > 0);
				Delete(source);
				PocsagTelegram t = Assert.Single(got);
				Assert.Equal(new[] { "7654321", "a", "Probealarm" }, new[] { t.Address, t.Func, t.Message });
			}
		}

		[Fact]
		public void LineSourceDecoderTakesATimeStampWithATwoDigitYear() {
			using (var host = TestHost.Create(true)) {
				var source = (TSI::MonitoredSourceItem)Processor(host).Provider.OfType<TSI::SerialLineInputProvider>().Single().CreateSettings();
				source.GetConfig().GetAlarmListDictionary().Add("1234567a", "1234567b");
				TSI::IOutputSink decoder = new TSI::PocsagFrameDecoder(source.GetConfig());
				var got = new List<TelegramEventArgs>();
				decoder.Telegram += (s, e) => got.Add(e);
				foreach (string line in new[] { "2612132100001234", "1234567a", "Probealarm" })
					decoder.SendTestTelegram(line);
				Delete(source);
				Assert.Equal("Probealarm", ((PocsagTelegram)Assert.Single(got).Telegram).Message);
			}
		}

		[Fact(Skip = "the grouping dialog's port pattern is a hidden text (stripped to an empty pattern): it matches every port, so its alarm list button stays disabled")]
		public void AlarmListIsEditedInTheAlarmViewer() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				TSI::TelegramSource source = AddInSourceList(host, receiver, dlg =>
					Ui.Show<TSI::AlarmViewerDlg, bool>(() => { Ui.Click(dlg, "buttonConfigurationProp"); return true; }, viewer => {
						Ui.Get<DataGridView>(viewer, "dataGridView").Rows.Add("1234567a", "1234567b");
						Ui.Click(viewer, "okButton");
					}));
				Assert.Equal("1234567b", source.GetSourceConfig().GetAlarmListDictionary()["1234567a"]);
			}
		}

		[Fact]
		public void LineSourceDialogEditsTheAlarmListAndTheEntryAndItsTestDialogDecodesTelegramsTypedByHand() {
			using (var host = TestHost.Create(true)) {
				Ui.Show<StandInHost.SourcesDialog, bool>(() => { host.MainForm.ShowSources(); return true; }, list => {
					list.Providers.Items.Cast<ListViewItem>().Single(i => i.Tag is TSI::SerialLineInputProvider).Selected = true;
					Ui.Show<TSI::DemodSettingsDialog, bool>(() => { ((Button)list.Controls.Find("Add", true).Single()).PerformClick(); return true; }, dlg => {
						Ui.Get<CheckBox>(dlg, "enabledCheckBox").Checked = true;
						Ui.Show<TSI::AlarmViewerDlg, bool>(() => { Ui.Click(dlg, "alarmsButton"); return true; }, viewer => {
							Ui.Get<DataGridView>(viewer, "dataGridView").Rows.Add("1234567a", "1234567b");
							Ui.Click(viewer, "okButton");
						});
						Ui.Get<CheckBox>(dlg, "timestampCheckBox").Checked = true;
						Ui.Show<TSI::EntryEditDialog, bool>(() => { Ui.Click(dlg, "timestampButton"); return true; }, entry => {
							Ui.Get<TextBox>(entry, "m_PortTextBox").Text = "Zeit";
							Ui.Click(entry, "okButton");
						});
						Assert.Equal("Zeit", Ui.Get<TSI::DecoderSettings>(dlg, "settings").GetLabel());
						Assert.False(Ui.Get<Button>(dlg, "testButton").Visible);
						Ui.Get<ComboBox>(dlg, "sourceComboBox").SelectedIndex = 2; // the simulated source
						Ui.Show<TSI::TelegramMonitorForm, bool>(() => { Ui.Click(dlg, "testButton"); return true; }, monitor => {
							Ui.Get<TextBox>(monitor, "textBox1").Lines = new[] { "20261213210000", "1234567c", "not in the list", "20261213210000", "1234567a", "Probealarm" };
							Ui.Click(monitor, "btnSend");
							Assert.Equal("1234567b", Ui.Get<TextBox>(monitor, "rcvTextBox").Text.Trim()); // the telegram's address and function
							monitor.Close();
						});
						Ui.Click(dlg, "cancelButton");
					});
					list.Close();
				});
				Assert.Empty(Processor(host).Sources.OfType<TSI::MonitoredSourceItem>());
			}
		}

		[Fact]
		public void SourcesAreMadeAgainFromTheSettingsAtTheNextStart() {
			using (var receiver = new Receiver()) {
				using (var host = TestHost.Create(true)) {
					var source = (TSI::TelegramSource)Processor(host).Provider.OfType<TSI::StatusInputProvider>().Single().CreateSettings();
					source.GetSourceConfig().HostAddress = receiver.PortName;
					source.GetSourceConfig().DeviceName = "Leitstelle";
					((IDisposable)source).Dispose(); // out of the host's monitored sources; its settings stay
				}
				using (var host = TestHost.Create(true, keepSettings: true)) {
					var source = Processor(host).Sources.OfType<TSI::TelegramSource>().Single();
					Assert.Equal(new[] { receiver.PortName, "Leitstelle" }, new[] { source.GetSourceConfig().HostAddress, source.GetSourceConfig().DeviceName });
					Assert.True(receiver.WaitForClient(5000)); // enabled: started with the plug-in
					Delete(source);
				}
			}
		}

		[Fact]
		public void StatusSourceKeepsItsIdAndSettingsAndALaterAlarmListEntryAcrossRestarts() {
			using (var receiver = new Receiver()) {
				int id;
				using (var host = TestHost.Create(true)) {
					id = AddInSourceList(host, receiver).Id;
				}
				using (var host = TestHost.Create(true, keepSettings: true)) {
					var source = Processor(host).Sources.OfType<TSI::TelegramSource>().Single();
					Assert.Equal(id, source.Id); // the telegrams' source id
					Assert.Equal(new[] { receiver.PortName, "Leitstelle" }, new[] { source.GetSourceConfig().HostAddress, source.GetSourceConfig().DeviceName });
					source.GetSourceConfig().GetAlarmListDictionary().Add("1234567a", "1234567b");
				}
				using (var host = TestHost.Create(true, keepSettings: true)) {
					var source = Processor(host).Sources.OfType<TSI::TelegramSource>().Single();
					Assert.Equal("1234567b", source.GetSourceConfig().GetAlarmListDictionary()["1234567a"]);
					Delete(source);
				}
			}
		}
	}
}
