using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using BosMon.Data;
using BosMon.Data.Variables;
using BosMon.UserManagement;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	/// <summary>The e-mail action (id 9) against a test's SMTP listener on loopback, to a device account of the user accounts.</summary>
	public class EMailActionTests {
		/// <summary>A test's object of interface T whose members answer from <paramref name="answer"/> (by member name).</summary>
		private sealed class Fake<T> : RealProxy {
			private readonly System.Func<string, object[], object> m_answer;
			private Fake(System.Func<string, object[], object> answer) : base(typeof(T)) { m_answer = answer; }
			public static T Make(System.Func<string, object[], object> answer) => (T)new Fake<T>(answer).GetTransparentProxy();
			public override IMessage Invoke(IMessage msg) {
				var call = (IMethodCallMessage)msg;
				return new ReturnMessage(m_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
			}
		}

		/// <summary>Serves one SMTP session on loopback and keeps what the client sent.</summary>
		private static System.Threading.Tasks.Task<string> SmtpSession(TcpListener listener) => System.Threading.Tasks.Task.Run(() => {
			using (TcpClient client = listener.AcceptTcpClient()) {
				var stream = client.GetStream();
				var reader = new System.IO.StreamReader(stream);
				var writer = new System.IO.StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
				var log = new System.Text.StringBuilder();
				writer.WriteLine("220 test");
				for (string line; (line = reader.ReadLine()) != null; ) {
					log.AppendLine(line);
					string cmd = line.ToUpperInvariant();
					if (cmd.StartsWith("DATA")) {
						writer.WriteLine("354 go");
						for (string data; (data = reader.ReadLine()) != "."; ) log.AppendLine(data);
						writer.WriteLine("250 ok");
					} else if (cmd.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
					else writer.WriteLine(cmd.StartsWith("EHLO") ? "250 test" : "250 ok");
				}
				return log.ToString();
			}
		});

		[Fact]
		public void EMailIsRefusedWithoutLicenceAndBehindTheGateIsSentToTheAccountsAddress() {
			using (var host = CountingProvider.Start(out _)) {
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				var server = Alarms.Controller.GetAlarmSettingsStore().GetAlarmSettings();
				server.SetLogFilePath("127.0.0.1");
				server.SetRetryCount(((IPEndPoint)listener.LocalEndpoint).Port);
				server.SetStartMode(0); // StartMode.None: plain SMTP
				server.SetIsEnabled(false);
				server.SetListenAddress("alarm@localhost");
				var addresses = Fake<IAddressList>.Make((m, a) => m == "get_Count" ? (object)2 : new[] { "fire@localhost", "other@localhost" }[(int)a[0]]);
				var account = Fake<IDeviceAccountSettings>.Make((m, a) => m == "get_Id" ? 4711 : m == "get_Addresses" ? addresses : m == "get_Description" ? "Crew" : (object)null);
				AccessManager.GetInstance().Accounts.Add(account);
				var receiver = new PluginConfiguration();
				receiver.SetAccountId(4711);
				AlarmSource settings = null;
				ActionTests.Fire(ActionTests.Alarm<AlarmSource>(9, a => { settings = a; a.SetSections(new[] { receiver }); a.SetTitle("Alarm"); a.SetDescription("Body text"); }));
				System.Threading.Thread.Sleep(500);
				Assert.False(listener.Pending());

				var session = SmtpSession(listener);
				var provider = (EmailActionProvider)Alarms.Controller.FindActionProvider(9);
				var telegram = new PayloadTelegram(System.DateTime.Now.Ticks, "Test", "Payload");
				var context = new TelegramContext(new RootContainerVariablesCollection(telegram, System.DateTime.Now, "", ""), "Alarm", settings, telegram);
				((System.Collections.Concurrent.ConcurrentQueue<TelegramContext>)typeof(EmailActionProvider).GetField("queue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(provider)).Enqueue(context);
				typeof(EmailActionProvider).GetField("queued", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(provider, 1); // as ExecuteAction counts it: else the handler stays on and the worker polls on
				typeof(EmailActionProvider).GetMethod("RegisterHandler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(provider, null);
				bool done = Alarms.Until(() => session.IsCompleted, 10);
				bool off = Alarms.Until(() => !(bool)typeof(EmailActionProvider).GetField("handlerRegistered", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(provider)); // the drained queue takes its handler off
				listener.Stop();
				AccessManager.GetInstance().Accounts.RemoveAt(AccessManager.GetInstance().Accounts.Count - 1); // the host's own code can't stop with a test's fake account in place
				Assert.True(done && off);
				string sent = session.Result;
				Assert.Contains("MAIL FROM:<alarm@localhost>", sent);
				Assert.Contains("RCPT TO:<fire@localhost>", sent);
				Assert.Contains("Subject: Alarm", sent);
				Assert.Contains("Body text", sent);
			}
		}

		[Fact]
		public void OkOnTheNoticeWithoutALicenceClosesTheDialogAndAddsNoAction() {
			using (var host = CountingProvider.Start(out _)) {
				EditorTests.Steps(() => EditorTests.Item(host).PerformClick(),
					f => EditorTests.NewAlarmAddingAnAction(f, "Mailed"),
					f => f is ActionPickerDialog && EditorTests.Pick(f, 9),
					f => f.Text == "UnregisteredUseCaption" && EditorTests.Press(f, "OK"),
					f => f.Text == "Fehler" && EditorTests.Press(f, "OK"), // the order page can't be opened here
					f => f.GetType().Name == "AlarmsEditorForm" && EditorTests.Click(f, "tsbClose"));
				Assert.Empty(Alarms.Controller.GetAlarmSettingsStore().GetSections().Single().GetActions());
			}
		}
	}
}
