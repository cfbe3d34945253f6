using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BosMon.UserManagement;
using HttpServer;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Tests.P003_HttpServer {
	public class HttpServerTests {
		internal static int FreePort() {
			var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port;
		}

		internal static void Until(Func<bool> done, int seconds = 10) {
			for (int i = 0; i < seconds * 20 && !done(); i++) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(50); }
			Assert.True(done());
		}

		/// <summary>Lets the main window take the state reports still queued for it.</summary>
		internal static void Pump() {
			for (int i = 0; i < 20; i++) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(25); }
		}

		/// <summary>The response, with the window's messages pumped meanwhile (the server reports its state to the main window).</summary>
		internal static HttpWebResponse Response(HttpWebRequest req) {
			var t = Task.Run(() => {
				try { return (HttpWebResponse)req.GetResponse(); }
				catch (WebException e) when (e.Response != null) { return (HttpWebResponse)e.Response; }
			});
			while (!t.IsCompleted) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(10); }
			return t.GetAwaiter().GetResult();
		}

		/// <summary>GET; returns status and body (also for error statuses).</summary>
		private static (int status, string body, WebHeaderCollection headers) Get(string url) {
			var req = (HttpWebRequest)WebRequest.Create(url);
			req.AllowAutoRedirect = false;
			req.Timeout = 10000;
			req.ServerCertificateValidationCallback = (s, c, ch, e) => true;
			using (HttpWebResponse resp = Response(req))
			using (var r = new StreamReader(resp.GetResponseStream()))
				return ((int)resp.StatusCode, r.ReadToEnd(), resp.Headers);
		}

		private static void RegisterProbe(IBosMonWebServer server) {
			if (!server.IsHttpHandlerRegistered("probe"))
				server.RegisterHttpHandler("Probe", async (ctx, ct) => {
					await ctx.RespondAsync("probe:" + ctx.RequestPath, "text/plain", ct);
					return null;
				});
		}

		[Fact]
		public void LocalServerAnswersRegisteredHandler() {
			using (var host = TestHost.Create(true)) {
				var plugin = HttpServerPlugin.GetInstance();
				Assert.NotNull(plugin);
				RegisterProbe(plugin.PrivateWebserver);
				int port = FreePort();
				var local = (WebHost)plugin.PrivateWebserver;
				local.Start("http://127.0.0.1:" + port + "/", port);
				Until(() => { try { return Get("http://127.0.0.1:" + port + "/probe/a.htm").status == 200; } catch (WebException) { return false; } });
				Assert.Equal("probe:/probe/a.htm", Get("http://127.0.0.1:" + port + "/Probe/a.htm").body);
				plugin.PrivateWebserver.RegisterHttpHandler("cookie", async (ctx, ct) => {
					await ctx.RespondAsync("c", "text/plain", new[] { new Cookie("sid", "1", "/") }, null, ct);
					return null;
				});
				Assert.Contains("sid=1", Get("http://127.0.0.1:" + port + "/cookie/a.htm").headers["Set-Cookie"]);
				plugin.PrivateWebserver.UnregisterHttpHandler("cookie");
				Assert.Equal(404, Get("http://127.0.0.1:" + port + "/nothing/here").status);
				local.Stop();
			}
		}

		[Fact]
		public void LocalServerStopsWithThePlugin() {
			int port = FreePort();
			using (var host = TestHost.Create(true)) {
				var plugin = HttpServerPlugin.GetInstance();
				RegisterProbe(plugin.PrivateWebserver);
				((WebHost)plugin.PrivateWebserver).Start("http://127.0.0.1:" + port + "/", port);
				Until(() => { try { return Get("http://127.0.0.1:" + port + "/probe/a.htm").status == 200; } catch (WebException) { return false; } });
			}
			Until(() => { try { Get("http://127.0.0.1:" + port + "/probe/a.htm"); return false; } catch (WebException) { return true; } });
		}

		[Fact]
		public void PublicServerWritesOneLogLinePerRequest() {
			using (var host = TestHost.Create(true)) {
				var server = (EmbeddedWebHost)HttpServerPlugin.GetInstance().PublicWebserver;
				RegisterProbe(server);
				server.SetAuthenticationEnabled(false);
				string log = Path.Combine(TestHost.AppData, "access-" + Guid.NewGuid().ToString("N") + ".log");
				var writer = new RequestLogWriter(log);
				writer.SetAutoFlush(true);
				server.RequestProcessor = writer;
				int port = FreePort();
				AccountLookupHandler none = (LookupScope s, string h, string u, string p, out BosMon.UserManagement.IAccountSettings a) => a = null;
				server.Listen("http://127.0.0.1:" + port + "/", port, none);
				Until(() => server.GetIsRunning());
				Assert.Equal("probe:/probe/x.htm", Get("http://127.0.0.1:" + port + "/probe/x.htm?z=1").body);
				Assert.Equal(404, Get("http://127.0.0.1:" + port + "/second/").status);
				server.StopListen();
				Pump();
				Assert.False(server.GetIsRunning());
				server.RequestProcessor = null;
				writer.Dispose();
				string[] lines = File.ReadAllLines(log);
				Assert.Equal(2, lines.Length);
				Assert.Contains("127.0.0.1", lines[0]);
				Assert.Contains("/probe/x.htm?z=1", lines[0]);
				Assert.Contains("200", lines[0]);
				Assert.Contains("404", lines[1]);
			}
		}

		/// <summary>A self-signed certificate as the renewer stores it (PKCS#12 by CertificateFactory).</summary>
		private static X509Certificate2 SelfSigned() {
			var random = new SecureRandom();
			var gen = new RsaKeyPairGenerator();
			gen.Init(new KeyGenerationParameters(random, 2048));
			AsymmetricCipherKeyPair keys = gen.GenerateKeyPair();
			var name = new X509Name("CN=127.0.0.1");
			var cg = new X509V3CertificateGenerator();
			cg.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			cg.SetIssuerDN(name);
			cg.SetSubjectDN(name);
			cg.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			cg.SetNotAfter(DateTime.UtcNow.AddDays(30));
			cg.SetPublicKey(keys.Public);
			var cert = cg.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));
			byte[] pfx = CertificateFactory.CreatePkcs12("Certificate", string.Empty, cert, keys.Private);
			return new X509Certificate2(pfx, string.Empty, X509KeyStorageFlags.Exportable);
		}

		[Fact]
		public void HttpsAnswersWithTheSelfSignedCertificate() {
			using (var host = TestHost.Create(true)) {
				var server = (EmbeddedWebHost)HttpServerPlugin.GetInstance().PublicWebserver;
				RegisterProbe(server);
				server.SetAuthenticationEnabled(false);
				X509Certificate2 cert = SelfSigned();
				Assert.True(CertificateDates.DifferenceInDaysFromNow(cert.GetExpirationDateString()) >= 28);
				int port = FreePort();
				AccountLookupHandler none = (LookupScope s, string h, string u, string p, out BosMon.UserManagement.IAccountSettings a) => a = null;
				server.ListenSecure("https://127.0.0.1:" + port + "/", port, none, cert);
				Until(() => server.GetIsSecure());
				System.Security.Cryptography.X509Certificates.X509Certificate seen = null;
				var req = (HttpWebRequest)WebRequest.Create("https://127.0.0.1:" + port + "/probe/index.htm");
				req.Timeout = 10000;
				req.ServerCertificateValidationCallback = (s, c, ch, e) => { seen = new X509Certificate2(c); return true; };
				using (var resp = Response(req))
				using (var r = new StreamReader(resp.GetResponseStream()))
					Assert.Equal("probe:/probe/index.htm", r.ReadToEnd());
				Assert.Equal(cert.Thumbprint, ((X509Certificate2)seen).Thumbprint);
				server.StopListenSecure();
				Pump();
				Assert.False(server.GetIsSecure());
			}
		}

		[Fact]
		public void CookieLogInAsksTheAccountLookupAndRefusesAWrongPassword() {
			using (var host = TestHost.Create(true)) {
				var server = (EmbeddedWebHost)HttpServerPlugin.GetInstance().PublicWebserver;
				RegisterProbe(server);
				server.SetAuthenticationEnabled(true);
				string asked = null;
				AccountLookupHandler lookup = (LookupScope s, string h, string u, string p, out BosMon.UserManagement.IAccountSettings a) => { asked = u + ":" + p; a = null; };
				int port = FreePort();
				server.Listen("http://127.0.0.1:" + port + "/", port, lookup);
				Until(() => server.GetIsRunning());
				var req = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/probe/");
				req.Timeout = 10000;
				req.Headers.Add("Cookie", CustomHtmlErrorWebserver.CookieNameBasicAuthUserPwd + "=root:wrong");
				HttpWebResponse resp = Response(req);
				Assert.NotEqual(200, (int)resp.StatusCode);
				resp.Close();
				Assert.Equal("root:wrong", asked);
				server.StopListen();
				Pump();
			}
		}

		/// <summary>Status of a GET with the user:password log-in cookie.</summary>
		private static int CookieGet(string url, string userPassword) {
			var req = (HttpWebRequest)WebRequest.Create(url);
			req.Timeout = 10000;
			req.Headers.Add("Cookie", CustomHtmlErrorWebserver.CookieNameBasicAuthUserPwd + "=" + userPassword);
			using (HttpWebResponse resp = Response(req))
				return (int)resp.StatusCode;
		}

		[Fact]
		public void CookieLogInChecksTheHostsAccountAndItsAccessRules() {
			using (var host = TestHost.Create(true)) {
				host.AccessManager.Accounts.Add(new StandInHost.Account(1, "operator", "secret", AccountType.User));
				host.AccessManager.Save();
			}
			// a restart: the account comes from the settings file
			using (var host = TestHost.Create(true, true)) {
				new AccessRule(-3001, "probe", new[] { "/probe/*" }, AccountType.User).Register();
				var plugin = HttpServerPlugin.GetInstance();
				var server = (EmbeddedWebHost)plugin.PublicWebserver;
				RegisterProbe(server);
				server.SetAuthenticationEnabled(true);
				// the account check the controller hands its servers (its own start builds the address from hidden texts)
				var lookup = (AccountLookupHandler)typeof(ServerController).GetMethod("_AuthEvalFunc", BindingFlags.NonPublic | BindingFlags.Instance)
					.CreateDelegate(typeof(AccountLookupHandler), plugin.Controller);
				int port = FreePort();
				server.Listen("http://127.0.0.1:" + port + "/", port, lookup);
				Until(() => server.GetIsRunning());
				string url = "http://127.0.0.1:" + port;
				Assert.Equal(401, CookieGet(url + "/probe/", "operator:wrong"));
				Assert.Equal(200, CookieGet(url + "/probe/", "operator:secret"));
				Assert.Equal(403, CookieGet(url + "/secret/", "operator:secret"));
				server.StopListen();
				Pump();
			}
		}

		[Fact]
		public void SessionsInMemoryAreFoundByIdAndRemoved() {
			using (var host = TestHost.Create(true)) {
				var store = HttpServerPlugin.GetInstance().GetSessionStore();
				Assert.True(store != null, host.MainForm.ConsoleOutput.Text);
				var session = store.Create();
				session["user"] = "root";
				Assert.Same(session, store[session.SessionId]);
				Assert.Equal("root", store[session.SessionId]["user"]);
				store.Remove(session.SessionId);
				Assert.Null(store[session.SessionId]);
			}
		}
	}
}
