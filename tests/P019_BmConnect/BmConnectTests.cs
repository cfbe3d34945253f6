using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BmConnect;
using StandInRemote;
using Xunit;

namespace Tests.P019_BmConnect {
	public class BmConnectTests {
		private static int FreePort() {
			var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port;
		}

		private static void Until(Func<bool> done, int seconds = 30) {
			for (int i = 0; i < seconds * 20 && !done(); i++) { Application.DoEvents(); Thread.Sleep(50); }
			Assert.True(done());
		}

		/// <summary>Settings of the plug-in, written before a host starts it.</summary>
		private static void Settings(params (string key, string value)[] values) {
			using (var host = TestHost.Create(false, keepSettings: true)) {
				foreach (var v in values) host.Settings.GetSection("BmConnect").Write(v.key, v.value);
			}
		}

		/// <summary>A client of the relay's public port sends bytes to the local listener and gets an answer.</summary>
		private static void RoundTrip(RelayServer relay, TcpListener local, DeviceSessionManager session) {
			using (var remote = new TcpClient()) {
				remote.Connect(IPAddress.Loopback, relay.PublicPort);
				remote.GetStream().Write(new byte[] { 1, 2, 3 }, 0, 3);
				TcpClient accepted = local.AcceptTcpClient();
				byte[] got = new byte[3];
				Assert.Equal(3, accepted.GetStream().Read(got, 0, 3));
				Assert.Equal(new byte[] { 1, 2, 3 }, got);
				int port = ((IPEndPoint)accepted.Client.RemoteEndPoint).Port;
				Assert.True(session.TryGetAddressByPort(port, out IPAddress client));
				Assert.True(IPAddress.IsLoopback(client));
				accepted.GetStream().Write(new byte[] { 9, 8 }, 0, 2);
				byte[] back = new byte[2];
				remote.ReceiveTimeout = 10000;
				Assert.Equal(2, remote.GetStream().Read(back, 0, 2));
				Assert.Equal(new byte[] { 9, 8 }, back);
			}
		}

		/// <summary>A relay session built as the controller builds each configured server's session, once it is online.</summary>
		private static DeviceSessionManager StartOnline(RelayServer relay, TcpListener local) {
			var session = new DeviceSessionManager("relay", new WebSocketChannel(new WebSocketClient(relay.Url)));
			session.SetRemoteEndPoint((IPEndPoint)local.LocalEndpoint);
			session.SetDeviceProfile(new DeviceProfile());
			session.StartSession();
			Until(() => session.GetConnectionState() == TelegramNetIO.ConnectionStates.ONLINE);
			return session;
		}

		[Fact]
		public void RelayedClientReachesLocalListenerAndBack() {
			var local = new TcpListener(IPAddress.Loopback, 0); local.Start();
			using (var relay = new RelayServer(FreePort()))
			using (var host = TestHost.Create(true, keepSettings: true)) {
				var session = StartOnline(relay, local);
				Assert.Equal(new[] { "CRE", "MAC", "RAM" }, relay.Requests.Take(3));
				Assert.True(session.SetAcmeChallengeAsync("token", "key").Wait(10000));
				Assert.Contains("SAC", relay.Requests);

				RoundTrip(relay, local, session);
				session.Dispose();
			}
			local.Stop();
		}

		[Fact]
		public void SessionReconnectsAfterDropAndForwardsAgain() {
			var local = new TcpListener(IPAddress.Loopback, 0); local.Start();
			using (var relay = new RelayServer(FreePort()))
			using (var host = TestHost.Create(true, keepSettings: true)) {
				var session = StartOnline(relay, local);
				relay.Drop();
				Until(() => session.GetConnectionState() != TelegramNetIO.ConnectionStates.ONLINE);
				// The session waits 60 s before it connects again and repeats the handshake.
				Until(() => session.GetConnectionState() == TelegramNetIO.ConnectionStates.ONLINE, 90);
				Assert.Equal(new[] { "CRE", "MAC", "RAM", "CRE", "MAC", "RAM" }, relay.Requests);
				RoundTrip(relay, local, session);
				session.Dispose();
			}
			local.Stop();
		}

