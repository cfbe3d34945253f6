/*
 * Serves vehicle markers as JSON, either once over plain HTTP or as a live WebSocket feed. When a
 * socket opens, the code works out which vehicles the account may see, subscribes to four static
 * relays and to the account's tags, and sends a full snapshot. After that, each relayed position,
 * status or description event is checked against the filter and sent as a single record. The
 * serialized text is cached on the shared payload, so other connections reuse it. A description
 * import resends the snapshot. An account change that alters the filter closes the socket, and
 * closing undoes every subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AddTelegramDescriptions;
using BosMon;
using BosMon.Data;
using BosMon.Data.Location;
using BosMon.Data.Processors;
using BosMon.Data.Serialization;
using BosMon.Log;
using BosMon.UserManagement;
using BosMon.Utils;
using Unosquare.Labs.EmbedIO;
using Unosquare.Net;

namespace HttpPages.Handlers
{
	/// <summary>
	/// Instance fields hold the filter and subscription state that WebsocketOpenedAsync sets and
	/// WebsocketClosedAsync clears, while the relays below are static and shared across instances.
	/// </summary>
	public class MarkersWsApiPage : BosMonWsControllerBase
	{
		/// <summary>
		/// Writes a named sequence as one object: Begin, then Write(name, items), then End, with an
		/// empty object name. The sequence is stored unenumerated, so a lazy vehicle query runs
		/// only when the writer reads it.
		/// </summary>
		private sealed class NamedSerializable : IBosMonSerializable
		{
			private readonly IEnumerable<IBosMonSerializable> _vehicles;

			private readonly string _groupName;

			public NamedSerializable(string group, IEnumerable<IBosMonSerializable> vehicles)
			{
				_groupName = group;
				_vehicles = vehicles;
			}

			public void GetSerializedData(IBosMonSerializationWriter writer,
				IBosMonSerializationAdditionalInfo additionalInfo)
			{
				writer.Begin();
				writer.Write(_groupName, _vehicles, additionalInfo);
				writer.End();
			}

			public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Fans one source event out to any number of handlers. RaiseEvent builds a single payload
		/// per source event and passes that same instance to every handler.
		/// </summary>
		private abstract class RelayBase<T> where T : EventArgs
		{
			/// <summary>
			/// Number of live Subscribe calls not yet matched by Unsubscribe; crossing 0↔1 hooks or
			/// unhooks the source event.
			/// </summary>
			private int _subscriberCount;

			private readonly object _subscriptionLock = new object();

			private event EventHandler<EventPayload<T>> Raised;

			protected abstract void OnFirstSubscribed();

			protected abstract void OnLastUnsubscribed();

			public void Subscribe(EventHandler<EventPayload<T>> handler)
			{
				// Relays are static and shared by every open connection: the first subscriber
				// hooks the source event and the last one unhooks it, so each source has one
				// handler no matter how many clients listen. The count change, the hook and the
				// handler add run together under one lock.
				lock (_subscriptionLock)
				{
					if (Interlocked.Increment(ref _subscriberCount) == 1)
					{
						OnFirstSubscribed();
					}
					Raised += handler;
				}
			}

			public void Unsubscribe(EventHandler<EventPayload<T>> handler)
			{
				lock (_subscriptionLock)
				{
					// Reaching zero unhooks the source before the handler is removed. Callers must
					// pair each Unsubscribe with an earlier Subscribe, which
					// StopListenEventProcessors enforces per instance.
					if (Interlocked.Decrement(ref _subscriberCount) == 0)
					{
						OnLastUnsubscribed();
					}
					Raised -= handler;
				}
			}

			protected void RaiseEvent(EventPayload<T> payload)
			{
				// Handlers run synchronously on the raising thread. They are async void, so each
				// returns to the loop at its first await, and later handlers do not wait for
				// earlier sends.
				Raised?.Invoke(this, payload);
			}
		}

		/// <summary>
		/// Event arguments plus a lazily filled serialized string, shared by every handler that
		/// receives this payload.
		/// </summary>
		private sealed class EventPayload<T> : EventArgs where T : EventArgs
		{
			public readonly T Args;

			private string _serialized;

			public EventPayload(T args)
			{
				Args = args;
			}

			public string GetSerializedPayload()
			{
				return _serialized;
			}

			private void SetSerializedPayload(string serialized)
			{
				_serialized = serialized;
			}

			/// <summary>
			/// Serializes only on the first call; later calls return the cached string and ignore
			/// their arguments. For example, if the first connection to pass the filter serializes
			/// a VehicleStatusRecord, a second connection takes the GetSerializedPayload branch and
			/// sends that same text.
			/// </summary>
			public string Serialize2(IBosMonSerializationWriter writer, IBosMonSerializable serializable)
			{
				if (GetSerializedPayload() == null)
				{
					SetSerializedPayload(writer.Serialize(serializable));
				}
				return GetSerializedPayload();
			}
		}

		private sealed class PositionModifiedRelay : RelayBase<PositionModifiedEventArgs>
		{
			protected override void OnFirstSubscribed()
			{
				// The processor is fetched by name on each hook and unhook, so both calls reach
				// the instance the host returns for "position_processor".
				Instance.Host.GetEventProcessor<IPositionEventProcessor>("position_processor").PositionModifiedEvent +=
					HandlePositionModified;
			}

			protected override void OnLastUnsubscribed()
			{
				Instance.Host.GetEventProcessor<IPositionEventProcessor>("position_processor").PositionModifiedEvent -=
					HandlePositionModified;
			}

			private void HandlePositionModified(object sender, PositionModifiedEventArgs e)
			{
				RaiseEvent(new EventPayload<PositionModifiedEventArgs>(e));
			}
		}

		private sealed class VehicleStatusRelay : RelayBase<VehicleStatusEventArgs>
		{
			protected override void OnFirstSubscribed()
			{
				Instance.Host.GetEventProcessor<IVehicleStatusEventProcessor>("status_processor").StatusChangedEvent +=
					HandleStatusChanged;
			}

			private void HandleStatusChanged(object sender, VehicleStatusEventArgs e)
			{
				RaiseEvent(new EventPayload<VehicleStatusEventArgs>(e));
			}

			protected override void OnLastUnsubscribed()
			{
				Instance.Host.GetEventProcessor<IVehicleStatusEventProcessor>("status_processor").StatusChangedEvent -=
					HandleStatusChanged;
			}
		}

		private sealed class DescriptionModifiedRelay : RelayBase<DescriptionsModifiedEventArgs>
		{
			protected override void OnFirstSubscribed()
			{
				AddTelegramDescriptionsPlugin.OnVehicleModified += HandleVehicleModified;
			}

			private void HandleVehicleModified(object sender, DescriptionsModifiedEventArgs e)
			{
				// A Delete whose description is already empty is not forwarded to any connection.
				if (e.Action == DescriptionsModifiedEventArgs.ACTIONS.Delete && e.Description.IsEmpty())
				{
					return;
				}
				RaiseEvent(new EventPayload<DescriptionsModifiedEventArgs>(e));
			}

			protected override void OnLastUnsubscribed()
			{
				AddTelegramDescriptionsPlugin.OnVehicleModified -= HandleVehicleModified;
			}
		}

		private sealed class DescriptionActionRelay : RelayBase<DescriptionsActionEventArgs>
		{
			protected override void OnFirstSubscribed()
			{
				AddTelegramDescriptionsPlugin.OnAction += HandleAction;
			}

			private void HandleAction(object sender, DescriptionsActionEventArgs e)
			{
				// Only Import actions are forwarded; every other action is dropped here.
				if (e.Action == DescriptionsActionEventArgs.ACTIONS.Import)
				{
					RaiseEvent(new EventPayload<DescriptionsActionEventArgs>(e));
				}
			}

			protected override void OnLastUnsubscribed()
			{
				AddTelegramDescriptionsPlugin.OnAction -= HandleAction;
			}
		}

		/// <summary>
		/// True means every vehicle is visible: either there is no account, or one of the account's
		/// tags carries the filter-all rule. When false, visibility depends on _filter.
		/// </summary>
		private bool _filterEnabled;

		private bool _isBindEvents;

		/// <summary>
		/// Account tags that carry the filter-vehicles rule. Null when there are none, and with
		/// _filterEnabled false that yields no vehicles.
		/// </summary>
		private AccountTag[] _filter;

		/// <summary>
		/// Account tags captured when listening began. They are used to detect tag-set changes and
		/// to unhook exactly the tags that were hooked.
		/// </summary>
		private AccountTag[] _listenedVehicles = new AccountTag[0];

		private IAccountSettings _listenedAccount;

		/// <summary>
		/// 1 while the account-change handlers are hooked. The Exchange in UnsubscribeAccountTags
		/// makes the unhooking happen at most once.
		/// </summary>
		private int _isResending = 0;

		/// <summary>
		/// Set to 1 by the first close request so later account changes do not close the socket
		/// again.
		/// </summary>
		private int _isKilling = 0;

		private readonly IBosMonSerializationWriterFactory _serializationWriterFactory;

		/// <summary>
		/// Both processors are looked up once, when the instance is created, and then used by every
		/// query and handler.
		/// </summary>
		private readonly IVehicleStatusEventProcessor _statusEventProcessor =
			Instance.Host.GetEventProcessor<IVehicleStatusEventProcessor>("status_processor");

		private readonly IPositionEventProcessor _positionEventProcessor =
			Instance.Host.GetEventProcessor<IPositionEventProcessor>("position_processor");

		public MarkersWsApiPage(BosMonJsonSerializationWriterFactory serializationWriterFactory)
		{
			_serializationWriterFactory = serializationWriterFactory;
		}

		private static PositionModifiedRelay _positionModifiedRelay = new PositionModifiedRelay();

		private static VehicleStatusRelay _vehicleStatusRelay = new VehicleStatusRelay();

		private static DescriptionModifiedRelay _descriptionModifiedRelay = new DescriptionModifiedRelay();

		private static DescriptionActionRelay _descriptionActionRelay = new DescriptionActionRelay();

		/// <summary>
		/// Picks the snapshot source: all vehicles, vehicles matching _filter, or none. The result
		/// is a lazy iterator that reads the processors when it is enumerated.
		/// </summary>
		private IEnumerable<VehicleStatusRecord> _getVehiclesWithProcessors()
		{
			if (_filterEnabled)
			{
				return GetFilteredVehiclesWithProcessors(_statusEventProcessor, _positionEventProcessor);
			}
			if (_filter != null)
			{
				return GetFilteredVehicleWithProcessors(_statusEventProcessor, _positionEventProcessor, _filter);
			}
			return Enumerable.Empty<VehicleStatusRecord>();
		}

		/// <summary>
		/// A live position wins. Otherwise non-empty base coordinates from the description are
		/// used. A vehicle with neither is left out of the snapshot.
		/// </summary>
		private static IEnumerable<VehicleStatusRecord> GetFilteredVehiclesWithProcessors(
			IVehicleStatusEventProcessor statusEventProcessor,
			IPositionEventProcessor positionEventProcessor)
		{
			IVehicleWithStatus[] vehicles = statusEventProcessor.GetVehicles();
			foreach (IVehicleWithStatus vehicle in vehicles)
			{
				if (positionEventProcessor.TryGetPosition(vehicle.Address, out var position))
				{
					yield return new VehicleStatusRecord(vehicle, position);
				}
				else if (vehicle.Description != null && !vehicle.Description.BaseCoordinates.IsEmpty())
				{
					yield return new VehicleStatusRecord(vehicle, vehicle.Description.BaseCoordinates);
				}
			}
		}

		/// <summary>
		/// Keeps a vehicle only if at least one of its description tags appears in accountTags,
		/// compared through Array.IndexOf equality. Vehicles without a description are skipped, and
		/// placement then follows the same position rules as above.
		/// </summary>
		private static IEnumerable<VehicleStatusRecord> GetFilteredVehicleWithProcessors(
			IVehicleStatusEventProcessor statusEventProcessor,
			IPositionEventProcessor positionEventProcessor,
			AccountTag[] accountTags)
		{
			IVehicleWithStatus[] vehicles = statusEventProcessor.GetVehicles();
			foreach (IVehicleWithStatus vehicle in vehicles)
			{
				IEnumerable<AccountTag> enumerable = vehicle.Description?.GetTags();
				if (enumerable == null)
				{
					continue;
				}
				bool flag = false;
				foreach (AccountTag item in enumerable)
				{
					if (Array.IndexOf(accountTags, item) >= 0)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					continue;
				}
				if (positionEventProcessor.TryGetPosition(vehicle.Address, out var position))
				{
					yield return new VehicleStatusRecord(vehicle, position);
				}
				else if (vehicle.Description != null && !vehicle.Description.BaseCoordinates.IsEmpty())
				{
					yield return new VehicleStatusRecord(vehicle, vehicle.Description.BaseCoordinates);
				}
			}
		}

		/// <summary>
		/// Applies the snapshot visibility rule to one address. A null result tells the event
		/// handlers to drop the event for this connection.
		/// </summary>
		private static IVehicleWithStatus GetVehicle(IVehicleStatusEventProcessor processor, string address,
			bool filterEnabled, AccountTag[] filter)
		{
			IVehicleWithStatus vehicle = processor.GetVehicle(address);
			if (filterEnabled)
			{
				return vehicle;
			}
			if (filter == null)
			{
				return null;
			}
			if (vehicle.Description != null)
			{
				foreach (AccountTag tag in vehicle.Description.GetTags())
				{
					if (Array.IndexOf(filter, tag) >= 0)
					{
						return vehicle;
					}
				}
			}
			return null;
		}

		private void FillFilterData(IAccountSettings settings)
		{
			FillFilterData(settings, out _filterEnabled, out _filter);
		}

		/// <summary>
		/// A null account means all vehicles. Otherwise the first filter-all rule on any tag sets
		/// enabled and returns at once with tags null. A tag with a filter-vehicles rule is added
		/// once, because of the break. Example: tag A has filter-vehicles and tag B has no rules,
		/// giving enabled false and tags [A]. With no matching rules the result is false and null,
		/// so nothing is shown.
		/// </summary>
		private static void FillFilterData(IAccountSettings settings, out bool enabled, out AccountTag[] tags)
		{
			enabled = false;
			tags = null;
			if (settings == null)
			{
				enabled = true;
				return;
			}
			List<AccountTag> list = new List<AccountTag>();
			// Rule ids are derived from these names through CreateUID and compared with
			// ITagRule.Id.
			int tagRuleId = BosMon.Utils.Misc.CreateUID("tag_rule.filter_all_vehicles");
			int tagRuleId2 = BosMon.Utils.Misc.CreateUID("tag_rule.filter_vehicles");
			foreach (AccountTag tag in settings.GetTags())
			{
				foreach (ITagRule tagRule in tag.GetTagRules())
				{
					if (tagRule.Id == tagRuleId)
					{
						enabled = true;
						return;
					}
					if (tagRule.Id == tagRuleId2)
					{
						list.Add(tag);
						break;
					}
				}
			}
			if (list.Count > 0)
			{
				tags = list.ToArray();
			}
		}

		/// <summary>
		/// With no account (anonymous), nothing is watched. Otherwise OnAccountModified is hooked
		/// to the account, to each of its current tags, and to the global tag-rule and account-tag
		/// collections.
		/// </summary>
		private void ListenAccountTags(IAccountSettings settings)
		{
			if (settings != null)
			{
				_listenedAccount = settings;
				_listenedVehicles = settings.GetTags().ToArray();
				// Marked before hooking so that UnsubscribeAccountTags knows there is something to
				// unhook.
				Interlocked.Exchange(ref _isResending, 1);
				_listenedAccount.ObservableItemModifiedEvent += OnAccountModified;
				AccountTag[] listenedVehicles = _listenedVehicles;
				foreach (AccountTag accountTag in listenedVehicles)
				{
					accountTag.ObservableItemModifiedEvent += OnAccountModified;
				}
				IAccessManager accessManager = AccessManager.GetInstance();
				accessManager.TagRules.OnModified += OnAccountModified;
				accessManager.AccountTags.OnModified += OnAccountModified;
			}
		}

		/// <summary>
		/// Does nothing unless ListenAccountTags ran with an account. It unhooks the same tag
		/// snapshot that was hooked, even if the account's tags have since changed.
		/// </summary>
		private void UnsubscribeAccountTags()
		{
			if (Interlocked.Exchange(ref _isResending, 0) != 0)
			{
				_listenedAccount.ObservableItemModifiedEvent -= OnAccountModified;
				AccountTag[] listenedVehicles = _listenedVehicles;
				foreach (AccountTag accountTag in listenedVehicles)
				{
					accountTag.ObservableItemModifiedEvent -= OnAccountModified;
				}
				IAccessManager accessManager = AccessManager.GetInstance();
				accessManager.TagRules.OnModified -= OnAccountModified;
				accessManager.AccountTags.OnModified -= OnAccountModified;
			}
		}

		/// <summary>
		/// Recomputes the filter. If the tag set and the resulting filter both match what this
		/// connection uses, the change is ignored; otherwise the socket is closed once with Normal
		/// status. Being async void, it catches and logs any failure.
		/// </summary>
		private async void OnAccountModified(object sender, EventArgs e)
		{
			try
			{
				IAccountSettings account = _listenedAccount;
				if (AccountTagsSequenceEquals(_listenedAccount.GetTags().ToArray(), _listenedVehicles))
				{
					FillFilterData(account, out var enabled, out var tags);
					if (enabled == _filterEnabled && AccountTagsSequenceEquals(tags, _filter))
					{
						return;
					}
				}
				if (Interlocked.Exchange(ref _isKilling, 1) == 0)
				{
					await CloseWebSocketAsync(CloseStatusCode.Normal, string.Empty).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			catch (Exception exception)
			{
				BosMonLog.WriteException(LogSeverity.Warning, "Handlers", "MarkersWsApi.IAccountModified", exception);
			}
		}

		/// <summary>
		/// Compares as sets: order and duplicates are ignored and null counts as empty. Example:
		/// [A,B] and [B,A,A] give true; null and [] give true.
		/// </summary>
		private static bool AccountTagsSequenceEquals(AccountTag[] first, AccountTag[] second)
		{
			first = first ?? new AccountTag[0];
			HashSet<AccountTag> hashSet = new HashSet<AccountTag>(first);
			second = second ?? new AccountTag[0];
			return hashSet.SetEquals(second);
		}

		/// <summary>
		/// One-shot HTTP variant: it computes the filter from the request's account (null means all
		/// vehicles) and responds with the full snapshot and status 200.
		/// </summary>
		public async Task<HttpStatusCode?> SendMarkersViaHttpAsync(CancellationToken ct)
		{
			FillFilterData(HttpContext.Account);
			IBosMonSerializationWriter serializationWriter = _serializationWriterFactory.CreateInstance();
			string data = serializationWriter.Serialize(new NamedSerializable("bosmon", _getVehiclesWithProcessors()));
			await HttpContext.RespondAsync(data, "application/json; charset=utf-8", ct)
				.ConfigureAwait(continueOnCapturedContext: false);
			return HttpStatusCode.OK;
		}

		/// <summary>
		/// Relays are subscribed before the snapshot is built, so changes raised while it is built
		/// and sent are also delivered. Such an update can go out before the snapshot.
		/// </summary>
		public override async Task WebsocketOpenedAsync(CancellationToken ct)
		{
			if (HttpContext.Account == null)
			{
				_filterEnabled = true;
			}
			else
			{
				FillFilterData(HttpContext.Account);
			}
			StartListenEventProcessors();
			ListenAccountTags(HttpContext.Account);
			IBosMonSerializationWriter serializationWriter = _serializationWriterFactory.CreateInstance();
			string data = serializationWriter.Serialize(new NamedSerializable("bosmon", _getVehiclesWithProcessors()));
			await WebSocketContext.WebSocket.SendWebSocketAsync(data, ct).ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// Each step has its own guard, so a part that was never hooked is skipped.
		/// </summary>
		public override async Task WebsocketClosedAsync(CancellationToken ct)
		{
			StopListenEventProcessors();
			UnsubscribeAccountTags();
		}

		public override Task<HttpStatusCode?> HttpRequestAsync(CancellationToken ct)
		{
			return SendMarkersViaHttpAsync(ct);
		}

		private void StartListenEventProcessors()
		{
			_positionModifiedRelay.Subscribe(OnPositionModified);
			_vehicleStatusRelay.Subscribe(OnVehicleStatusModified);
			_descriptionModifiedRelay.Subscribe(OnDescriptionModified);
			_descriptionActionRelay.Subscribe(OnDescriptionAction);
			// Set only after all four subscriptions, and read by StopListenEventProcessors to
			// decide whether to unsubscribe.
			_isBindEvents = true;
		}

		/// <summary>
		/// An import sends a fresh full snapshot instead of a single record. The payload's
		/// arguments and cache are not used.
		/// </summary>
		private async void OnDescriptionAction(object sender, EventPayload<DescriptionsActionEventArgs> e)
		{
			try
			{
				string data = _serializationWriterFactory.CreateInstance()
					.Serialize(new NamedSerializable("bosmon", _getVehiclesWithProcessors()));
				await WebSocketContext.WebSocket.SendWebSocketAsync(data, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (Exception exception)
			{
				BosMonLog.WriteException(LogSeverity.Warning, "Handlers", "MarkersWsApi.DescriptionAction", exception);
			}
		}

		/// <summary>
		/// Cases: filtered out sends nothing; already serialized resends the cache; a non-empty
		/// description sends a record at the live position, else at the base coordinates, else only
		/// the address string. An empty description also sends only the address string.
		/// </summary>
		private async void OnDescriptionModified(object sender, EventPayload<DescriptionsModifiedEventArgs> e)
		{
			try
			{
				// The vehicle is looked up by the description's address, so the current status and
				// description come from the status processor, not the event.
				IVehicleWithStatus vehicle = GetVehicle(_statusEventProcessor, e.Args.Description.Address, _filterEnabled,
					_filter);
				if (vehicle == null)
				{
					return;
				}
				else if (e.GetSerializedPayload() != null)
				{
					await WebSocketContext.WebSocket.SendWebSocketAsync(e.GetSerializedPayload(), CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				}
				else if (vehicle.Description != null && !vehicle.Description.IsEmpty())
				{
					if (_positionEventProcessor.TryGetPosition(vehicle.Address, out var position))
					{
						IBosMonSerializationWriter serializationWriter = _serializationWriterFactory.CreateInstance();
						string data = e.Serialize2(serializationWriter, new VehicleStatusRecord(vehicle, position));
						await WebSocketContext.WebSocket.SendWebSocketAsync(data, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
					}
					else if (vehicle.Description != null && !vehicle.Description.BaseCoordinates.IsEmpty())
					{
						IBosMonSerializationWriter serializationWriter2 = _serializationWriterFactory.CreateInstance();
						string data2 = e.Serialize2(serializationWriter2,
							new VehicleStatusRecord(vehicle, vehicle.Description.BaseCoordinates));
						await WebSocketContext.WebSocket.SendWebSocketAsync(data2, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
					}
					else
					{
						IBosMonSerializationWriter serializationWriter3 = _serializationWriterFactory.CreateInstance();
						string data3 = e.Serialize2(serializationWriter3, new SerializableString(vehicle.Address));
						await WebSocketContext.WebSocket.SendWebSocketAsync(data3, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
					}
				}
				else
				{
					IBosMonSerializationWriter serializationWriter4 = _serializationWriterFactory.CreateInstance();
					string data4 = e.Serialize2(serializationWriter4, new SerializableString(vehicle.Address));
					await WebSocketContext.WebSocket.SendWebSocketAsync(data4, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			catch (Exception exception)
			{
				BosMonLog.WriteException(LogSeverity.Warning, "Handlers", "MarkersWsApi.DescriptionModified", exception);
			}
		}

		/// <summary>
		/// A status change for a visible vehicle is sent with its live position, or with its base
		/// coordinates. If it has neither, nothing is sent.
		/// </summary>
		private async void OnVehicleStatusModified(object sender, EventPayload<VehicleStatusEventArgs> e)
		{
			try
			{
				IVehicleWithStatus vehicle = GetVehicle(_statusEventProcessor, e.Args.Item.Address, _filterEnabled,
					_filter);
				if (vehicle == null)
				{
					return;
				}
				else if (e.GetSerializedPayload() != null)
				{
					await WebSocketContext.WebSocket.SendWebSocketAsync(e.GetSerializedPayload(), CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				}
				else if (_positionEventProcessor.TryGetPosition(vehicle.Address, out var position))
				{
					IBosMonSerializationWriter serializationWriter = _serializationWriterFactory.CreateInstance();
					string data = e.Serialize2(serializationWriter, new VehicleStatusRecord(vehicle, position));
					await WebSocketContext.WebSocket.SendWebSocketAsync(data, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				}
				else if (vehicle.Description != null && !vehicle.Description.BaseCoordinates.IsEmpty())
				{
					IBosMonSerializationWriter serializationWriter2 = _serializationWriterFactory.CreateInstance();
					string data2 = e.Serialize2(serializationWriter2,
						new VehicleStatusRecord(vehicle, vehicle.Description.BaseCoordinates));
					await WebSocketContext.WebSocket.SendWebSocketAsync(data2, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			catch (Exception exception)
			{
				BosMonLog.WriteException(LogSeverity.Warning, "Handlers", "MarkersWsApi.VehicleModifiedEvent", exception);
			}
		}

		/// <summary>
		/// The event's own position is used directly instead of querying the position processor.
		/// </summary>
		private async void OnPositionModified(object sender, EventPayload<PositionModifiedEventArgs> e)
		{
			try
			{
				IVehicleWithStatus vehicle = GetVehicle(_statusEventProcessor, e.Args.Position.Address, _filterEnabled,
					_filter);
				if (vehicle == null)
				{
					return;
				}
				else if (e.GetSerializedPayload() != null)
				{
					await WebSocketContext.WebSocket.SendWebSocketAsync(e.GetSerializedPayload(), CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				}
				else
				{
					IBosMonSerializationWriter serializationWriter = _serializationWriterFactory.CreateInstance();
					string data = e.Serialize2(serializationWriter, new VehicleStatusRecord(vehicle, e.Args.Position));
					await WebSocketContext.WebSocket.SendWebSocketAsync(data, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			catch (Exception exception)
			{
				BosMonLog.WriteException(LogSeverity.Warning, "Handlers", "MarkersWsApi.PositionModifiedEvent", exception);
			}
		}

		/// <summary>
		/// The flag makes each relay lose this connection's subscriber exactly once, which keeps
		/// the shared counters that decide unhooking correct.
		/// </summary>
		private void StopListenEventProcessors()
		{
			if (_isBindEvents)
			{
				_isBindEvents = false;
				_positionModifiedRelay.Unsubscribe(OnPositionModified);
				_vehicleStatusRelay.Unsubscribe(OnVehicleStatusModified);
				_descriptionModifiedRelay.Unsubscribe(OnDescriptionModified);
				_descriptionActionRelay.Unsubscribe(OnDescriptionAction);
			}
		}
	}
}
