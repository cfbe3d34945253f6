extern alias NIO;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.UserManagement;
using StandInHost;
using StandInRemote;
using TelegramsEvents;
using Xunit;
using static Tests.P003_HttpServer.HttpServerTests;
using static Tests.P024_TelegramNetIO.TelegramNetIOTests;
using Alarm = global::AlarmSettings;

namespace Tests.P024_TelegramNetIO {
	/// <summary>The outputs: queues, the alarm stream, push notifications, device registration, the "Popup" action
	/// and the alarm archive.</summary>
	public class OutputTests {
		/// <summary>Makes the settings in a first run (<paramref name="setup"/>), then runs <paramref name="test"/> in the next
		/// start with the public server on loopback.</summary>
		private static void AfterRestart(Action<HostApplication, NIO::TelegramBridge> setup, Action<HostApplication, string> test, bool authentication = false) {
			using (var host = TestHost.Create(true)) {
				setup(host, Bridge(host));
				host.AccessManager.Save();
			}
			Run(test, true, authentication);
		}

		/// <summary>032's two description slots, registered as its start would (032 cannot start here, see its tests): the
		/// channel pages' default extensions are all but these two.</summary>
		private static void WithDescriptionSlots(Action test) {
			AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(TelegramExtensionManager.GetInstance().Add(new DescriptionExtensionProvider()));
			AddTelegramDescriptionsPlugin.SetTelegramShortDescriptionIndex(TelegramExtensionManager.GetInstance().Add(new EmptyTelegramExtensionProvider()));
			try {
				test();
			} finally {
				AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(-1);
				AddTelegramDescriptionsPlugin.SetTelegramShortDescriptionIndex(-1);
			}
		}

