// Stand-in for the remote push service of TelegramNetIO: a device is assigned by its serial and token (POST to
// the assign path), a notification (POST to the push path: serials, type, body, ...) is kept for each assigned serial
// it names; an unknown serial is answered "unknown", other paths 404, other methods 405.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StandInRemote {
	public sealed class PushService : LoopbackServer {
		private readonly string m_pushPath, m_assignPath;

		/// <summary>The assigned devices: serial and token.</summary>
		public readonly Dictionary<string, string> Devices = new Dictionary<string, string>();

		/// <summary>The notifications kept: serial and the notification's body.</summary>
		public readonly List<KeyValuePair<string, string>> Notifications = new List<KeyValuePair<string, string>>();

		public PushService(string pushPath, string assignPath, int port = 0) : base(port) {
			m_pushPath = pushPath;
			m_assignPath = assignPath;
		}

		protected override KeyValuePair<int, string> Handle(string method, string pathAndQuery, string apiKey, string body) {
			if (method != "POST") {
				return new KeyValuePair<int, string>(405, "{}");
			}
			if (pathAndQuery == m_assignPath) {
				JObject device = JObject.Parse(body);
				Devices[(string)device["serial"]] = (string)device["hashtoken"];
				return new KeyValuePair<int, string>(200, "{}");
			}
			if (pathAndQuery != m_pushPath) {
				return new KeyValuePair<int, string>(404, "{}");
			}
			JObject notification = JObject.Parse(body);
			JArray results = new JArray();
			foreach (JToken serial in (JArray)notification["serials"]) {
				bool known = Devices.ContainsKey((string)serial);
				if (known) {
					Notifications.Add(new KeyValuePair<string, string>((string)serial, (string)notification["body"]));
				}
				results.Add(new JObject { ["serial"] = serial, ["result"] = known ? "ok" : "unknown" });
			}
			return new KeyValuePair<int, string>(200, results.ToString());
		}
	}
}
