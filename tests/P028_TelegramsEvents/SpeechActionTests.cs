using System.Linq;
using System.Speech.Synthesis;
using System.Windows.Forms;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	/// <summary>The speech action (id 11) against the System.Speech stand-in.</summary>
	public class SpeechActionTests {
		[Fact]
		public void SpeechActionMadeInItsDialogSpeaksTheAlarmTextOnceInTheChosenVoice() {
			string voice = new SpeechSynthesizer().GetInstalledVoices()[0].VoiceInfo.Name;
			using (var host = CountingProvider.Start(out _)) {
				EditorTests.Steps(() => EditorTests.Item(host).PerformClick(),
					f => EditorTests.NewAlarmAddingAnAction(f, "Spoken"),
					f => f is ActionPickerDialog && EditorTests.Pick(f, 11),
					f => {
						if (!(f is VoiceSettingsForm)) return false;
						Ui.Get<ComboBox>(f, "voicesComboBox").SelectedIndex = 0;
						Ui.Get<TextBox>(f, "messageTextBox").Text = "Alarm auf %kanal%";
						((Button)f.AcceptButton).PerformClick();
						return true;
					},
					f => f.GetType().Name == "AlarmsEditorForm" && EditorTests.Click(f, "tsbClose"));
				int before = SpeechSynthesizer.Spoken.Length;
				var provider = Alarms.Controller.FindActionProvider(11);
				ActionTests.Fire(Alarms.Controller.GetAlarmSettingsStore().GetSections().Single());
				// spoken, and the queue's tick handler off again once it is empty
				Assert.True(Alarms.Until(() => SpeechSynthesizer.Spoken.Length > before
					&& !(bool)typeof(SpeechActionProvider).GetField("handlerAttached", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(provider), 10));
				System.Threading.Thread.Sleep(500);
				Prompt spoken = SpeechSynthesizer.Spoken.Skip(before).Single();
				Assert.Equal(new[] { voice, "Alarm auf Channel" }, new[] { spoken.Voice, spoken.Text });
			}
		}
	}
}