		private static void Raise(HostApplication host, int source, string message) =>
			NIO::TelegramBridge.GetEventProcessor().NewEvent(host, new TelegramEventArgs(new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", message, "a", 0u, source, null)));

		/// <summary>A WebSocket client of the page (logged in by 003's user:password cookie where given); it collects the messages.</summary>
		private static WebSocketSharp.WebSocket Client(string url, ConcurrentQueue<string> received, string userPassword = null) {
			var ws = new WebSocketSharp.WebSocket(url.Replace("http", "ws"));
			if (userPassword != null) ws.SetCookie(new WebSocketSharp.Net.Cookie(CustomHtmlErrorWebserver.CookieNameBasicAuthUserPwd, userPassword));
			ws.OnMessage += (s, e) => received.Enqueue(e.Data);
			var connect = Task.Run(() => ws.Connect());
			Until(() => connect.IsCompleted);
			return ws;
		}

		/// <summary>The admin account and a device account "device_SN1" (the login name that registration looks up); given a
		/// password, it is registered (its password locked: 003 logs in no other device).</summary>
		private static DeviceAccount Device(HostApplication host, string password) {
			host.AccessManager.Accounts.Add(new StandInHost.Account(4100, "admin", "adminpw", AccountType.Admin));
			var device = new DeviceAccount(4101, "device_SN1", password) { PasswordLocked = password != null };
			host.AccessManager.Accounts.Add(device);
			return device;
		}

		/// <summary>An alarm of 028 with one "Popup" action (id 8) to the given accounts, as the alarm editor makes it.</summary>
		private static Alarm PopupAlarm(params IAccountSettings[] accounts) =>
			P028_TelegramsEvents.ActionTests.Alarm<NIO::TagActionSettings>(8, a => a.SetSections(accounts.Select(account => {
				var section = new NIO::AccountConfiguration();
				section.SetAccountId(account.Id);
				return section;
			}).ToArray()));

		/// <summary>Queues the alarm with a POCSAG telegram of the text, as the alarm editor's test alarm does with its own.</summary>
		private static void Fire(Alarm alarm, string text) {
			var telegram = new PocsagTelegram(DateTime.Now.Ticks, "1234567", text, "a", 0u, 0, null);
			var variables = new RootContainerVariablesCollection(telegram, DateTime.Now, text, "Channel");
			TelegramsEventsPlugin.GetInstance().EnqueueAlarm(null, new AlarmEventArgs(alarm, new object[] { variables, telegram }));
		}

		/// <summary>A queue (its sources, stored by the channels page) gets pages at the start; a WebSocket client of its
		/// JSON page gets the queue's telegrams from 021's cache, the live mark, then each new telegram of its sources; an HTTP
		/// client of its XML page gets the cached ones in one document. The HTTP module's name is not the path's first
		/// segment, so the test registers it under that segment as well.</summary>
		[Fact]
		public void AQueueSendsItsCachedThenItsLiveTelegrams() {
			AfterRestart((host, bridge) => {
				var queue = new NIO::NotificationTemplate();
				queue.SetLabel("Fire");
				queue.SetIdList(new[] { 77 });
				bridge.GetConfigStore().SetSections(new[] { queue });
			}, (host, url) => WithDescriptionSlots(() => {
				Raise(host, 77, "cached");
				Raise(host, 78, "other source");
				var received = new ConcurrentQueue<string>();
				using (Client(url + "/telegramqueuefire_json?last=5", received)) {
					Until(() => received.Count == 2);
					Raise(host, 77, "live");
					Raise(host, 78, "other source");
					Until(() => received.Count == 3);
				}
				string[] messages = received.ToArray();
				Assert.Contains("cached", messages[0]);
				Assert.Contains("timestamp", messages[1], StringComparison.OrdinalIgnoreCase);
				Assert.Contains("live", messages[2]);
				Assert.DoesNotContain(messages, m => m.Contains("other source"));

				Alias("telegramqueuefire_xml", "TelegramsOnline");
				var xml = Send("GET", url + "/telegramqueuefire_xml?last=1", null);
				Assert.Equal(200, xml.status);
				Assert.Matches("(?s)^<\\?xml.*<Telegrams>.*live.*</Telegrams>", xml.body);
			}));
		}

		/// <summary>A device logged in on the alarm stream gets the alarm that 028 fires with a "Popup" action to it.
		/// The page's path has no access rule of the part: the test adds one.</summary>
		[Fact]
		public void AFiredAlarmReachesTheAlarmStreamOfItsDevice() {
			Run((host, url) => WithDescriptionSlots(() => {
				var device = Device(host, "pw");
				new AccessRule(-3101, "alarm stream", new[] { "/telegramjson" }, AccountType.Device).Register();
				var received = new ConcurrentQueue<string>();
				using (Client(url + "/telegramjson", received, "device_SN1:pw")) {
					Until(() => received.Any(m => m.IndexOf("timestamp", StringComparison.OrdinalIgnoreCase) >= 0));
					Fire(PopupAlarm(device), "Fire at the station");
					Until(() => received.Any(m => m.Contains("Fire at the station")));
				}
			}), authentication: true);
		}

		/// <summary>A device account registers with its serial number and the admin's password and gets a new password
		/// of its own (then locked); an unknown serial and a wrong password are refused. The form's field names are texts
		/// not in the source (their own names here).</summary>
		[Fact]
		public void ADeviceRegistersWithTheAdminPasswordAndGetsItsOwn() {
			Run((host, url) => {
				var device = Device(host, null);
				Assert.Equal(403, Send("POST", url + "/register_device", "KeySerialNumber=SN2&KeyPassword=adminpw").status);
				Assert.Equal(401, Send("POST", url + "/register_device", "KeySerialNumber=SN1&KeyPassword=wrong").status);
				var answer = Send("POST", url + "/register_device", "KeySerialNumber=SN1&KeyPassword=adminpw");
				Assert.Equal(200, answer.status);
				Until(() => device.PasswordLocked);
				Assert.Equal(16, device.Password.Length);
				Assert.Contains("\"" + device.Password + "\"", answer.body);
				Assert.False(device.PushRegistered);
			});
		}

		/// <summary>A registered device whose account keeps storage containers (the host's accounts keep none).</summary>
		private sealed class StoreDevice : DeviceAccount, IAccountSettings {
			public StoreDevice() : base(4101, "device_SN1", "pw") { PasswordLocked = true; }
			public new IUserStorageCollection StorageContainers { get; } = new UserStorageCollection();
		}

		/// <summary>Per-device settings: a device sends its settings on the alarm stream and gets their revision back;
		/// connecting again with an older revision ("cfgver") it gets the stored settings. The message's key is a text not in
		/// the source (the payload class's name here).</summary>
		[Fact]
		public void ADeviceStoresItsSettingsAndGetsThemBackWhenItsRevisionIsOlder() {
			Run((host, url) => WithDescriptionSlots(() => {
				host.AccessManager.Accounts.Add(new StoreDevice());
				new AccessRule(-3103, "alarm stream", new[] { "/telegramjson" }, AccountType.Device).Register();
				var received = new ConcurrentQueue<string>();
				using (var ws = Client(url + "/telegramjson", received, "device_SN1:pw")) {
					Until(() => received.Any(m => m.IndexOf("timestamp", StringComparison.OrdinalIgnoreCase) >= 0));
					ws.Send("{\"SettingsPayload\":{\"volume\":7}}");
					Until(() => received.Any(m => m.Contains("version")));
				}
				Assert.Contains("\"version\":1", received.Last());
				var again = new ConcurrentQueue<string>();
				using (Client(url + "/telegramjson?cfgver=0", again, "device_SN1:pw"))
					Until(() => again.Any(m => m.IndexOf("timestamp", StringComparison.OrdinalIgnoreCase) >= 0));
				Assert.Contains(again, m => m.Contains("\"volume\":7"));
			}), authentication: true);
		}

		private static string Decrypt(string payload, string password) {
			byte[] data = Convert.FromBase64String(payload);
			Assert.Equal(new byte[] { 1, 0 }, data.Take(2));
			using (var aes = new AesManaged()) {
				aes.Key = new Rfc2898DeriveBytes(password, data.Skip(2).Take(16).ToArray()).GetBytes(16);
				aes.IV = data.Skip(18).Take(16).ToArray();
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 34, data.Length - 34));
			}
		}

