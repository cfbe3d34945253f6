/*
 * Multiplexes several in-process WebSocket handlers, called channels, over one client WebSocket.
 * Each text frame is parsed as JSON naming a channel and an optional command. With no command, its
 * data is forwarded to that channel's client. The new-channel command checks access, finds a
 * handler for the given path, registers a BosMonChatClient under the channel and runs the handler
 * in the background. The close command closes that channel's session. The request method waits
 * until the socket closes or a frame fails, then closes every channel still registered.
 */
using BosMon;
using BosMon.Config;
using BosMon.Log;
using BosMon.Utils;
using HttpServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Unosquare.Labs.EmbedIO;
using Unosquare.Net;

namespace HttpPages.Pages
{
	public class WsAggregatorPage : Handlers.WsPageBase
	{
		/// <summary>
		/// These helpers lock on the dictionary itself, so any compound step must lock that same
		/// object, as the registration block below does.
		/// </summary>
		private void Add_Locked<TKey, TVal>(	Dictionary<TKey, TVal> dict, TKey key, TVal val)
		{
			lock(dict)
			{
				dict.Add(key, val);
			}
		}
		private bool Remove_Locked<TKey, TVal>(Dictionary<TKey, TVal> dict, TKey key)
		{
			lock(dict)
			{
				return dict.Remove(key);
			}
		}
		private bool ContainsKey_Locked<TKey, TVal>(Dictionary<TKey, TVal> dict, TKey key)
		{
			lock(dict)
			{
				return dict.ContainsKey(key);
			}
		}
		private bool TryGetValue_Locked<TKey, TVal>(Dictionary<TKey, TVal> dict, TKey key, out TVal val)
		{
			lock(dict)
			{
				return dict.TryGetValue(key, out val);
			}
		}
		private TVal[] ValuesToArray_Locked<TKey, TVal>(Dictionary<TKey, TVal> dict)
		{
			lock(dict)
			{
				return dict.Values.ToArray();
			}
		}
		public override async Task<HttpStatusCode?> WebSocketRequestEventHandlerAsync(IBosMonWebSocketListenerContext context, CancellationToken ct)
		{
			var closed = false;
			// The count starts at zero, so WaitAsync blocks until the close handler or a failed
			// frame releases it.
			var locker = new SemaphoreSlim(0, 10);
			var aggregatedClients = new System.Collections.Generic.Dictionary<int, BosMonChatClient>();

			async Task PassMessage(Unosquare.Net.MessageEventArgs e)
			{
				// parse simple json
				Msgevent msg = SimpleJson.DeserializeObject<Msgevent>(e.Data);
				if (null == msg)
					return;

				if (null == msg.cmd)
				{
					if (null != msg.data)
					{
						if (TryGetValue_Locked(aggregatedClients, msg.chan, out var sendSocket))
						{
							sendSocket.GetSession().Send(Opcode.Text, msg.data);
						}
						else
						{
							await context.WebSocket.SendWebSocketAsync(string.Format("channel {0} not found", msg.chan), ct).ConfigureAwait(false);
						}
					}
				}
				else if (msg.cmd == Lang.bosmon_wscmd_new)
				{
					// This check only gives an early reply; the locked re-check below is what
					// stops duplicates, since another frame may register the same channel in
					// between.
					if (ContainsKey_Locked(aggregatedClients, msg.chan))
					{
						await context.WebSocket.SendWebSocketAsync(string.Format("channel {0} already open", msg.chan), ct).ConfigureAwait(false);
						return;
					}
					// A malformed path throws here; messageHandler catches the exception, logs it
					// and ends the whole connection.
					Uri uri = new Uri(msg.data);
					// The access check and the handler lookup both use the lowercased path, so
					// paths match regardless of case.
					if (((IBosMonHttpListenerContext)context).Account.CheckPath(msg.data.ToLowerInvariant()) != BosMon.UserManagement.AccessResult.Allowed)
					{
						await context.WebSocket.SendWebSocketAsync(string.Format("channel {0}: access denied", msg.chan), ct).ConfigureAwait(false);
						return;
					}
					if (!context.WebServer.TryGetWebSocketHandler(msg.data.ToLowerInvariant(), out var wsp, out var obj))
					{
						// path not found
						await context.WebSocket.SendWebSocketAsync(string.Format("channel {0}: path not found", msg.chan), ct).ConfigureAwait(false);
						return;
					}
					var invokeClient = new BosMonChatClient(msg.chan, uri, context) { Account = ((IBosMonHttpListenerContext)context).Account };

					bool added;
					lock (aggregatedClients)
					{
						added = !aggregatedClients.ContainsKey(msg.chan);
						if (added)
							aggregatedClients.Add(msg.chan, invokeClient);
					}
					if (!added)
					{
						await context.WebSocket.SendWebSocketAsync(string.Format("channel {0} already open", msg.chan), ct).ConfigureAwait(false);
						return;
					}

					// The handler is not awaited, so this callback returns and later frames for
					// other channels keep being processed.
					_ = Task.Run(async () =>
					{
						// The channel is registered before its handler starts and is removed in
						// the finally block however the handler ends.
						try
						{
							await wsp(invokeClient, ct).ConfigureAwait(false);
						}
						finally
						{
							Remove_Locked(aggregatedClients, msg.chan);
						}
					}, ct);
				}
				else if (msg.cmd == Lang.bosmon_wscmd_close)
				{
					if (TryGetValue_Locked(aggregatedClients, msg.chan, out var wsAgg))
					{
						// This only closes the session; the dictionary entry stays until the
						// handler task's finally block removes it.
						wsAgg.GetSession().Close(CloseStatusCode.Normal, Lang.bosmon_close_by_user_command);
					}
					else
					{
						await context.WebSocket.SendWebSocketAsync(string.Format("channel {0} not found", msg.chan), ct).ConfigureAwait(false);
					}
				}
				// unknown message
			}

			async Task CloseClientsAsync(IEnumerable<BosMonChatClient> clients)
			{
				foreach (var client in clients)
				{
					await client.GetSession().CloseAsync(CloseStatusCode.Undefined, null, ct).ConfigureAwait(false);
				}
			}

			Unosquare.Net.DataFrameEventHandler messageHandler = async (s, e) =>
			{
				try
				{
					await PassMessage(e).ConfigureAwait(false);
				}
				catch (System.Exception ex)
				{
					BosMonLog.WriteException(LogSeverity.Error, nameof(WsAggregatorPage), nameof(PassMessage), ex);
					// Any exception while handling one frame ends the connection for all channels.
					closed = true;
					locker.Release();
				}
			};
			Unosquare.Net.CloseEventHandler closeHandler = (o, e) =>
			{
				closed = true;
				locker.Release();
			};

			var sem = context.WebSocket.AddSubscribers(messageHandler, closeHandler);
			var socketContext = context.WebSocket.QueuedContext;
			try
			{
				// Each release wakes the loop once so it can recheck closed. If ct is cancelled,
				// WaitAsync throws, and the channels below are not closed.
				while (!closed)
				{
					await locker.WaitAsync(ct).ConfigureAwait(false);
				}
			}
			finally
			{
				// sem is only marked ignored while the socket's queued context is still the one
				// captured at subscription.
				if (socketContext == context.WebSocket.QueuedContext)
					sem.Ignore = true;
			}

			// The values are copied under the lock so closing does not enumerate the dictionary
			// while handler tasks remove entries.
			await CloseClientsAsync(ValuesToArray_Locked(aggregatedClients)).ConfigureAwait(false);
			return null;
		}
	}
}
