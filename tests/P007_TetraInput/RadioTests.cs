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
	}
}