		/// <summary>A device registered with its push token is assigned at the push service; an alarm fired
		/// through 028 to it reaches the service as a notification for its serial, encrypted (AES) under its password. The
		/// service's address is the fixed text "TelegramNetIO" with paths not in the source, and no setting: the test points
		/// it at the stand-in.</summary>
		[Fact]
		public void AnAlarmReachesARegisteredDeviceAsAPushEncryptedUnderItsPassword() {
			using (var push = new PushService("/PushEndPoint", "/AssignPushDeviceEndPont"))
				Run((host, url) => {
					PushTo(host, push.BaseUrl);
					var device = Device(host, null);
					device.SerialNumber = "SN1"; // an account setting (the host has no accounts dialog)
					Assert.Equal(200, Send("POST", url + "/register_device", "KeySerialNumber=SN1&KeyPassword=adminpw&KeyDeviceFirebaseId=token1").status);
					Until(() => device.PasswordLocked);
					Assert.True(device.PushRegistered);
					lock (push) Assert.Equal("token1", push.Devices["SN1"]);

					Fire(PopupAlarm(device), "Fire at the station");
					Until(() => { lock (push) return push.Notifications.Count == 1; });
					var notification = push.Notifications.Single();
					Assert.Equal("SN1", notification.Key);
					Assert.Contains("Fire at the station", Decrypt(notification.Value, device.Password));
				});
		}

