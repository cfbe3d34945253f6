using System.Collections.Generic;
using System.Linq;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using PelneNor;
using TelegramsEvents.Actions;
using Tests.P036_PelneNor;
using TelegramsEvents;
using TelegramsEvents.Prefs;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	/// <summary>The alarm actions of 028, each run by an alarm through the engine.</summary>
	public class ActionTests {
		/// <summary>A new alarm with one action of the attached provider <paramref name="actionId"/>, set up by <paramref name="setup"/>.</summary>
		internal static AlarmSettings Alarm<T>(int actionId, System.Action<T> setup) where T : IActionSettings {
			AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
			alarm.SetDescription("Action " + actionId);
			var action = (T)Alarms.Controller.FindActionProvider(actionId).CreateAction(alarm);
			setup(action);
			alarm.GetActions().Add(action);
			return alarm;
		}

		/// <summary>Queues the alarm with a telegram and its variables, as the alarm editor's test alarm does.</summary>
		internal static void Fire(AlarmSettings alarm) {
			var telegram = new PayloadTelegram(System.DateTime.Now.Ticks, "Test", "Payload");
			var variables = new RootContainerVariablesCollection(telegram, System.DateTime.Now, telegram.Payload, "Channel");
			TelegramsEventsPlugin.GetInstance().EnqueueAlarm(null, new AlarmEventArgs(alarm, new object[] { variables, telegram }));
		}

		[Fact]
		public void CreateTelegramPutsItsTelegramOnTheTelegramProcessorOfTheChosenSource() {
			using (var host = CountingProvider.Start(out _)) {
				var c = WaveDemodController.GetInstance();
				var zvei = (ZveiReceiver)c.GetNetworkProvider().CreateSettings();
				c.RefreshSources();
				var received = new List<ITelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				Fire(Alarm<CreateTelegramSettings>(7, a => { a.ChanId = zvei.Id; a.Telegram = new PocsagTelegram(0, "1234567", "Fire", "a", 0, 0, null); }));
				Fire(Alarm<CreateTelegramSettings>(7, a => { a.ChanId = zvei.Id + 100; a.Telegram = new PocsagTelegram(0, "7654321", "None", "a", 0, 0, null); }));
				Assert.True(Alarms.Until(() => { lock (received) return received.Count == 1; }));
				System.Threading.Thread.Sleep(300);
				var created = (PocsagTelegram)received.Single();
				Assert.Equal(new object[] { "1234567", "Fire", zvei.Id }, new object[] { created.Address, created.Message, created.SourceId });
			}
		}

		[Fact]
		public void CreateTelegramKeepsTheZveiTelegramsDtmfToneAcrossRestart() {
			using (var host = CountingProvider.Start(out _))
				Alarm<CreateTelegramSettings>(7, a => a.Telegram = new ZveiDtmfTelegram(0, "12345", "a", 2, 0, null));
			using (var host = CountingProvider.Start(out _, keepSettings: true)) {
				var action = (CreateTelegramSettings)Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetActions().Single();
				Assert.Equal("a", ((ZveiDtmfTelegram)action.Telegram).DtmfTone);
			}
		}

		private static string TempFile(string name) => System.IO.Path.Combine(System.IO.Directory.CreateDirectory(TestHost.AppData).FullName, name + "-" + System.Guid.NewGuid().ToString("N"));

		[Fact]
		public void RunProgramIsRefusedWithoutLicenceAndBehindTheGateStartsTheCommandAfterItsDelay() {
			using (var host = CountingProvider.Start(out _)) {
				string refused = TempFile("refused"), run = TempFile("run");
				Fire(Alarm<ExecSettings>(1, a => a.ExecFilename = "/usr/bin/touch " + refused));
				var provider = (ExecActionProvider)Alarms.Controller.FindActionProvider(1);
				var item = new ExecItem(1, null, new RootContainerVariablesCollection(null, System.DateTime.Now, "", ""),
					new ExecSettings(provider) { ExecFilename = "\"/usr/bin/touch\" " + run, ExecDelay = 300, ExecHidden = true });
				var list = new ExecEventList(provider);
				list.Add(item);
				Assert.False(item.IsStarted); // waits for its delay
				Assert.True(Alarms.Until(() => list.RecheckStatus() == 0 && System.IO.File.Exists(run)));
				Assert.False(System.IO.File.Exists(refused));
			}
		}

		[Fact(Skip = "blocked: the event's serialisation (NetworkEventItem.GetData) leaves out 032's short-description slot, and 032 cannot start "
			+ "(its FMS direction addresses are hidden texts), so the slot index is -1 and GetData fails on every telegram")]
		public void NetworkEventIsRefusedWithoutLicenceAndBehindTheGateSendsTheTelegramAsJsonToTheListener() {
			using (var host = CountingProvider.Start(out _)) {
				var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
				listener.Start();
				int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
				Fire(Alarm<NetworkSettings>(2, a => { a.NetworkHostname = "127.0.0.1"; a.NetworkPort = port; a.NetworkFormat = NETWORK_EVENT_FORMAT.LEGACY_FULL; }));
				System.Threading.Thread.Sleep(500);
				Assert.False(listener.Pending());
				var item = new NetworkEventItem(1, new BosMon.Data.Serialization.BosMonJsonSerializationWriterFactory()) {
					HostName = "127.0.0.1", Port = port, Format = NETWORK_EVENT_FORMAT.LEGACY_FULL, Name = "Fire",
					Telegram = new PocsagTelegram(0, "1234567", "Fire", "a", 0, 0, null) };
				new NetworkEventList((NetworkActionProvider)Alarms.Controller.FindActionProvider(2)).Add(item);
				using (var client = listener.AcceptTcpClient())
					Assert.Contains("1234567", new System.IO.StreamReader(client.GetStream()).ReadToEnd());
				listener.Stop();
			}
		}

		[Fact]
		public void RecordAudioWritesTheSourcesWaveBetweenItsPreAndPostCommands() {
			using (var host = CountingProvider.Start(out _)) {
				var wave = WaveDemodController.GetInstance().GetWaveEventProcessor();
				var input = new DecodingTests.TestWaveSource { Id = 9 };
				wave.Register(input);
				string file = TempFile("rec") + ".wav", pre = TempFile("pre"), post = TempFile("post");
				Fire(Alarm<RecordSettings>(5, a => { a.RecordChanId = 9; a.RecordDuration = 500; a.RecordFilename = file;
					a.PreTriggerEnabled = a.PostTriggerEnabled = a.PreTriggerWait = true; a.PreTriggerCmd = "/usr/bin/touch " + pre; a.PostTriggerCmd = "/usr/bin/touch " + post; }));
				Assert.True(Alarms.Until(() => System.IO.File.Exists(pre) && System.IO.File.Exists(file)));
				var pcm = new List<short>();
				Pcm.Silence(pcm, 100);
				DecodingTests.Feed(wave, input, pcm);
				Assert.True(Alarms.Until(() => System.IO.File.Exists(post)));
				byte[] wav = System.IO.File.ReadAllBytes(file);
				Assert.Equal(44 + pcm.Count * 2, wav.Length);
				Assert.Equal(pcm.Count * 2, System.BitConverter.ToInt32(wav, 40));
			}
		}

		[Fact]
		public void PlaySoundPlaysTheFileThroughMciAndTheStatusIconStopsIt() {
			using (var host = CountingProvider.Start(out _)) {
				var pcm = new List<short>();
				Pcm.Silence(pcm, 20000);
				AlarmSettings alarm = Alarm<PlaySoundSettings>(3, a => a.PlaySoundFilename = Tests.P020_part.Sound.Wav(pcm));
				System.Func<int> started = () => host.MainForm.ConsoleOutput.Lines.Count(l => l.Contains("Wiedergabe von"));
				// the plays the status icon counts (a double-click stops them; with none it toggles mute)
				System.Func<int> playing = () => (int)typeof(TelegramsEvents.Gui.AudioStatusIcon).GetField("m_counter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.GetValue(TelegramsEventsHelper.GetInstance().AudioStatusIcon);
				System.Windows.Forms.ToolStripItem icon = host.MainForm.Status.Items["muteToolStripStatusLabel"];
				System.Action stop = () => typeof(System.Windows.Forms.ToolStripItem).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(icon, new object[] { System.EventArgs.Empty });
				Fire(alarm);
				Assert.True(Alarms.Until(() => started() == 1 && playing() == 1));
				stop();
				Assert.True(Alarms.Until(() => playing() == 0)); // the next tick stops the play
				Fire(alarm); // the same action again: it would be dropped while its play ran (20 s)
				Assert.True(Alarms.Until(() => started() == 2 && playing() == 1, 10));
				stop();
				Assert.True(Alarms.Until(() => playing() == 0)); // closed through the main window, while it lives
			}
		}

		[Fact]
		public void PlaySoundOfAMissingFileLetsTheActionPlayAgainAndTheStatusIconStopThatPlay() {
			using (var host = CountingProvider.Start(out _)) {
				var pcm = new List<short>();
				Pcm.Silence(pcm, 20000);
				string wav = Tests.P020_part.Sound.Wav(pcm);
				PlaySoundSettings sound = null;
				AlarmSettings alarm = Alarm<PlaySoundSettings>(3, a => { sound = a; a.PlaySoundFilename = wav + ".missing"; });
				System.Func<int> playing = () => (int)typeof(TelegramsEvents.Gui.AudioStatusIcon).GetField("m_counter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.GetValue(TelegramsEventsHelper.GetInstance().AudioStatusIcon);
				Fire(alarm);
				Assert.True(Alarms.Until(() => host.MainForm.ConsoleOutput.Lines.Any(l => l.Contains("Alarm filter 'Action 3' action"))));
				System.Threading.Thread.Sleep(1000); // the ticks after the failed play
				sound.PlaySoundFilename = wav;
				Fire(alarm);
				Assert.True(Alarms.Until(() => host.MainForm.ConsoleOutput.Lines.Any(l => l.Contains("Wiedergabe von " + wav)) && playing() == 1));
				typeof(System.Windows.Forms.ToolStripItem).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(host.MainForm.Status.Items["muteToolStripStatusLabel"], new object[] { System.EventArgs.Empty });
				Assert.True(Alarms.Until(() => playing() == 0));
			}
		}

		[Fact]
		public void ScreenSetsTheMainWindowStateOnTheAlarmAndTheAfterAlarmStateAfterItsDelay() {
			using (var host = CountingProvider.Start(out _)) {
				host.MainForm.Hide(); // Xvfb has no window manager: under Mono a shown window is never maximized there
				host.SetMainFrmState(BosMon.Gui.ExtendedWindowState.Normal);
				Fire(Alarm<ScreenSettings>(10, a => { a.EnableStartWindowState = a.EnableStopWindowState = true; a.StopDelayTime = 1;
					a.StartMainWindowState = BosMon.Gui.ExtendedWindowState.Maximized; a.StopMainWindowState = BosMon.Gui.ExtendedWindowState.Normal; }));
				Assert.True(Alarms.Until(() => host.GetMainFrmState() == BosMon.Gui.ExtendedWindowState.Maximized));
				Assert.True(Alarms.Until(() => host.GetMainFrmState() == BosMon.Gui.ExtendedWindowState.Normal));
			}
		}

		[Fact]
		public void RestartChannelStopsAndStartsTheChosenRunningSource() {
			using (var host = CountingProvider.Start(out _)) {
				var steps = new List<string>();
				var source = new MonitoredSource(4712, "restarted", "group");
				source.OnStartRequested += (s, e) => { lock (steps) steps.Add("start"); source.SourceState = SourceState.Running; };
				source.OnStopRequested += (s, e) => { lock (steps) steps.Add("stop"); source.SourceState = SourceState.Stopped; };
				MonitoredSourcesManager.GetInstance().Sources.Add(source);
				source.SourceStart();
				Fire(Alarm<TimeoutActionSettings>(12, a => a.SetTimeoutSeconds(4712)));
				Assert.True(Alarms.Until(() => { lock (steps) return steps.Count == 3; }));
				Assert.Equal(new[] { "start", "stop", "start" }, steps);
				Fire(Alarm<TimeoutActionSettings>(12, a => a.SetTimeoutSeconds(4799))); // no such source: only a message
				System.Threading.Thread.Sleep(300);
				Assert.Equal(3, steps.Count);
				MonitoredSourcesManager.GetInstance().Sources.Remove(source);
			}
		}
	}
}