		/// <summary>A self-signed certificate with its private key.</summary>
		private static X509Certificate2 MakeCertificate(string name) {
			var random = new Org.BouncyCastle.Security.SecureRandom();
			var generator = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
			generator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, 2048));
			var keys = generator.GenerateKeyPair();
			var builder = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
			var subject = new Org.BouncyCastle.Asn1.X509.X509Name("CN=" + name);
			builder.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.Now.Ticks));
			builder.SetIssuerDN(subject);
			builder.SetSubjectDN(subject);
			builder.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			builder.SetNotAfter(DateTime.UtcNow.AddDays(1));
			builder.SetPublicKey(keys.Public);
			var certificate = builder.Generate(new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));
			var store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
			store.SetKeyEntry(name, new Org.BouncyCastle.Pkcs.AsymmetricKeyEntry(keys.Private), new[] { new Org.BouncyCastle.Pkcs.X509CertificateEntry(certificate) });
			using (var stream = new System.IO.MemoryStream()) {
				store.Save(stream, "pw".ToCharArray(), random);
				return new X509Certificate2(stream.ToArray(), "pw", X509KeyStorageFlags.Exportable);
			}
		}

		[Fact(Skip = "blocked: WebSocketClient installs its client-certificate selection only for URLs starting with a hidden text, so over wss:// it presents no certificate (websocket-sharp's default selection returns none)")]
		public void SessionConnectsOverWssWithClientCertificate() {
			X509Certificate2 client = MakeCertificate("bmconnect-client");
			using (var relay = new RelayServer(FreePort(), MakeCertificate("relay"), client))
			using (var host = TestHost.Create(true, keepSettings: true)) {
				// As the controller builds it: the client certificate is set on the socket before the channel.
				var socket = new WebSocketClient(relay.Url);
				socket.SetCertificate(client);
				var session = new DeviceSessionManager("relay", new WebSocketChannel(socket));
				session.SetDeviceProfile(new DeviceProfile());
				session.StartSession();
				Until(() => session.GetConnectionState() == TelegramNetIO.ConnectionStates.ONLINE);
				Assert.Equal("CN=bmconnect-client", relay.ClientCertificate);
				session.Dispose();
			}
		}

		[Fact]
		public void AcmeChallengeFailsWhileNotConnected() {
			using (var host = TestHost.Create(true, keepSettings: true)) {
				var session = new DeviceSessionManager("none", new WebSocketChannel(new WebSocketClient("ws://127.0.0.1:" + FreePort() + "/relay")));
				Assert.False(session.IsConnected);
				Assert.ThrowsAny<Exception>(() => session.SetAcmeChallengeAsync("t", "k").Wait(5000));
				session.Dispose();
			}
		}

		[Fact]
		public void PortMappingRequestReachesRouter() {
			using (var router = new Router(FreePort())) {
				Settings(("SsdpAddress", "127.0.0.1"), ("UPnPSearchMs", "1000"));
				using (var host = TestHost.Create(true, keepSettings: true)) {
					IBmConnectUPnPHandler upnp = BmConnectPlugin.GetInstance().GetUPnPHandler();
					upnp.Start();
					upnp.AddTcpMapping(8080, 8080, null, "Web");
					Until(() => router.Requests.Count > 0);
					Assert.True(upnp.IsAvailable());
					Assert.Contains("8080", router.Requests[0]);
					upnp.Stop();
					Assert.False(upnp.IsRunning);
				}
			}
		}

		[Fact]
		public async Task ConsoleCommandShowsPublicAddress() {
			using (var router = new Router(FreePort())) {
				Settings(("PublicIpUrl", router.BaseUrl + "ip"));
				using (var host = TestHost.Create(true, keepSettings: true)) {
					await host.MainForm.RunCommand("bmconnect ip");
					Application.DoEvents();
					Assert.Contains("IP Address: " + Router.PublicAddress, host.MainForm.ConsoleOutput.Text);
				}
			}
		}

		[Fact]
		public async Task ExternalAddressCommandNeedsRouter() {
			using (var host = TestHost.Create(true, keepSettings: true)) {
				await host.MainForm.RunCommand("bmconnect extip ip");
				Application.DoEvents();
				Assert.Contains("UPnP not available", host.MainForm.ConsoleOutput.Text);
			}
		}

		[Fact]
		public void SettingsPageSavesEnableAndShowsStatus() {
			using (var host = TestHost.Create(true, keepSettings: true)) {
				var page = (ConnectionSettingsControl)host.ConfigPages.Single(p => p.Item3 is ConnectionSettingsControl).Item3;
				var box = (CheckBox)page.GetType().GetField("enabledCheckBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
				box.Checked = true;
				page.SaveSettings();
				Assert.True(host.Settings.GetSection("BmConnect").ReadBoolean("Enabled"));
				page.GetType().GetMethod("OnShowStatusButtonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
				Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is StatusWindow && f.Visible);
				box.Checked = false;
				page.SaveSettings();
			}
		}

		[Fact]
		public void SettingsPageSavesRecipientsTypedWithASpaceAfterEachComma() {
			using (var host = TestHost.Create(true)) {
				var page = (ConnectionSettingsControl)host.ConfigPages.Single(p => p.Item3 is ConnectionSettingsControl).Item3;
				Func<string, object> field = name => page.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
				page.LoadSettings();
				((CheckBox)field("emailOnCheckBox")).Checked = true;
				((TextBox)field("emailRecipientsTextBox")).Text = "a@example.org, b@example.org";
				Assert.True(page.SaveSettings());
				Assert.Equal("a@example.org,b@example.org", host.Settings.GetSection("BmConnect").ReadString("Aliases"));
			}
		}

		[Fact]
		public void SettingsPageRefusesAnInvalidRecipientBeforeSavingAnything() {
			using (var host = TestHost.Create(true)) {
				var page = (ConnectionSettingsControl)host.ConfigPages.Single(p => p.Item3 is ConnectionSettingsControl).Item3;
				page.LoadSettings();
				P036_PelneNor.Ui.Get<CheckBox>(page, "enabledCheckBox").Checked = true;
				P036_PelneNor.Ui.Get<TextBox>(page, "emailRecipientsTextBox").Text = "a@example.org,no address";
				Assert.False(P036_PelneNor.Ui.Show<Form, bool>(() => page.SaveSettings(), box => box.Close(), box => box.GetType().Name.Contains("MessageBox")));
				Assert.False(host.Settings.GetSection("BmConnect").ReadBoolean("Enabled"));
			}
		}
	}
}
