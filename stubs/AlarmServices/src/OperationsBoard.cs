// Stand-in for the operations-board server of FireboardConnector: takes every POST (the alarm queue with its
// API key in the query, the vehicle statuses) and keeps its path, query and body; other methods get 405.
using System.Collections.Generic;

namespace StandInRemote {
	public sealed class OperationsBoard : LoopbackServer {
		/// <summary>The posts received: path and query, and body.</summary>
		public readonly List<KeyValuePair<string, string>> Posts = new List<KeyValuePair<string, string>>();

		public OperationsBoard(int port = 0) : base(port) {
		}

		protected override KeyValuePair<int, string> Handle(string method, string pathAndQuery, string apiKey, string body) {
			if (method != "POST") {
				return new KeyValuePair<int, string>(405, "{}");
			}
			Posts.Add(new KeyValuePair<string, string>(pathAndQuery, body));
			return new KeyValuePair<int, string>(200, "{}");
		}
	}
}
