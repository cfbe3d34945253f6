// Stand-in for the messenger's bot API server (the remote service is not rebuilt): serves the bot API over plain
// HTTP on loopback, at <Url>bot<token>/<method>, with JSON or form/query parameters, answering {"ok":..,"result":..}.
// It answers the methods the bot code calls: getMe, getUpdates (long poll, offsets confirm updates), sendMessage,
// sendLocation, answerCallbackQuery, getChat, getChatMemberCount, getChatMember, deleteWebhook/close/logOut; anything
// else is "404 Not Found". It records every call; a test (or a user) acts as the chat users by pushing updates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandInBotApi {
	public sealed class BotApiServer : IDisposable {
		private readonly HttpListener m_listener = new HttpListener();
		private readonly object m_sync = new object();
		private readonly List<JObject> m_updates = new List<JObject>();
		private readonly Dictionary<long, JObject> m_chats = new Dictionary<long, JObject>();
		private int m_nextUpdate = 1;
		private int m_nextMessage = 1;

		/// <summary>The bot's user name (getMe); its id is the number before ':' in the token.</summary>
		public string BotUserName = "standin_bot";
		/// <summary>Calls received, in order: method name and its parameters.</summary>
		public readonly List<KeyValuePair<string, JObject>> Calls = new List<KeyValuePair<string, JObject>>();
		/// <summary>Raised after each call is recorded.</summary>
		public event Action<string, JObject> Called;

		/// <summary>Base URL of the server, e.g. "http://127.0.0.1:port/" (the bot client's base-URL option).</summary>
		public string Url { get; }

		public BotApiServer() {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			Task.Run(Serve);
		}

		/// <summary>A chat the server knows (getChat); negative ids are groups.</summary>
		public void AddChat(long id, string title) {
			lock (m_sync) m_chats[id] = new JObject { ["id"] = id, ["type"] = id < 0 ? "group" : "private", ["title"] = title };
		}

		/// <summary>A user writes a text in a chat (chat id = user id for the private chat).</summary>
		public void SendText(long fromId, long chatId, string text) {
			JObject message = Message(fromId, chatId);
			message["text"] = text;
			Push("message", message);
		}

		/// <summary>A user shares a contact card (its phone number and the user it belongs to).</summary>
		public void SendContact(long fromId, string phoneNumber, long contactUserId) {
			JObject message = Message(fromId, fromId);
			message["contact"] = new JObject { ["phone_number"] = phoneNumber, ["first_name"] = "User", ["user_id"] = contactUserId };
			Push("message", message);
		}

		/// <summary>A user presses an inline button carrying <paramref name="data"/> under a bot message in a chat.</summary>
		public void PressButton(long fromId, long chatId, string data) {
			Push("callback_query", new JObject {
				["id"] = Guid.NewGuid().ToString("N"), ["from"] = User(fromId, false), ["chat_instance"] = "1",
				["message"] = Message(0, chatId), ["data"] = data
			});
		}

		/// <summary>Waits until a call of the method has arrived (true) or the time is up.</summary>
		public bool WaitFor(string method, int milliseconds, Func<JObject, bool> match = null) {
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			lock (m_sync) {
				while (!Calls.Any(c => c.Key == method && (match == null || match(c.Value)))) {
					int left = (int)(end - DateTime.Now).TotalMilliseconds;
					if (left <= 0) return false;
					Monitor.Wait(m_sync, left);
				}
				return true;
			}
		}

		private void Push(string kind, JObject content) {
			lock (m_sync) {
				m_updates.Add(new JObject { ["update_id"] = m_nextUpdate++, [kind] = content });
				Monitor.PulseAll(m_sync);
			}
		}

		private JObject Message(long fromId, long chatId) {
			JObject chat;
			lock (m_sync) {
				if (!m_chats.TryGetValue(chatId, out chat)) chat = new JObject { ["id"] = chatId, ["type"] = chatId < 0 ? "group" : "private" };
				return new JObject { ["message_id"] = m_nextMessage++, ["date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["chat"] = chat.DeepClone(), ["from"] = User(fromId, fromId == 0) };
			}
		}

		private JObject User(long id, bool isBot) {
			return new JObject { ["id"] = id, ["is_bot"] = isBot, ["first_name"] = isBot ? "Bot" : "User" + id, ["username"] = isBot ? BotUserName : "user" + id };
		}

		private async Task Serve() {
			while (m_listener.IsListening) {
				HttpListenerContext context;
				try { context = await m_listener.GetContextAsync().ConfigureAwait(false); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context) {
			int status = 200;
			JObject answer;
			try {
				string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
				if (path.Length != 2 || !path[0].StartsWith("bot")) throw new KeyNotFoundException();
				long botId = long.Parse(path[0].Substring(3).Split(':')[0]);
				JObject args = Parameters(context.Request);
				string method = path[1].ToLowerInvariant();
				lock (m_sync) {
					Calls.Add(new KeyValuePair<string, JObject>(method, args));
					Monitor.PulseAll(m_sync);
				}
				Called?.Invoke(method, args);
				answer = new JObject { ["ok"] = true, ["result"] = Answer(method, args, botId) };
			}
			catch (Exception e) {
				status = e is KeyNotFoundException ? 404 : 400;
				answer = new JObject { ["ok"] = false, ["error_code"] = status, ["description"] = status == 404 ? "Not Found" : "Bad Request: " + e.Message };
			}
			try {
				byte[] body = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception) { }
		}

		private static JObject Parameters(HttpListenerRequest request) {
			JObject args = new JObject();
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			if (body.TrimStart().StartsWith("{")) args = JObject.Parse(body);
			else if (body.Length > 0) Add(args, HttpUtility.ParseQueryString(body));
			Add(args, request.QueryString);
			return args;
		}

		private static void Add(JObject args, System.Collections.Specialized.NameValueCollection values) {
			foreach (string key in values.AllKeys.Where(k => k != null)) args[key] = values[key];
		}

		private JToken Answer(string method, JObject args, long botId) {
			switch (method) {
				case "getme":
					return User(botId, true);
				case "getupdates":
					return Updates((int?)args["offset"] ?? 0, Math.Min((int?)args["timeout"] ?? 0, 10));
				case "sendmessage":
				case "sendlocation": {
					JObject message = Message(botId, (long)args["chat_id"]);
					message["from"] = User(botId, true);
					if (method == "sendmessage") message["text"] = args["text"];
					else message["location"] = new JObject { ["latitude"] = args["latitude"], ["longitude"] = args["longitude"] };
					return message;
				}
				case "answercallbackquery":
				case "deletewebhook":
				case "close":
				case "logout":
					return true;
				case "getchat":
				case "getchatmembercount":
				case "getchatmember": {
					JObject chat;
					lock (m_sync) {
						if (!m_chats.TryGetValue((long)args["chat_id"], out chat)) throw new ArgumentException("chat not found");
					}
					if (method == "getchatmembercount") return 2;
					if (method == "getchatmember") return new JObject { ["status"] = "member", ["user"] = User((long)args["user_id"], (long)args["user_id"] == botId) };
					JObject full = (JObject)chat.DeepClone();
					full["accent_color_id"] = 0;
					full["max_reaction_count"] = 0;
					full["accepted_gift_types"] = new JObject { ["unlimited_gifts"] = false, ["limited_gifts"] = false, ["unique_gifts"] = false, ["premium_subscription"] = false };
					return full;
				}
				default:
					throw new KeyNotFoundException();
			}
		}

		/// <summary>Updates from the offset on (those before it are confirmed and dropped; a negative offset keeps
		/// only the last ones), waiting up to the poll's timeout for one to come.</summary>
		private JArray Updates(int offset, int timeout) {
			DateTime end = DateTime.Now.AddSeconds(timeout);
			lock (m_sync) {
				while (true) {
					if (offset < 0) m_updates.RemoveRange(0, Math.Max(0, m_updates.Count + offset));
					else m_updates.RemoveAll(u => (int)u["update_id"] < offset);
					int left = (int)(end - DateTime.Now).TotalMilliseconds;
					if (m_updates.Count > 0 || left <= 0 || !m_listener.IsListening) return new JArray(m_updates.Select(u => u.DeepClone()));
					Monitor.Wait(m_sync, left);
				}
			}
		}

		public void Dispose() {
			lock (m_sync) {
				m_listener.Stop();
				Monitor.PulseAll(m_sync);
			}
			m_listener.Close();
		}
	}
}
