extern alias TE;
using System;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Variables;
using TE::TetraEvents.Gui;
using TE::TetraEvents.Prefs;
using TE::TetraEvents.Provider;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;
using TetraInput;
using TetraInput.Models;
using Tests.P007_TetraInput;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P001_TetraEvents {
	/// <summary>The TETRA alarm actions as the program joins them: the plug-in's event monitor adds the providers, the
	/// alarm plug-in (028) runs them, 007's source is connected to the radio stand-in (<see cref="Tetra.Connect"/>).</summary>
	public class TetraEventsTests {
		private static T Provider<T>() => ActionProviders.GetProviders().OfType<T>().Single();

		/// <summary>Queues an alarm that has the action, with the variables an alarm carries.</summary>
		private static void Fire(IActionSettings action) {
			AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
			alarm.SetDescription("Fire");
			alarm.GetActions().Add(action);
			TelegramsEventsPlugin.GetInstance().EnqueueAlarm(alarm, new AlarmEventArgs(alarm, new object[] { new RootContainerVariablesCollection(null, DateTime.Now, "Brand", "K1") }));
		}

		/// <summary>The send-SDS action, set up in its dialog (recipients and text with variables), fires through the
		/// alarm engine: the radio gets the SDS for each recipient with the variables filled in.</summary>
		[Fact]
		public void SdsActionSendsTheTextWithTheAlarmsVariablesToItsRecipients() {
			using (var host = TestHost.Create(true))
			using (var radio = Tetra.Radio())
			using (var source = Tetra.Connect(host.Plugins.OfType<TetraInputPlugin>().Single(), radio)) {
				var provider = Provider<TetraSdsActionProvider>();
				var action = (SendSDSActionConfiguration)((IActionProvider)provider).CreateAction(null);
				Ui.Show<TetraSdsActionDlg, DialogResult>(() => ((IActionProvider)provider).EditAction(action), d => {
					d.SourceCombo.SelectedIndex = 0;
					d.RecipientsBox.Text = "1234567, 7654321";
					d.MessageTypeCombo.SelectedItem = SDS_MESSAGE_TYPE.SIMPLE_MESSAGE; // a text with transport layer waits for the radio's report (blocked, 007)
					d.MessageText.Text = "%meldung% %kanal%";
					d.AcceptButton.PerformClick();
				});
				Assert.Equal(source.Id, action.SourceId);
				Fire(action);
				Assert.True(radio.WaitFor("AT+CMGS=07654321,", 20000), string.Join(" | ", radio.Commands));
				Assert.Contains(radio.Commands, c => c.StartsWith("AT+CMGS=01234567,"));
				Assert.True(Alarms.Until(() => radio.SdsData.Count == 2));
				Assert.All(radio.SdsData, d => Assert.EndsWith("4272616E64204B31", d)); // "Brand K1"
			}
		}

		/// <summary>An alarm's TETRA actions, set up in their dialogs, are there after a restart with their settings (their
		/// sections keep the provider id under the key the alarm reads it by).</summary>
		[Fact]
		public void AlarmsTetraActionsAreKeptAcrossARestart() {
			using (var host = TestHost.Create(true))
			using (var radio = Tetra.Radio())
			using (var source = Tetra.Connect(host.Plugins.OfType<TetraInputPlugin>().Single(), radio)) {
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
				var sds = (SendSDSActionConfiguration)((IActionProvider)Provider<TetraSdsActionProvider>()).CreateAction(alarm);
				Ui.Show<TetraSdsActionDlg, DialogResult>(() => ((IActionProvider)Provider<TetraSdsActionProvider>()).EditAction(sds), d => {
					d.SourceCombo.SelectedIndex = 0;
					d.RecipientsBox.Text = "1234567";
					d.MessageText.Text = "Alarm";
					d.AcceptButton.PerformClick();
				});
				var group = (ControlDeviceActionConfiguration)((IActionProvider)Provider<ControlDeviceActionProvider>()).CreateAction(alarm);
				Ui.Show<ControlDeviceDlg, DialogResult>(() => ((IActionProvider)Provider<ControlDeviceActionProvider>()).EditAction(group), d => {
					d.SourceCombo.SelectedIndex = 0;
					d.GroupBox.Text = "2620011234567";
					d.AcceptButton.PerformClick();
				});
				alarm.GetActions().Add(sds);
				alarm.GetActions().Add(group);
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				var actions = Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetActions();
				var sds = actions.OfType<SendSDSActionConfiguration>().Single();
				Assert.Equal(new[] { "1234567" }, sds.Recipients);
				Assert.Equal("Alarm", sds.Message);
				Assert.Equal("2620011234567", actions.OfType<ControlDeviceActionConfiguration>().Single().Gtsi);
			}
		}

		/// <summary>The switch-group action, set up in its dialog, fires through the alarm engine and sends the device's
		/// group selection; the command is a hidden text (007: 444651823, 444650334), so it reaches the radio as its
		/// stand-in, the radio refuses it and the action reports the failure on the host.</summary>
		[Fact]
		public void SwitchGroupActionSendsTheGroupSelectionToTheRadio() {
			using (var host = TestHost.Create(true))
			using (var radio = Tetra.Radio())
			using (var source = Tetra.Connect(host.Plugins.OfType<TetraInputPlugin>().Single(), radio)) {
				var provider = Provider<ControlDeviceActionProvider>();
				var action = (ControlDeviceActionConfiguration)((IActionProvider)provider).CreateAction(null);
				Ui.Show<ControlDeviceDlg, DialogResult>(() => ((IActionProvider)provider).EditAction(action), d => {
					d.SourceCombo.SelectedIndex = 0;
					d.EnabledBox.Checked = true;
					d.GroupBox.Text = "2620011234567";
					d.AcceptButton.PerformClick();
				});
				int before = radio.Commands.Count;
				Fire(action);
				Assert.True(Alarms.Until(() => host.MainForm.ConsoleOutput.Text.Contains("Fehler beim Wecheln der Tetra-Rufgruppe"), 20), host.MainForm.ConsoleOutput.Text);
				Assert.Contains(radio.Commands.Skip(before), c => c.StartsWith("S444651823")); // the group select command's stand-in
			}
		}
	}
}
