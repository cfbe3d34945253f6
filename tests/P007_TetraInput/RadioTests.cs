using System.Linq;
using System.Threading;
using StandInRadio;
using TetraInput;
using TetraInput.Models;
using Xunit;

namespace Tests.P007_TetraInput {
	/// <summary>Sources talking to the radio stand-in (connected past the hidden connection texts, see <see cref="Tetra.Connect"/>).</summary>
	public class RadioTests {
		/// <summary>On connecting, the device identifies the radio (manufacturer chooses the Sepura profile), runs the
		/// init batch and reports itself started.</summary>
		[Fact]
		public void ConnectedSourceIdentifiesTheRadioAndStarts() {
			using (var host = TestHost.Create(false))
			using (var radio = Tetra.Radio()) {
				var plugin = Tetra.StartPlugin(host);
				using (var source = Tetra.Connect(plugin, radio)) {
					var device = source.GetDevice();
					Assert.Equal("Sepura", device.ManufacturerInformation.ManufacturerInformation);
					Assert.Equal("SRG3900", device.ModelIdentification.ModelName);
					Assert.Equal("1.2.3", device.DeviceVersion.Version);
					Assert.Same(OperationModeBase.SepuraMode, device.GetDeviceProfile());
					Assert.True(source.IsBusy());
					Assert.Equal(new[] { "AT", "AT+GMI?", "AT+GMM?" }, radio.Commands.Where(c => c.StartsWith("AT")).Take(3));
				}
				plugin.StopPlugin();
			}
		}

		/// <summary>A text SDS goes out through ITetraSdsHandler as the delivery settings, then AT+CMGS with its user data.</summary>
		[Fact]
		public void SdsTextIsSentAsCtsdsAndCmgs() {
			using (var host = TestHost.Create(false))
			using (var radio = Tetra.Radio()) {
				var plugin = Tetra.StartPlugin(host);
				using (var source = Tetra.Connect(plugin, radio)) {
					var sent = source.Sds.SendMessageAsync("1234567", CALLED_PARTY_IDENTITY_TYPE.SSI, SDS_MESSAGE_TYPE.SIMPLE_MESSAGE, "Hallo", CancellationToken.None);
					Assert.True(sent.Wait(20000), string.Join(" | ", radio.Commands));
					Assert.Contains("AT+CTSDS=12,0,0,0,1", radio.Commands);
					Assert.Contains(radio.Commands, c => c.StartsWith("AT+CMGS=1234567,"));
					Assert.EndsWith("48616C6C6F", radio.SdsData.Single());
				}
				plugin.StopPlugin();
			}
		}

		/// <summary>A status SDS and a text too long for one SDS (sent in segments) reach the radio.</summary>
		[Fact]
		public void StatusAndSegmentedTextAreSent() {
			using (var host = TestHost.Create(false))
			using (var radio = Tetra.Radio()) {
				var plugin = Tetra.StartPlugin(host);
				using (var source = Tetra.Connect(plugin, radio)) {
					Assert.True(source.Sds.SendStatusAsync("1234567", CALLED_PARTY_IDENTITY_TYPE.SSI, 32770, CancellationToken.None).Wait(20000));
					Assert.Contains("AT+CTSDS=13,0,0,0,1", radio.Commands);
					Assert.Equal("8002", radio.SdsData.Single());
					string text = new string('x', 200);
					Assert.True(source.Sds.SendMessageAsync("1234567", CALLED_PARTY_IDENTITY_TYPE.SSI, SDS_MESSAGE_TYPE.TEXT_MESSAGE, text, CancellationToken.None).Wait(20000));
					Assert.Equal(3, radio.SdsData.Count);
				}
				plugin.StopPlugin();
			}
		}

		private const string Reports = "blocked: the parsers of unsolicited reports are registered under hidden texts (e.g. 444647647) and found by a hidden separator (444649922), so no report reaches them";

		/// <summary>An unsolicited text SDS becomes a telegram on the telegram processor.</summary>
		[Fact(Skip = Reports)]
		public void IncomingTextSdsBecomesATelegram() {
			using (var host = TestHost.Create(false))
			using (var radio = Tetra.Radio()) {
				var plugin = Tetra.StartPlugin(host);
				using (var source = Tetra.Connect(plugin, radio)) {
					var telegrams = new System.Collections.Generic.List<BosMon.Data.Telegrams.ITelegram>();
					host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>(null).TelegramEvent += (s, e) => telegrams.Add(e.Telegram);
					radio.Push("+CTSDSR: 12,7654321,0,1234567,0,56");
					radio.Push("020D48616C6C6F");
					Thread.Sleep(1000);
					Assert.Contains(telegrams, t => t is BosMon.Data.Telegrams.SdsMessageTelegram);
				}
			}
		}

		/// <summary>A transmission grant raises talking begin on the call tracker.</summary>
		[Fact(Skip = Reports)]
		public void TransmissionGrantRaisesTalkingBegin() {
			using (var host = TestHost.Create(false))
			using (var radio = Tetra.Radio()) {
				var plugin = Tetra.StartPlugin(host);
				using (var source = Tetra.Connect(plugin, radio)) {
					int begun = 0;
					source.GetTalkingMonitor().AddTalkStarted((s, e) => begun++);
					radio.Push("+CTXG: 1,0,0,0,1,7654321");
					Thread.Sleep(1000);
					Assert.Equal(1, begun);
				}
			}
		}

		/// <summary>A group switch is sent to the radio and completes once the radio confirms it.</summary>
		[Fact(Skip = "blocked: the group select command (444651823) and its field separator (444650334) are hidden texts")]
		public void GroupSwitchIsSentAndConfirmed() {
			using (var host = TestHost.Create(false))
			using (var radio = Tetra.Radio()) {
				var plugin = Tetra.StartPlugin(host);
				using (var source = Tetra.Connect(plugin, radio)) {
					Assert.True(source.GetDevice().SwitchGroupAsync(OPERATION_MODE.TMO, "1001", CancellationToken.None).Wait(20000));
					Assert.True(radio.WaitFor("AT+CTGS="));
				}
			}
		}
	}
}