		private static void PushTo(HostApplication host, string baseUrl) {
			object service = typeof(NIO::TelegramBridge).GetField("pushNotificationService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Bridge(host));
			service.GetType().GetField("m_url", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, baseUrl);
		}

		/// <summary>A push service that answers the first notification with an error status; it keeps the bodies.</summary>
		private sealed class FailingFirstPush : LoopbackServer {
			public readonly List<string> Bodies = new List<string>();
			public FailingFirstPush() : base(0) { }
			protected override KeyValuePair<int, string> Handle(string method, string path, string apiKey, string body) {
				Bodies.Add(body);
				return new KeyValuePair<int, string>(Bodies.Count == 1 ? 503 : 200, "{}");
			}
		}

		/// <summary>A push that fails for one device (an error status) does not keep the alarm from the next device.</summary>
		[Fact]
		public void APushThatFailsForOneDeviceStillReachesTheNext() {
			using (var push = new FailingFirstPush())
				Run((host, url) => {
					PushTo(host, push.BaseUrl);
					var devices = new[] { "SN1", "SN2" }.Select((sn, i) => new DeviceAccount(4101 + i, "device_" + sn, "pw") { SerialNumber = sn, PushRegistered = true }).ToArray();
					foreach (var device in devices) host.AccessManager.Accounts.Add(device);
					Fire(PopupAlarm(devices), "Fire at the station");
					Until(() => { lock (push) return push.Bodies.Count == 2; });
				});
		}

		/// <summary>The archive's records for the login name, oldest first.</summary>
		private static List<string> Archived(NIO::TelegramBridge bridge, string login) {
			var records = new List<string>();
			bridge.GetAlarmEventSender().SendRecords(login, 10, default(NIO::ChannelSession), (data, ct) => {
				records.Add(new BosMonJsonSerializationWriterFactory(false, 0).CreateInstance().Serialize(data));
				return Task.FromResult(true);
			}, CancellationToken.None).Wait();
			return records;
		}

		/// <summary>The "Popup" action of an alarm fired through 028 dispatches to the active accounts it selects: each
		/// gets the alarm (here in the archive), an inactive one does not.</summary>
		[Fact]
		public void ThePopupActionDispatchesToItsActiveAccounts() {
			AfterRestart((host, bridge) => {
				bridge.GetConfigStore().SetMode(NIO::ProfileConfiguration.ConfigMode.Fallback);
				bridge.GetConfigStore().SetArchiveCount(5);
			}, (host, url) => {
				var bridge = Bridge(host);
				var device = Device(host, "pw");
				var inactive = new DeviceAccount(4102, "device_SN2", "pw") { IsActive = false };
				host.AccessManager.Accounts.Add(inactive);
				Fire(PopupAlarm(device, inactive), "Fire at the station");
				Until(() => Archived(bridge, "device_SN1").Count == 1);
				Assert.Contains("Fire at the station", Archived(bridge, "device_SN1")[0]);
				Assert.Empty(Archived(bridge, "device_SN2"));
			});
		}

		/// <summary>An alarm whose data holds no telegram (a weather warning's, say) is archived with the time it fired (in
		/// ticks, as a telegram's), so the archive's alarms since a moment before include it.</summary>
		[Fact]
		public void AnAlarmWithoutATelegramIsArchivedWithItsTime() {
			AfterRestart((host, bridge) => {
				bridge.GetConfigStore().SetMode(NIO::ProfileConfiguration.ConfigMode.Fallback);
				bridge.GetConfigStore().SetArchiveCount(5);
			}, (host, url) => {
				var bridge = Bridge(host);
				long since = DateTime.Now.Ticks;
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(null, new AlarmEventArgs(PopupAlarm(Device(host, "pw")), new object[] { new BosMon.Data.Descriptions.PocsagAddressDescription("1234567a") }));
				Until(() => Archived(bridge, "device_SN1").Count == 1);
				int count = 0;
				bridge.GetAlarmEventSender().SendRecords("device_SN1", since, default(NIO::ChannelSession), (data, ct) => Task.FromResult(++count > 0), CancellationToken.None).Wait();
				Assert.Equal(1, count);
			});
		}

		/// <summary>In the mode "in memory" the archive keeps the newest alarms (as many as the settings page's count);
		/// a device connecting to the alarm stream with "last" gets them again, oldest first.</summary>
		[Fact]
		public void TheArchiveKeepsTheNewestAlarmsAndReplaysThem() {
			AfterRestart((host, bridge) => {
				bridge.GetConfigStore().SetMode(NIO::ProfileConfiguration.ConfigMode.Fallback);
				bridge.GetConfigStore().SetArchiveCount(2);
			}, (host, url) => WithDescriptionSlots(() => {
				var bridge = Bridge(host);
				var device = Device(host, "pw");
				new AccessRule(-3102, "alarm stream", new[] { "/telegramjson" }, AccountType.Device).Register();
				Alarm alarm = PopupAlarm(device);
				foreach (string text in new[] { "first", "second", "third" }) {
					Fire(alarm, text);
					Until(() => Archived(bridge, "device_SN1").Any(r => r.Contains(text)));
				}
				Assert.Equal(2, Archived(bridge, "device_SN1").Count);
				var received = new ConcurrentQueue<string>();
				Func<string[]> alarms = () => received.Where(m => new[] { "first", "second", "third" }.Any(m.Contains)).ToArray();
				using (Client(url + "/telegramjson?last=5", received, "device_SN1:pw"))
					Until(() => alarms().Length >= 2);
				string[] replayed = alarms();
				Assert.Equal(2, replayed.Length);
				Assert.Contains("second", replayed[0]);
				Assert.Contains("third", replayed[1]);
			}), authentication: true);
		}
	}
}
