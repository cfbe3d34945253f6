// Stand-in for the group-alarm messaging web service of TalteLio: one account (its API key) with its groups.
// GET api/v3/groups lists the groups as JSON; POST api/v3/messages/list takes a message (form fields) for one of
// the groups and keeps it. A wrong key is refused (401), a message for an unknown group too (404).
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;

namespace StandInRemote {
	public sealed class GroupAlarmService : LoopbackServer {
		private readonly string m_apiKey;
		private readonly Dictionary<string, string> m_groups;

		/// <summary>The messages received, each as its form fields.</summary>
		public readonly List<Dictionary<string, string>> Messages = new List<Dictionary<string, string>>();

		/// <param name="groups">The account's groups: identifier and name.</param>
		public GroupAlarmService(string apiKey, Dictionary<string, string> groups, int port = 0) : base(port) {
			m_apiKey = apiKey;
			m_groups = groups;
		}

		protected override KeyValuePair<int, string> Handle(string method, string pathAndQuery, string apiKey, string body) {
			if (apiKey != m_apiKey) {
				return new KeyValuePair<int, string>(401, "{}");
			}
			if (method == "GET" && pathAndQuery == "/api/v3/groups") {
				int id = 0;
				return new KeyValuePair<int, string>(200, JsonConvert.SerializeObject(m_groups.Select(g => new { Id = ++id, Identifier = g.Key, Name = g.Value })));
			}
			if (method == "POST" && pathAndQuery == "/api/v3/messages/list") {
				Dictionary<string, string> fields = body.Split('&').Select(f => f.Split('=')).ToDictionary(f => WebUtility.UrlDecode(f[0]), f => WebUtility.UrlDecode(f[1]));
				if (!fields.TryGetValue("GroupIdentifier", out string group) || !m_groups.ContainsKey(group)) {
					return new KeyValuePair<int, string>(404, "{}");
				}
				Messages.Add(fields);
				return new KeyValuePair<int, string>(200, "{}");
			}
			return new KeyValuePair<int, string>(404, "{}");
		}
	}
}
