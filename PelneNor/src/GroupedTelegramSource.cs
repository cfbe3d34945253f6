/*
 * Merges telegrams from several other configured sources into one stream that is republished under
 * this source's own Id. SourceStart subscribes to the telegram event processor.
 * GroupedTelegramSource_TelegramEvent then matches each foreign telegram to a route and filters
 * it, either at once or after a wait on the worker. _RangeAlarm then copies the telegram with new
 * flags, Id and timestamp. The copy goes through the optional grouping handler and the
 * PocsagRepeatFilter, or straight back to the event processor. Routes are rebuilt from
 * _SourceSlots under a lock whenever the source or range-alarm handler collections change.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using BosMon;
using BosMon.Prefs;
using BosMon.Log;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Data.Processors;
using BosMon.Utils;
using BosMon.Exceptions;
using BosMon.Collections;

using PelneNor.TelegramGrouping;
using PelneNor.RangeAlarm;

internal sealed class GroupedTelegramSource : MonitoredTelegramSource {
	/// <summary>
	/// The explicit values 0 and 1 are what WriteConfiguration stores and ReadConfiguration parses
	/// back, so they must not change.
	/// </summary>
	public enum AGGREGATE_MODE { Aggregate = 0, Redundancy = 1 };

	/// <summary>
	/// Limit of nested _RangeAlarm calls on one thread; the ninth nested entry is refused and the
	/// telegram is dropped.
	/// </summary>
	private const int                     MaxRoutingDepth = 8;

	private TelegramGroupingConfiguration _TelegramGroupingConfiguration;
	private RangeAlarmConfiguration       _RangeAlarmConfiguration;

	/// <summary>
	/// Created in the constructors from the value _AddDropInfo has at that moment;
	/// ReadConfiguration changing _AddDropInfo later neither creates nor removes this filter.
	/// </summary>
	private PocsagRepeatFilter            _TelegramGrouper = null;
	private TelegramGroupingHandler       _TelegramGrouping = null;
	private RangeAlarmMonitor             _RangeAlarmProcessor = null;

	private readonly Object               _SourcesSync = new Object();
	/// <summary>
	/// Configured entries, kept in slot order; in Redundancy mode that order decides which source
	/// wins.
	/// </summary>
	private SourceEntry[]                 _SourceSlots = null;
	/// <summary>
	/// Resolved routes built from _SourceSlots by RebuildMonitoringSources; the whole array is
	/// swapped, never changed in place, so readers may take a local copy without locking.
	/// </summary>
	private SourceRoute[]                 _SourceRoutes = null;

	private ITelegramEventProcessor       _EventProcessor = null;
	private IRangeAlarmEventProcessor     _RangeAlarmEventProcessor = null;

	/// <summary>
	/// SourceStop sets this to end pending deferred waits; SourceStart replaces it with a fresh
	/// unsignalled event.
	/// </summary>
	private ManualResetEvent              _NewSourceEvent = new ManualResetEvent(false);

	/// <summary>
	/// One counter per thread, so nesting on one thread does not limit routing running in parallel
	/// on another.
	/// </summary>
	[ThreadStatic]
	private static int                    _RoutingDepth;

	/// <summary>
	/// Makes the routing-depth warning appear at most once per start; SourceStart clears it.
	/// </summary>
	private bool                          _Warned = false;
	private bool                          _SourceStarted = false;
	private bool                          _SourceEnabled = true;
	private AGGREGATE_MODE                _AggregateMode = AGGREGATE_MODE.Aggregate;

	private bool                          _InvertEnabled = true;
	private bool                          _AddDropInfo = true;
	private bool                          _DumpAllTelegrams = false;

	/*****************************************
	 * constructor
	 ****/

	public GroupedTelegramSource() : base() {
		_TelegramGroupingConfiguration = new TelegramGroupingConfiguration();
		_RangeAlarmConfiguration = new RangeAlarmConfiguration();

		// _AddDropInfo still holds its field initializer here, not a value read from
		// configuration.
		if (_AddDropInfo) {
			_TelegramGrouper = new PocsagRepeatFilter();
		}
		Register();
	}

	public GroupedTelegramSource(IBosMonConfigurationStorage BosMonConfigurationStorage) :base(BosMonConfigurationStorage) {
		// The grouping and range-alarm configurations each get their own sub-section of this
		// source's storage.
		_TelegramGroupingConfiguration = new TelegramGroupingConfiguration(BosMonConfigurationStorage.GetSection(ResourceStrings.GetString(1302172129)));
		_RangeAlarmConfiguration = new RangeAlarmConfiguration(BosMonConfigurationStorage.GetSection(ResourceStrings.GetString(1302172054)));

		if (_AddDropInfo) {
			_TelegramGrouper = new PocsagRepeatFilter();
		}
		Register();
	}

	/*****************************************
	 * public overrides
	 ****/

	public override BosMon.Data.SourceState SourceState {
		// Up needs both a started source and at least one resolved route; a started source with
		// zero routes reports Unavailable.
		get {
			if (_SourceStarted) {
				if (_SourceRoutes != null && _SourceRoutes.Length > 0) {
					return SourceState.Up;
				} else {
					return SourceState.Unavailable;
				}
			} else {
				return SourceState.Down;
			}
		}
	}


	public override BosMon.Prefs.IBosMonConfigurationStorage Storage {
		get { return base.Storage; }
		// Re-points both sub-configurations at sections of the new storage so they stay in step
		// with this source.
		set {
			base.Storage = value;
			_TelegramGroupingConfiguration.Storage =  Storage.GetSection(ResourceStrings.GetString(1302172129));
			_RangeAlarmConfiguration.Storage = Storage.GetSection(ResourceStrings.GetString(1302172054));
		}
	}

	public override bool IsSourceEnabled { get { return _SourceEnabled; } }
	public bool GetSourceEnabled() { return _SourceEnabled; }

	/// <summary>
	/// Only stores and persists the flag; a running source is not stopped, but SourceStart refuses
	/// to start while it is false.
	/// </summary>
	public void SetSourceEnabled (bool Enabled) {
		_SourceEnabled = Enabled;
		WriteIfNotNull(ResourceStrings.GetString(1302180625), Enabled);
	}

	public override ITelegramInputProvider Provider { get { return GetSourceSettings().GetSimulatorProvider(); } }


	public AGGREGATE_MODE GetAggregateMode() { return _AggregateMode; }

	public void SetAggregateMode (AGGREGATE_MODE SourceMerge) {
		_AggregateMode = SourceMerge;
		WriteIfNotNull(ResourceStrings.GetString(1302180982), (int)SourceMerge);
	}

	public SourceEntry[] GetSourceSlots() { return _SourceSlots; }

	/// <summary>
	/// Rebinds the slot entries to storage sections named by prefix plus index (for three entries:
	/// 0, 1, 2) and stores the count. Routes are not rebuilt here, so new slots take effect at the
	/// next SourceStart or collection change.
	/// </summary>
	public void SetSourceSlots (SourceEntry[] MonitoringSources) {
		if (Storage != null) {
			// detach the old entries from the storage
			if (_SourceSlots != null) {
				foreach (SourceEntry Source in _SourceSlots) {
					Source.Storage = null;
				}
			}
			_SourceSlots = MonitoringSources;
			// attach the new entries to their storage sections
			if (_SourceSlots != null) {
				int i = 0;
				foreach (SourceEntry Source in _SourceSlots) {
					IBosMonConfigurationStorage SourceStorage;
					// An existing section is reused, so an index that was used before keeps its
					// stored settings.
					if(!Storage.TryGetSection(ResourceStrings.GetString(1302180963) + i.ToString(), out SourceStorage)) {
						SourceStorage = Storage.AddSection(ResourceStrings.GetString(1302180963) + i.ToString());
					}
					Source.Storage = SourceStorage;
					++i;
				}

				Storage.Write(ResourceStrings.GetString(1302180894), _SourceSlots.Length);
			} else {
				Storage.Write(ResourceStrings.GetString(1302180894), 0);
			}
		} else {
			_SourceSlots = MonitoringSources;
		}
	}


	public TelegramGroupingConfiguration GetGroupingConfiguration() { return _TelegramGroupingConfiguration; }
	public RangeAlarmConfiguration GetRangeAlarmConfiguration() { return _RangeAlarmConfiguration; }

	/*****************************************
	 * event & collection handling
	 ****/

	/**
	 * Telegram was processed and should be handled as new telegram from this Source.
	 */
	private void TelegramProcessor_NewTelegramEvent (Object sender, TelegramEventArgs e) {
		try {
			// Output of the PocsagRepeatFilter is republished as a new telegram; any exception,
			// including a failed cast, is only logged at debug level.
			_EventProcessor.NewEvent(this, new TelegramEventArgs((PocsagTelegram)e.Telegram, TelegramEventArgs.TelegramFlags.IsNew));
		} catch (Exception ex) {
			BosMonLog.WriteException(LogSeverity.Debug, ResourceStrings.GetString(1302180865), ResourceStrings.GetString(1302180918), ex);
		}
	}

	private void TelegramGrouping_NewTelegramEvent (Object sender, TelegramEventArgs e) {
		try {
			// Grouped output goes through the repeat filter when one exists, otherwise straight to
			// the event processor.
			if (_TelegramGrouper != null) {
				_TelegramGrouper.AddTelegram((PocsagTelegram)e.Telegram);
			} else {
				_EventProcessor.NewEvent(this, e);
			}
		} catch (Exception ex) {
			BosMonLog.WriteException(LogSeverity.Debug, ResourceStrings.GetString(1302180865), ResourceStrings.GetString(1302180918), ex);
		}
	}

	private void GroupedTelegramSource_TelegramEvent (Object sender, TelegramEventArgs e) {
		try {
			// Skipping our own republished copies keeps them from being routed back through this
			// source.
			if (e.Telegram.SourceId == Id) {
				// it's our own telegram we passed to the system
				return;
			}
			// Telegrams with this flag bit set are ignored unless _DumpAllTelegrams is enabled.
			if (!_DumpAllTelegrams && (e.Telegram.Flags & 0x10000000u) != 0) {
				return;
			}
			// If the routes have not been built yet, the telegram is ignored.
			SourceRoute[] Routes = _SourceRoutes; // local pointer due to concurrency
			if (Routes == null) {
				return;
			}
			AGGREGATE_MODE _AggregateMode = this._AggregateMode;
			// Redundancy: routes are scanned in slot order. For slots A then B, a telegram from B
			// is dropped while A is Up and A's handler is null or not Failed. When A is down or
			// Failed, the scan reaches B and forwards it. A's own telegrams are always forwarded.
			if (_AggregateMode == AGGREGATE_MODE.Redundancy) {
				int idx = 0;
				for (idx = 0; idx < Routes.Length; idx++) {
					SourceRoute Route = Routes[idx];
					if (e.Telegram.SourceId == Route.SourceId) {
						TelegramFilter.Filter.FilterList.MATCH Match = Route.Entry.GetFilters().Matching(e.Telegram);
						// Only the MISSING, PRE_FILTER and TELEGRAM_TYPE results continue to
						// forwarding; any other result ends the scan and the telegram is not
						// forwarded.
						if (Match != TelegramFilter.Filter.FilterList.MATCH.MISSING
							&& Match != TelegramFilter.Filter.FilterList.MATCH.PRE_FILTER
							&& Match != TelegramFilter.Filter.FilterList.MATCH.TELEGRAM_TYPE) {
							break;
						}
						// A positive value defers the telegram: it is multiplied by 1000 and
						// passed to the worker's Wait on _NewSourceEvent. Zero or below forwards
						// it at once.
						int HopTimeout = Route.Entry.GetBaudRate();
						if (HopTimeout > 0) {
							GetSourceSettings().GetWorker().Wait(_NewSourceEvent, HopTimeout * 1000,
								new BackgroundWorkerCallback(_NewSourceEvent_Waiting),
								new DeferredTelegram(Route.Source, Route.Entry, e.Telegram));
							break;
						} else {
							_RangeAlarm(Route.Entry, Route.Source, e.Telegram);
							break;
						}
					} else if (Route.Source.SourceState == SourceState.Up) {
						IRangeAlarmHandler RangeAlarmHandler = Route.Handler;
						if (RangeAlarmHandler == null || RangeAlarmHandler.AlarmState != RANGE_ALARM_STATE.Failed) {
							// a faster more prioritized Source collected this data and runs alive
							// ignore it even if we wouldn't have this data already.
							return;
						}
					}
				}
			} else if (_AggregateMode == AGGREGATE_MODE.Aggregate) {
				// Aggregate: no priority; the first route with the telegram's source id is used,
				// and telegrams whose source has no route are dropped.
				foreach (SourceRoute Route in Routes) {
					if (e.Telegram.SourceId == Route.SourceId) {
						TelegramFilter.Filter.FilterList.MATCH Match = Route.Entry.GetFilters().Matching(e.Telegram);
						if (Match != TelegramFilter.Filter.FilterList.MATCH.MISSING
							&& Match != TelegramFilter.Filter.FilterList.MATCH.PRE_FILTER
							&& Match != TelegramFilter.Filter.FilterList.MATCH.TELEGRAM_TYPE) {
							break;
						}
						int convertedHopTimeout = Route.Entry.GetBaudRate();
						if (convertedHopTimeout > 0) {
							GetSourceSettings().GetWorker().Wait(_NewSourceEvent, convertedHopTimeout * 1000,
								new BackgroundWorkerCallback(_NewSourceEvent_Waiting),
								new DeferredTelegram(Route.Source, Route.Entry, e.Telegram));
							break;
						} else {
							_RangeAlarm(Route.Entry, Route.Source, e.Telegram);
							break;
						}
					}
				}
			}
		} catch (Exception ex) {
			BosMonLog.WriteException(LogSeverity.Debug, ResourceStrings.GetString(1302180865), ResourceStrings.GetString(1302180918), ex);
		}
	}

	private void _NewSourceEvent_Waiting(Boolean TimedOut, Object Item) {
		try {
			// Only a timeout forwards the deferred telegram; a signalled _NewSourceEvent, as set
			// by SourceStop, discards it.
			if (!TimedOut) { return; }
			DeferredTelegram _Item = (DeferredTelegram)Item;
			_RangeAlarm(_Item.Entry, _Item.Source, _Item.Telegram);
		} catch (Exception ex) {
			BosMonLog.WriteException(LogSeverity.Debug, ResourceStrings.GetString(1302180865), ResourceStrings.GetString(1302181084), ex);
		}
	}

	private void _RangeAlarm(SourceEntry Source, ITelegramSource Src, ITelegram Telegram) {
		// A refused entry returns before the try, so ExitRouting is not called for it and the
		// depth count stays balanced.
		if (!TryEnterRouting()) {
			if (!_Warned) {
				_Warned = true;
				String Msg = ResourceStrings.GetString(1302181071) + GetSourceName() + ResourceStrings.GetString(1302181110)
					+ MaxRoutingDepth.ToString() + ResourceStrings.GetString(1302181006);
				BosMonLog.WriteLine(LogSeverity.Fatal, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302180865), Msg);
				BosMon.Instance.Host.ProtocolMessage(Msg);
			}
			return;
		}
		try {
			// With _InvertEnabled, bit 0 of the flags is cleared on the copy, for example 0x3
			// becomes 0x2; otherwise the flags pass unchanged.
			UInt32 _Flags = ApplyFlagMask(Telegram.Flags, _InvertEnabled);
			ITelegram _Telegramm = CopyTelegram(Telegram, 
				_Flags, Id, 
				BosMon.Instance.Host.GetUniqueTimestamp());
			if (_Telegramm != null) {
				// The field is copied to a local because SourceStop can set it to null while this
				// runs.
				TelegramGroupingHandler TelegramGrouping = _TelegramGrouping;
				if (TelegramGrouping != null) {
					PocsagTelegram GroupedTelegram = _Telegramm as PocsagTelegram;
					if (GroupedTelegram != null) {
						// Grouping takes over the copy; its output comes back through
						// TelegramGrouping_NewTelegramEvent.
						TelegramGrouping.AddTelegram(GroupedTelegram);
						return;
					}
				}
				if (_TelegramGrouper != null) {
					PocsagTelegram FilteredTelegram = _Telegramm as PocsagTelegram;
					if (FilteredTelegram != null) {
						// The delay passed is the gap between the new unique timestamp and the
						// original telegram's timestamp.
						_TelegramGrouper.QueueTelegram(FilteredTelegram,
							_Telegramm.Timestamp - Telegram.Timestamp);
						return;
					}
				}
				// Telegrams that are not POCSAG, or any telegram when neither stage exists, are
				// published directly.
				_EventProcessor.NewEvent(this, new TelegramEventArgs(_Telegramm, TelegramEventArgs.TelegramFlags.IsNew));
			}
		} finally {
			// Runs on every path after a successful entry, including the early returns above and
			// exceptions.
			ExitRouting();
		}
	}

	/// <summary>
	/// No lock is needed because the counter is thread-static.
	/// </summary>
	internal static bool TryEnterRouting() {
		if (_RoutingDepth >= MaxRoutingDepth) {
			return false;
		}
		_RoutingDepth++;
		return true;
	}

	internal static void ExitRouting() {
		_RoutingDepth--;
	}

	/// <summary>
	/// Invert only clears the lowest bit; all other bits of Flags are kept.
	/// </summary>
	internal static UInt32 ApplyFlagMask (UInt32 Flags, Boolean Invert) {
		if (!Invert) { return Flags; }
		return Flags & 0xFFFFFFFE;
	}

	/// <summary>
	/// Builds a new telegram of the same kind with the given timestamp, flags and source id,
	/// copying the content fields. Any other telegram kind yields null, which _RangeAlarm treats as
	/// nothing to forward.
	/// </summary>
	internal static ITelegram CopyTelegram (
		ITelegram Telegram, 
		UInt32 Flags, 
		Int32 SourceId,
		Int64 CurrentTimestamp) {
		FmsTelegram FmsTelegram = Telegram as FmsTelegram;
		PocsagTelegram PocsagTelegram = Telegram as PocsagTelegram;

		ITelegram aTelegram = null;
		if (PocsagTelegram != null) {
			aTelegram = new PocsagTelegram(
				CurrentTimestamp,
				PocsagTelegram.Address,
				PocsagTelegram.Message,
				PocsagTelegram.Func,
				Flags,
				SourceId,
				null);
		} else if (FmsTelegram != null) {
			aTelegram = new FmsTelegram(
				CurrentTimestamp,
				FmsTelegram.Address,
				FmsTelegram.Status,
				FmsTelegram.Info,
				Flags,
				SourceId,
				FmsTelegram.Message,
				null);
		} else if (Telegram is ZveiTelegram) {
			aTelegram = new ZveiTelegram (
				CurrentTimestamp,
				Telegram.Address,
				Flags,
				SourceId,
				null);
		} else if (Telegram is ZveiDtmfTelegram) {
			ZveiDtmfTelegram Telegram2 = (ZveiDtmfTelegram)Telegram;
			aTelegram = new ZveiDtmfTelegram (
				CurrentTimestamp,
				Telegram2.Address,
				Telegram2.DtmfTone,
				Flags,
				SourceId,
				null);
		} else if (Telegram is StatusTelegram) {
			StatusTelegram Telegram2 = (StatusTelegram)Telegram;
			aTelegram = new StatusTelegram (
				CurrentTimestamp,
				Telegram2.Address,
				Telegram2.Direction,
				Flags,
				SourceId,
				Telegram2.Status,
				null
				);
		} else if (Telegram is LocationTelegram) {
			LocationTelegram Telegram2 = (LocationTelegram)Telegram;
			aTelegram = new LocationTelegram (
				CurrentTimestamp,
				Telegram2.Address,
				Flags,
				SourceId,
				Telegram2.Coordinates,
				null);
		}
		return aTelegram;
	}

	/// <summary>
	/// The handler is attached in SourceStart and removed in SourceStop, so rebuilds happen only
	/// while started.
	/// </summary>
	private void MonitoringSourceMonitor_AllSources_CollectionChangedHandler(Object sender, NotifyCollectionChangedEventArgs<ITelegramSource> e) {
		try {
			// we have to rebuild our routes on changes in the
			// Source list to get the new ITelegramSource
			RebuildMonitoringSources();
		} catch (Exception ex) {
			BosMonLog.WriteException(LogSeverity.Debug, ResourceStrings.GetString(1302180865), ResourceStrings.GetString(1302182753), ex);
		}
	}

	private void RangeAlarmProcessor_CollectionChangedHandler (Object sender, NotifyCollectionChangedEventArgs<IRangeAlarmHandler> e) {
		try {
			// we have to rebuild our routes on changes in the
			// RangeAlarmHandler list to get the new IRangeAlarmHandler
			RebuildMonitoringSources();
		} catch (Exception ex) {
			BosMonLog.WriteException(LogSeverity.Debug, ResourceStrings.GetString(1302180865), ResourceStrings.GetString(1302182664), ex);
		}
	}

	/*****************************************
	 * routing
	 ****/

	/**
	 * (Re-)Read all configured Sources and build their routes in the array.
	 */
	private void RebuildMonitoringSources() {
		// The state is captured before the lock so a change caused by the rebuild, such as zero
		// routes becoming one, can be reported.
		SourceState OldSourceState = SourceState;
		// The lock only serialises rebuilds; readers rely on the atomic swap of _SourceRoutes
		// instead.
		lock (_SourcesSync) {
			SourceEntry[] Sources = _SourceSlots;
			List<SourceRoute> AllSourceLst = new List<SourceRoute>();

			if (Sources != null) {
				foreach (SourceEntry Source in Sources) {
					// Slots whose source cannot currently be resolved get no route until a later
					// rebuild.
					ITelegramSource _Source = Source.GetSource();
					if (_Source != null) {
						IRangeAlarmHandler RangeAlarmHandler;
						// A source without a range-alarm handler gets a null Handler; Redundancy
						// mode treats that as not Failed.
						_RangeAlarmEventProcessor.Handlers.TryGetValue(_Source.Id, out RangeAlarmHandler);
						AllSourceLst.Add(new SourceRoute(_Source.Id, _Source, Source, RangeAlarmHandler));
					}
				}
			}
			_SourceRoutes = AllSourceLst.ToArray();
		}
		if (SourceState != OldSourceState) {
			RaiseModified();
		}
	}

	/*****************************************
	 * startup / shutdown
	 ****/

	public override void SourceStart () {
		// Calling this twice, or while disabled, does nothing.
		if (_SourceStarted || !_SourceEnabled) {
			return;
		}
		base.SourceStart();
		// A new event is needed because the previous stop left the old one signalled.
		_NewSourceEvent = new ManualResetEvent(false);
		_Warned = false;
		_EventProcessor = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(1302173125));
		_RangeAlarmEventProcessor = BosMon.Instance.Host.GetEventProcessor<IRangeAlarmEventProcessor>(ResourceStrings.GetString(1302180830));

		if (_TelegramGrouper != null) {
			_TelegramGrouper.TelegramEvent += TelegramProcessor_NewTelegramEvent;
		}

		// The grouping handler is created per start, only when its configuration is enabled.
		if (_TelegramGroupingConfiguration.Enabled) {
			_TelegramGrouping = new TelegramGroupingHandler (_TelegramGroupingConfiguration, true);
			_TelegramGrouping.TelegramEvent += TelegramGrouping_NewTelegramEvent;
			_TelegramGrouping.Start();
		}

		if (_RangeAlarmConfiguration.Enabled) {
			_RangeAlarmProcessor = new RangeAlarmMonitor (Id,
				Id,
				_RangeAlarmConfiguration);
			_RangeAlarmProcessor.Start();
		}
		// Collection handlers are attached before the first rebuild so a change during startup
		// still triggers another rebuild.
		_EventProcessor.Sources.CollectionChanged += MonitoringSourceMonitor_AllSources_CollectionChangedHandler;
		_RangeAlarmEventProcessor.Handlers.CollectionChanged += RangeAlarmProcessor_CollectionChangedHandler;
		RebuildMonitoringSources();
		
		// Telegrams are received only after routes exist, so none arrive while _SourceRoutes is
		// null.
		_EventProcessor.TelegramEvent += GroupedTelegramSource_TelegramEvent;
		
		BosMon.Instance.Host.ProtocolMessage(ResourceStrings.GetString(1302181071) + GetSourceName() + ResourceStrings.GetString(1302182700));

		// Set last, so SourceState reports Down until startup has finished.
		_SourceStarted = true;
		RaiseModified();
	}

	public override void SourceStop () {
		// Clearing the flag first makes SourceState report Down before the teardown begins.
		if (_SourceStarted) {
			_SourceStarted = false;
			RaiseModified();
			PocsagRepeatFilter TelegramGrouper = _TelegramGrouper;
			if (_EventProcessor != null) {
				_EventProcessor.TelegramEvent -= GroupedTelegramSource_TelegramEvent;
				_EventProcessor.Sources.CollectionChanged -= MonitoringSourceMonitor_AllSources_CollectionChangedHandler;
			}
			if (_RangeAlarmEventProcessor != null) {
				_RangeAlarmEventProcessor.Handlers.CollectionChanged -= RangeAlarmProcessor_CollectionChangedHandler;
			}
			// Releases every pending deferred wait so those telegrams are discarded rather than
			// forwarded after stop.
			_NewSourceEvent.Set();

			TelegramGroupingHandler TelegramGrouping = _TelegramGrouping;
			if (TelegramGrouping != null) {
				TelegramGrouping.TelegramEvent -= TelegramGrouping_NewTelegramEvent;
				TelegramGrouping.Stop();
				_TelegramGrouping = null;
			}
			RangeAlarmMonitor RangeAlarmProcessor = _RangeAlarmProcessor;
			if (RangeAlarmProcessor != null) {
				RangeAlarmProcessor.Stop();
				_RangeAlarmProcessor = null;
			}
			// The repeat filter is only unsubscribed, not discarded, so the next SourceStart
			// reuses the same instance.
			if (TelegramGrouper != null) {
				TelegramGrouper.TelegramEvent -= TelegramProcessor_NewTelegramEvent;
			}
			BosMon.Instance.Host.ProtocolMessage(ResourceStrings.GetString(1302181071) + GetSourceName() + ResourceStrings.GetString(1302182865));
			base.SourceStop();
		}
	}

	/*****************************************
	 * configuration
	 ****/

	#region Configuration

	public override void ReadConfiguration() {
		base.ReadConfiguration();
		if (base.Storage != null) {
			// A stored marker that differs from the expected value aborts reading with
			// BosMonInternalException.
			if (Storage.ReadString(ResourceStrings.GetString(1302172635)) != ResourceStrings.GetString(1302171342)) {
				throw new BosMonInternalException(ResourceStrings.GetString(1302182851));
			}
			_SourceEnabled = Storage.ReadBoolean(ResourceStrings.GetString(1302180625));
			_DumpAllTelegrams = Storage.ReadBoolean(ResourceStrings.GetString(1302182892));
			int I;
			int CfgMonitoringSources = Storage.ReadInteger(ResourceStrings.GetString(1302180894));
			/* read all Sources in configuration */
			List<SourceEntry> AllSourceLst = new List<SourceEntry>();
			for (I = 0; I < CfgMonitoringSources; I++) {
				IBosMonConfigurationStorage MonitoringSourceConfiguration;
				// Missing sections are skipped silently, so fewer slots than the stored count may
				// be loaded.
				if(Storage.TryGetSection(ResourceStrings.GetString(1302180963) + I.ToString(), out MonitoringSourceConfiguration)) {
					SourceEntry MonitoringSource = new SourceEntry(MonitoringSourceConfiguration);
					if (MonitoringSource.GetSourceId() != Id) {
						/* don't add our own Source, since it would create a circular dependency */
						AllSourceLst.Add(MonitoringSource);
					}
				}
			}
			_SourceSlots = AllSourceLst.ToArray();

			int SourceAggregation = Storage.ReadInteger(ResourceStrings.GetString(1302180982));
			// The stored integer is parsed as text into the enum; if parsing fails, Aggregate is
			// used.
			if (!EnumEx.TryParse(SourceAggregation.ToString(), out _AggregateMode)) {
				_AggregateMode = AGGREGATE_MODE.Aggregate;
			}
			_AddDropInfo = Storage.ReadBoolean(ResourceStrings.GetString(1302182807));
			_InvertEnabled = Storage.ReadBoolean(ResourceStrings.GetString(1302182836));
		}
	}

	public override void WriteConfiguration() {
		base.WriteConfiguration();

		if (base.Storage != null) {
			Storage.Write(ResourceStrings.GetString(1302172635), ResourceStrings.GetString(1302171342));
			Storage.Write(ResourceStrings.GetString(1302182807), _AddDropInfo);
			Storage.Write(ResourceStrings.GetString(1302182836), _InvertEnabled);

			Storage.Write(ResourceStrings.GetString(1302180625), _SourceEnabled);
			Storage.Write(ResourceStrings.GetString(1302182892), _DumpAllTelegrams);

			/* write all Sources in configuration */
			if (_SourceSlots != null) {
				int I = 0;
				// Binds each slot to its indexed section, creating it if needed, in the same
				// scheme SetSourceSlots uses.
				foreach(SourceEntry MonitoringSource in _SourceSlots) {
					IBosMonConfigurationStorage MonitoringSourceStorage;
					if(!Storage.TryGetSection(ResourceStrings.GetString(1302180963) + I.ToString(), out MonitoringSourceStorage)) { 
						MonitoringSourceStorage = Storage.AddSection(ResourceStrings.GetString(1302180963) + I.ToString());
					}
					MonitoringSource.Storage = MonitoringSourceStorage;
					I++;
				}
				Storage.Write(ResourceStrings.GetString(1302180894), _SourceSlots.Length);
			} else {
				Storage.Write(ResourceStrings.GetString(1302180894), 0);
			}

			// Stored as 0 or 1, matching the enum values that ReadConfiguration parses back.
			switch (_AggregateMode) {
				case AGGREGATE_MODE.Aggregate:
					Storage.Write(ResourceStrings.GetString(1302180982), 0);
					break;
				case AGGREGATE_MODE.Redundancy:
					Storage.Write(ResourceStrings.GetString(1302180982), 1);
					break;
			}
		}
	}

	/*****************************************
	 * variables
	 ****/

	public override TKeyVal<bool>[] BoolVariables {
		get {
			// Defaults for this source's keys, merged with the base class's defaults.
			TKeyVal<bool>[] BoolVariables = new TKeyVal<bool>[] {
				new TKeyVal<bool>(ResourceStrings.GetString(1302180625), true),
				new TKeyVal<bool>(ResourceStrings.GetString(1302182892), false),
				new TKeyVal<bool>(ResourceStrings.GetString(1302182807), true),
				new TKeyVal<bool>(ResourceStrings.GetString(1302182836), true),
			};
			return Merge (base.BoolVariables, BoolVariables);
		}
	}

	public override TKeyVal<int>[] IntVariables {
		get {
			TKeyVal<int>[] IntVariables = new TKeyVal<int>[] {
				new TKeyVal<int> (ResourceStrings.GetString(1302180982), (int)AGGREGATE_MODE.Aggregate),
				new TKeyVal<int> (ResourceStrings.GetString(1302180894), 0),
			};
			return Merge (base.IntVariables, IntVariables);
		}
	}

	public override TKeyVal<string>[] StringVariables {
		get {
			TKeyVal<string>[] StringVariables = new TKeyVal<string>[] {
				new TKeyVal<string> (ResourceStrings.GetString(1302172635), String.Empty),
			};
			return Merge (base.StringVariables, StringVariables);
		}
	}

	public override TKeyVal<bool>[] Sections {
		get {
			// Sections are listed from the stored slot count, defaulting to 0. Two fixed
			// sub-sections come first, then one per slot index.
			int CfgMonitoringSources = Storage.ReadInteger(ResourceStrings.GetString(1302180894), 0);
			List<TKeyVal<bool>> TelegramSources = new List<TKeyVal<bool>>();
			TelegramSources.Add(new TKeyVal<bool> (ResourceStrings.GetString(1302172129), true));
			TelegramSources.Add(new TKeyVal<bool> (ResourceStrings.GetString(1302172054), true));
			if (CfgMonitoringSources > 0) {
				for (Int32 I = 0; I < CfgMonitoringSources; I++) {
					TelegramSources.Add(new TKeyVal<bool> (ResourceStrings.GetString(1302180963) + I.ToString(), true));
				}
			}
			return Merge (TelegramSources.ToArray(), base.Sections);
		}
	}
	#endregion

	#region IDisposable Support

	/// <summary>
	/// Stopping first removes all event subscriptions before unregistering.
	/// </summary>
	public override void Dispose() {
		SourceStop();
		Unregister();
		base.Dispose();
	}

	#endregion

	/*****************************************
	 * helper classes
	 ****/

	private sealed class SourceRoute {
		/// <summary>
		/// Immutable pairing of a resolved source with its slot entry and the range-alarm handler
		/// found at rebuild time.
		/// </summary>
		public readonly int SourceId;
		public readonly ITelegramSource Source;
		public readonly SourceEntry Entry;
		public readonly IRangeAlarmHandler Handler;

		public SourceRoute(int SourceId, ITelegramSource Source, SourceEntry Entry, IRangeAlarmHandler Handler) {
			this.SourceId = SourceId;
			this.Source = Source;
			this.Entry = Entry;
			this.Handler = Handler;
		}
	}

	/// <summary>
	/// Carries a route's data through the worker wait until _NewSourceEvent_Waiting receives it.
	/// </summary>
	private sealed class DeferredTelegram {
		public ITelegramSource Source;
		public SourceEntry Entry;
		public ITelegram Telegram;

		public DeferredTelegram(ITelegramSource Source, SourceEntry Entry, ITelegram Telegram) {
			this.Source = Source;
			this.Entry = Entry;
			this.Telegram = Telegram;
		}
	}
}
