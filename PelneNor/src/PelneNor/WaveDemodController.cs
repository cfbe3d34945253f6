/*
 * Builds and wires together a demodulator plugin's runtime (settings, event processors, a
 * background worker, five input providers, range-alarm objects and a gauge-graph manager), then
 * registers a config page and runs InitializeLibrary and ConfigureDevice; any failure there
 * disposes everything and rethrows. Configured sources are grouped by their GetDuration value into
 * ReceiverContext objects by BindWaveSources and torn down by FlushSourceGroups, both of which
 * need the initialized flag that only InitializeLibrary sets. FmsTelegramDecoder is a per-channel
 * state machine fed frames of SymbolSample values through ProcessFrame; it rebuilds identifier,
 * status and direction from nibble-reversed symbol fields, collects text over several frames and
 * raises the channel's handler with an FmsTelegram.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

using BosMon.Core;
using BosMon.Gui;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Utils;
using BosMon.Config;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

using PelneNor.Visualization;
using PelneNor.RangeAlarm;

namespace PelneNor
{
	internal sealed partial class WaveDemodController : IDisposable
	{
		/// <summary>
		/// Set by the constructor and cleared in Dispose, so GetInstance returns null before
		/// construction and after disposal.
		/// </summary>
		private static WaveDemodController instance = null;
		private SettingsTemplate settings;
		private IWaveEventProcessor waveEventProcessor;
		private ITelegramEventProcessor telegramEventProcessor;
		private PelneNorPlugin plugin;
		/// <summary>
		/// Read by FmsTelegramDecoder.AppendCharacter through GetCharacterTable to map decoded
		/// 7-bit values to text.
		/// </summary>
		private CharacterTable characterTable = new CharacterTable();
		private GaugeGraphManager gaugeGraphManager;
		/// <summary>
		/// One ReceiverContext per distinct GetDuration value; filled by BindWaveSources and
		/// emptied by FlushSourceGroups.
		/// </summary>
		private List<ReceiverContext> receivers = new List<ReceiverContext>();
		private bool disposed;
		/// <summary>
		/// True only after InitializeLibrary succeeds and until ShutdownLibrary; BindWaveSources
		/// and FlushSourceGroups refuse to run without it.
		/// </summary>
		private bool initialized;
		private RepetitionPreferencesControl preferencesControl;
		private SerialInputProvider serialProvider;
		private TelegramInputProviderSecondary waveProvider;
		private TelegramInputProviderPrimary networkProvider;
		private TelegramInputSettingsProvider fileProvider;
		private PocsagInputProvider simulatorProvider;
		/// <summary>
		/// Local-mode sources that were added to the telegram processor's Sources, kept so exactly
		/// those can be removed again.
		/// </summary>
		private List<SourceConfiguration> localSources = new List<SourceConfiguration>();
		public static readonly Address24 MinimumVersion = new Address24(1, 2, 2);
		/// <summary>
		/// Filled by reference in InitializeLibrary and compared against MinimumVersion there.
		/// </summary>
		private Address24 version = Address24.Zero();
		private BackgroundWorker worker;
		private RangeAlarmStatusItem rangeAlarmStatus;
		private TelegramAlarmRouter alarmRouter;

		// --- constructor ---

		public WaveDemodController(PelneNorPlugin owner)
		{
			// A null owner is rejected before any state, including the static instance, is
			// touched.
			if(null == owner)
			{
				throw new BosMon.Exceptions.BosMonArgumentNullException();
			}

			plugin = owner;
			// Assigned before the sub-objects below are built, so GetInstance already returns this
			// object while they are constructed.
			instance = this;

			settings = new SettingsTemplate(this, owner.ConfigurationStorage);

			// Initialize event processors
			waveEventProcessor = plugin.PluginHost.GetEventProcessor<IWaveEventProcessor>(ResourceStrings.GetString(1302173146));
			telegramEventProcessor = plugin.PluginHost.GetEventProcessor<ITelegramEventProcessor>(ResourceStrings.GetString(1302173125));

			// Create GUI settings page.
			preferencesControl = new RepetitionPreferencesControl(this);

			// Create and start a background worker.
			worker = new BackgroundWorker(false);
			worker.Start();

			// Create input providers.
			serialProvider = new SerialInputProvider(this);
			waveProvider = new TelegramInputProviderSecondary(this);
			networkProvider = new TelegramInputProviderPrimary(this);
			fileProvider = new TelegramInputSettingsProvider(this);
			simulatorProvider = new PocsagInputProvider(this);

			// Register input providers in event processors.
			this.RegisterInputProviders();

			// Create Range Alarm telegram factory and event processor.
			alarmRouter = new TelegramAlarmRouter(this);

			// Create collection factory for range alarm variables
			rangeAlarmStatus = new RangeAlarmStatusItem(this, alarmRouter);

			// Register variables and Range Alarm stuff
			this.RegisterRangeAlarm();

			// Register variable collection factories
			VariablesCollectionManager.GetInstance().Add(new RangeAlarmVariablesFactory());

			// Create wave visualization handler
			gaugeGraphManager = new GaugeGraphManager(waveEventProcessor, plugin.PluginHost);

			// Register waveform event handlers
			this.StartWaveVisualization();

			// Register and finish.
			try
			{
				// Everything in this block is fatal except LoadSettings, whose failure is only
				// shown and construction goes on.
				plugin.PluginHost.RegisterConfigPage(ResourceStrings.GetString(1302173152), ResourceStrings.GetString(1302173075), preferencesControl);
				try
				{
					preferencesControl.LoadSettings();
				}
				catch(Exception ex)
				{
					BosMonErrorBox.Show(ex);
				}
				this.InitializeLibrary();
				this.ConfigureDevice();
			}
			catch(Exception ex)
			{
				// The error is shown, registrations made so far are undone by Dispose, and the
				// exception still reaches the caller.
				BosMonErrorBox.Show(ex);
				Dispose();
				throw;
			}
		}

		#region Implementation of IDisposable

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// The disposed flag makes later calls do nothing, so an owner may call Dispose again after
		/// a failed constructor. Each teardown step has its own try so one failure does not skip
		/// the rest.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if(!disposed)
			{
				if(disposing)
				{
					// Free managed resources.

					// Deregister from any global references to this instance.
					instance = null;

					// Unregister GUI handler.
					try
					{
						plugin.PluginHost.UnRegisterConfigPage(preferencesControl);
					}
					catch(Exception)
					{
					}

					// Stop all receivers.
					if(initialized)
					{
						try
						{
							this.FlushSourceGroups();
						}
						catch(Exception)
						{
						}
					}

					// Stop all sources.
					try
					{
						this.StopAllSources();
					}
					catch(Exception)
					{
					}

					// Unregister input providers from event processors.
					try
					{
						this.UnregisterInputProviders();
					}
					catch(Exception)
					{
					}

					// Free event handlers.
					try
					{
						this.StopWaveVisualization();
					}
					catch(Exception)
					{
					}

					// Stop Wave visualization handler.
					try
					{
						gaugeGraphManager.Dispose();
					}
					catch(Exception)
					{
					}

					// Un-register variables and Range Alarm stuff
					try
					{
						this.UnregisterRangeAlarm();
					}
					catch(Exception)
					{
					}

					// Free Range Alarm event processor
					try
					{
						alarmRouter.Dispose();
					}
					catch(Exception)
					{
					}

					// Stop background worker.
					worker.Stop();
				}

				// Free unmanaged resources.
				try
				{
					// Runs for both disposing and non-disposing paths and clears the initialized
					// flag.
					this.ShutdownLibrary();
				}
				catch(Exception)
				{
				}

				disposed = true;
			}
		}

		#region Member access

		public static WaveDemodController GetInstance()
		{
			return WaveDemodController.instance;
		}

		public BackgroundWorker GetWorker()
		{
			return this.worker;
		}

		public IWaveVisualizationHandler GetWaveVisualizer()
		{
			return this.gaugeGraphManager;
		}

		internal SettingsTemplate GetSourceRegistry()
		{
			return this.settings;
		}

		public IWaveEventProcessor GetWaveEventProcessor()
		{
			return this.waveEventProcessor;
		}

		public ITelegramEventProcessor GetTelegramEventProcessor()
		{
			return this.telegramEventProcessor;
		}

		public CharacterTable GetCharacterTable()
		{
			return this.characterTable;
		}

		public SerialInputProvider GetSerialProvider()
		{
			return this.serialProvider;
		}

		public TelegramInputProviderPrimary GetNetworkProvider()
		{
			return this.networkProvider;
		}

		public TelegramInputProviderSecondary GetWaveProvider()
		{
			return this.waveProvider;
		}

		public TelegramInputSettingsProvider GetFileProvider()
		{
			return this.fileProvider;
		}

		public PocsagInputProvider GetSimulatorProvider()
		{
			return this.simulatorProvider;
		}

		public IRangeAlarmEventProcessor GetRangeAlarm()
		{
			return this.alarmRouter;
		}

		#endregion

		/// <summary>
		/// Receivers are bound before sources start, so started sources already have their groups.
		/// </summary>
		public void StartSources()
		{
			this.BindWaveSources();
			this.StartEnabledSources();
		}

		/// <summary>
		/// Receivers and local sources are released before the sources themselves are stopped.
		/// </summary>
		public void StopSources()
		{
			this.FlushSourceGroups();
			this.StopAllSources();
		}

		private void RegisterInputProviders()
		{
			this.telegramEventProcessor.Provider.Add(waveProvider);
			this.telegramEventProcessor.Provider.Add(this.serialProvider);
			this.telegramEventProcessor.Provider.Add(networkProvider);
			this.telegramEventProcessor.Provider.Add(fileProvider);
			this.telegramEventProcessor.Provider.Add(simulatorProvider);
		}

		private void UnregisterInputProviders()
		{
			this.telegramEventProcessor.Provider.Remove(waveProvider);
			this.telegramEventProcessor.Provider.Remove(this.serialProvider);
			this.telegramEventProcessor.Provider.Remove(networkProvider);
			this.telegramEventProcessor.Provider.Remove(fileProvider);
			this.telegramEventProcessor.Provider.Remove(simulatorProvider);
		}

		private void StartWaveVisualization()
		{
			gaugeGraphManager.Start();
		}

		private void StopWaveVisualization()
		{
			gaugeGraphManager.Stop();
		}

		private void RegisterRangeAlarm()
		{
			// Create telegram factories and event processor for range alarm variables
			this.alarmRouter.SubscribeTelegrams();
			this.rangeAlarmStatus.Attach();
		}

		private void UnregisterRangeAlarm()
		{
			this.rangeAlarmStatus.Detach();
			this.alarmRouter.UnsubscribeTelegrams();
		}

		public void StartEnabledSources()
		{
			// A null section list means no sources; only those with IsSourceEnabled set are
			// started.
			if(settings.GetOtherSections() != null)
			{
				foreach(MonitoredTelegramSource source in settings.GetOtherSections())
				{
					if(source.IsSourceEnabled)
					{
						source.SourceStart();
					}
				}
			}
		}

		/// <summary>
		/// Unlike StartEnabledSources, every source is stopped, enabled or not.
		/// </summary>
		public void StopAllSources()
		{
			if(settings.GetOtherSections() != null)
			{
				foreach(MonitoredTelegramSource source in settings.GetOtherSections())
				{
					source.SourceStop();
				}
			}
		}

		/// <summary>
		/// Returns main sections whose GetDuration value matches no wave source Id; with no wave
		/// sources, every section is returned.
		/// </summary>
		public SourceConfiguration[] GetUnboundSources()
		{
			IWaveSource[] sources = waveEventProcessor.WaveSources;
			List<SourceConfiguration> list = new List<SourceConfiguration>();
			foreach(SourceConfiguration source in settings.GetMainSections())
			{
				bool found = false;
				foreach(IWaveSource sp in sources)
				{
					if(source.GetDuration() == sp.Id)
					{
						found = true;
						break;
					}
				}
				if(!found)
				{
					list.Add(source);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Local sources are removed first, then each receiver is stopped; a failing receiver is
		/// reported with its channel id and the loop continues.
		/// </summary>
		public void FlushSourceGroups()
		{
			try
			{
				if(!initialized)
				{
					throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302173060));
				}

				// Release local telegram sources.
				this.UnregisterLocalSources();

				// Stop receivers.
				foreach(ReceiverContext wp in receivers)
				{
					try
					{
						wp.Stop();
					}
					catch(Exception ex)
					{
						BosMonErrorBox.Show(ex, ResourceStrings.GetString(1302172751) + wp.GetChannelId().ToString());
					}
				}

				// Cleared even if some Stop calls failed, so those contexts are dropped too.
				receivers.Clear();
			}
			catch(Exception ex)
			{
				// Also reports the not-initialized case thrown above.
				BosMonErrorBox.Show(ex, ResourceStrings.GetString(1302172698));
			}
		}

		private void RegisterLocalSources()
		{
            // localSources is not cleared here; UnregisterLocalSources clears it, so the two must
            // alternate.
            foreach (var source in settings.GetMainSections())
            {
                if (source.IsLocalMode())
                {
                    localSources.Add(source);
                    telegramEventProcessor.Sources.Add(source);
                }
            }
        }	

		private void UnregisterLocalSources()
		{
			foreach(SourceConfiguration source in localSources)
			{
				try
				{
					// Removes a source only if it is still in local mode; failures are logged
					// rather than shown.
					if(source.IsLocalMode())
					{
						telegramEventProcessor.Sources.Remove(source);
					}
				}
				catch(Exception ex)
				{
					BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.GetString(1302172361), ResourceStrings.GetString(1302172719), ResourceStrings.GetString(1302172894) + ex.Message);
				}
			}

			// Emptied whether or not each removal succeeded.
			localSources.Clear();
		}

		public void BindWaveSources()
		{
			try
			{
				if(!initialized)
				{
					throw new BosMon.Exceptions.BosMonInternalException(ResourceStrings.GetString(1302173060));
				}

				// Entries of this array are set to null as they are assigned to a group.
				SourceConfiguration[] sources = settings.GetMainSections();

				this.RegisterLocalSources();

				int session, i;
				ReceiverContext wp;
				List<string> chs;

				// Each pass takes the first remaining source, uses its GetDuration value as the
				// group key, makes a ReceiverContext for it and adds every later source with the
				// same value. The loop ends when a pass finds no source and session stays -1.
				// Example: values 3,5,3 give group 3 with entries 0 and 2, then group 5 with entry
				// 1, then an empty pass.
				do
				{
					wp = null;
					chs = new List<string>();
					session = -1;
					for(i = 0; i < sources.Length; i++)
					{
						if(null != sources[i])
						{
							if(session < 0)
							{
								session = sources[i].GetDuration();
								wp = new ReceiverContext(this, session);
								receivers.Add(wp);
								// A failure for the first member is not caught locally and ends
								// the whole bind through the outer handler; later members are
								// reported and skipped.
								wp.AddDetector(sources[i]);
								chs.Add(sources[i].SourceDescription);
								sources[i] = null;
							}
							else if(session == sources[i].GetDuration())
							{
								try
								{
									wp.AddDetector(sources[i]);
									chs.Add(sources[i].SourceDescription);
								}
								catch(Exception ex)
								{
									BosMonErrorBox.Show(ResourceStrings.GetString(1302172876) + sources[i].SourceDescription + ResourceStrings.GetString(1302172926) + ex.Message);
								}

								// Clear reference.
								sources[i] = null;
							}
						}
					}

					if(null != wp)
					{
						try
						{
							// A start failure lists the group's channel descriptions; the context
							// stays in receivers so FlushSourceGroups still stops it.
							wp.Start();
						}
						catch(Exception ex)
						{
							BosMonErrorBox.Show(ex, ResourceStrings.GetString(1302172824) + string.Join(ResourceStrings.GetString(1302172820), chs.ToArray()) + ResourceStrings.GetString(1302172815));
						}
					}
				}
				while(session >= 0);
			}
			catch(Exception ex)
			{
				BosMonErrorBox.Show(ex, ResourceStrings.GetString(1302172850));
			}
		}

		/// <summary>
		/// Full rebind: all groups are torn down and rebuilt from current settings.
		/// </summary>
		public void RefreshSources()
		{
			this.FlushSourceGroups();
			this.BindWaveSources();
		}

		/// <summary>
		/// Three checks each raise BosMonIOException with the failing code or version: two negative
		/// call results and a version below MinimumVersion.
		/// </summary>
		private void InitializeLibrary()
		{
			int res;
			try
			{
				res = PlatformInterop.GetCurrentProcessId();
				if(res < 0)
				{
					throw new BosMon.Exceptions.BosMonIOException(ResourceStrings.GetString(1302174530) + res.ToString());
				}

				res = PlatformInterop.QueryThreadContext(ref version);
				if(res < 0)
				{
					throw new BosMon.Exceptions.BosMonIOException(ResourceStrings.GetString(1302174580) + res.ToString());
				}

				if(version < WaveDemodController.MinimumVersion)
				{
					throw new BosMon.Exceptions.BosMonIOException(ResourceStrings.GetString(1302174481) + version.ToString());
				}

				initialized = true;
			}
			catch(Exception)
			{
				// On any failure the same call ShutdownLibrary makes is issued before rethrowing,
				// and initialized stays false.
				PlatformInterop.GetCurrentThreadId();
				throw;
			}
		}

		private void ShutdownLibrary()
		{
			PlatformInterop.GetCurrentThreadId();
			initialized = false;
		}

		internal void ConfigureDevice()
		{
			// A negative result is only shown, not thrown, so construction continues.
			int res = PlatformInterop.GetModuleHandle((uint)settings.GetSelectedSourceId(), settings.GetDisplayName());
			if(res < 0)
			{
				BosMonErrorBox.Show(ResourceStrings.GetString(1302174514) + res.ToString());
			}
		}
	}

	internal sealed class FmsTelegramDecoder
	{
		/// <summary>
		/// c_SignalCaleMsg and c_Status2 track a text chain of frames with the last bit set;
		/// c_Status1 waits after a long header; c_StatusCale waits after a header without the last
		/// bit.
		/// </summary>
		internal enum DecodeState
		{
			c_SignalNone = 0,
			c_SignalCaleMsg = 1,
			c_Status0 = 2,
			c_Status2 = 3,
			c_Status1 = 4,
			c_StatusCale = 5
		}

		/// <summary>
		/// Collects text across frames; FlushTelegram replaces it with a new builder.
		/// </summary>
		private StringBuilder text = new StringBuilder();
		private ChannelSettings channel;
		private DecodeState state;
		private int caleCode;
		private uint identifier, status, direction, tacticalInfo;
		/// <summary>
		/// Must be set with SetController before any text frame arrives, because AppendCharacter
		/// reads the character table through it.
		/// </summary>
		private WaveDemodController controller;

		// --- constructor ---

		public FmsTelegramDecoder(ChannelSettings channelSettings)
		{
			this.channel = channelSettings;
		}

		#region member access

		public WaveDemodController GetController()
		{
			return this.controller;
		}

		#endregion

		public void SetController(WaveDemodController value)
		{
			this.controller = value;
		}

		private byte ReverseLowNibble(byte value)
		{
			// Reverses bit order inside the low nibble: 1 becomes 8, 3 becomes 12.
			return (byte)(((value & 1) << 3) | ((value & 2) << 1) | ((value & 4) >> 1) | ((value & 8) >> 3));
		}

		private byte ReverseHighNibble(byte value)
		{
			// Takes bits 4 to 7, reverses them and returns them in the low nibble: 0x10 becomes 8,
			// 0x80 becomes 1.
			return (byte)(((value & 16) >> 1) | ((value & 32) >> 3) | ((value & 64) >> 5) | ((value & 128) >> 7));
		}

		private byte ReverseByte(byte value)
		{
			// Reverses bits within each nibble but keeps the nibbles in place: 0x01 gives 0x08 and
			// 0x10 gives 0x80.
			return (byte)((ReverseHighNibble(value) << 4) + ReverseLowNibble(value));
		}

		private bool DecodeCharacter(byte src, out byte dst)
		{
			dst = 0;
			byte chkbits = 0;
			byte i;

			// The top seven bits are read most significant first and each lands in bit 6 while
			// earlier ones shift right, so src bit 7 ends in dst bit 0. chkbits flips per set bit,
			// giving their parity in bit 7.
			for(i = 0; i < 7; i++)
			{
				dst >>= 1;
				if((src & 0x80) > 0)
				{
					dst |= 0x40;
					chkbits ^= 0x80;
				}
				src <<= 1;
			}

			// After seven shifts src holds its original bit 0 in bit 7, so true means even parity
			// over all eight bits. Example: 0x82 gives dst 0x41, chkbits 0, src 0, so true.
			return (src == chkbits);
		}

		private void ParseBlock(SymbolSample[] symbols)
		{
			// Get bits.
			byte bb, ebsb, bcb, ebb1, bcb1, sts0, ebb2, bcb2;
			bb = ReverseHighNibble((byte)(symbols[5].Frequency));
			ebsb = ReverseLowNibble((byte)(symbols[5].Frequency));
			bcb1 = ReverseByte((byte)(symbols[4].Frequency));
			bcb2 = ReverseByte((byte)(symbols[3].Frequency));
			bcb = ReverseByte((byte)(symbols[2].Frequency));
			ebb1 = ReverseHighNibble((byte)(symbols[1].Frequency));
			ebb2 = ReverseLowNibble((byte)(symbols[1].Frequency));
			sts0 = ReverseByte((byte)(symbols[0].Frequency));

			// Set internal values.
			identifier = ((uint)(bcb2) << 8) | bcb | ((uint)(bcb1) << 16) | ((uint)(ebsb) << 24) | ((uint)(bb) << 28);
			// Same value that ProcessFrame computes as ds from symbols[1].
			status = ebb1;
			direction = ebb2;
			tacticalInfo = sts0;
		}

		private void EmitTelegram()
		{
			uint s = 0;

			// Flag 2 is set only while a multi-frame state other than c_SignalCaleMsg is pending.
			if(this.state != DecodeState.c_SignalNone)
			{
				if(this.state != DecodeState.c_SignalCaleMsg)
				{
					s |= 2;
				}
			}

			// Values below 2^28 have a zero bb nibble; such frames produce no telegram.
			if(identifier < 268435456)
			{
				return;
			}

			FmsTelegram tg = new FmsTelegram(
				BosMon.Instance.Host.GetUniqueTimestamp(),
				identifier.ToString(ResourceStrings.GetString(1302172283)),
				(byte)(status),
				(byte)(direction),
				s,
				channel.Id,
				text.Length > 0 ? text.ToString() : null,
				null
			);

			// The handler is copied to a local before the null check and the call.
			ModuleEventHandler handler = channel.settings;
			if(null != handler)
			{
				handler(channel, new TelegramEventArgs2(tg));
			}
		}

		private void ParseCaleHeader(SymbolSample[] symbols)
		{
			this.ParseBlock(symbols);
		}

		private void ParseCaleFirstText(SymbolSample[] symbols)
		{
			byte v = ReverseByte((byte)(symbols[5].Frequency));
			// Drops the lowest bit of the nibble-reversed symbol 5; symbols 4 down to 2 carry
			// text.
			caleCode = v >> 1;
			status = 10;
			for (int i = 4; i >= 2; i--)
			{
				this.AppendCharacter((byte)(symbols[i].Frequency));
			}
		}

		private void ParseCaleText(SymbolSample[] symbols)
		{
			status = 10;
			for(int i = 5; i >= 2; i--)
			{
				this.AppendCharacter((byte)(symbols[i].Frequency));
			}
		}

		private void ParseCaleLastText(SymbolSample[] symbols)
		{
            // Symbol 5 is always text here; a raw Frequency of 33 in symbols 4 to 2 ends the text
            // early.
            this.AppendCharacter((byte)(symbols[5].Frequency));
            status = 10;
            for (int i = 4; i >= 2; i--)
            {
                if (33 == symbols[i].Frequency)
                {
                    break;
                }
                this.AppendCharacter((byte)(symbols[i].Frequency));
            }
		}

		private void AppendCharacter(byte value)
		{
			byte dec;
			bool ok = this.DecodeCharacter(value, out dec);
			text.Append(controller.GetCharacterTable().Get(dec));
		}

		public void FlushTelegram()
		{
			// Emits only when a multi-frame message is pending, then always resets state and text
			// so nothing leaks into the next telegram.
			if(state != DecodeState.c_SignalNone)
			{
				this.EmitTelegram();
			}
			state = DecodeState.c_SignalNone;
			text = new StringBuilder();
		}

		private void AppendHexData(SymbolSample[] symbols)
		{
			text.Append(ResourceStrings.GetString(1302172274));
			// Each of symbols 5 down to 2 is nibble-reversed and formatted with a resource format
			// string after a resource prefix.
			for(int i = 5; i >= 2; i--)
			{
				byte b = ReverseByte((byte)(symbols[i].Frequency));
				text.Append(b.ToString(ResourceStrings.GetString(1302172269)));
			}
			status = 10;
		}

		private void ParseLongHeader(SymbolSample[] symbols)
		{
			this.ParseBlock(symbols);
		}

		private void AppendLongStatus(SymbolSample[] symbols)
		{
            byte cc = ReverseByte((byte)(symbols[5].Frequency));
			// The nibble-reversed symbol 5 is appended in decimal and status becomes 11 for the
			// follow-up telegram.
			text.Append(cc.ToString());
			status = 11;
		}

		public void ProcessFrame(SymbolSample[] symbols, long when)
		{
			// ds is the reversed high nibble of symbols[1]; the last flag is raw bit 2 (value 4)
			// of the same symbol.
			int ds = ReverseHighNibble((byte)(symbols[1].Frequency));
			bool last = (0 != (symbols[1].Frequency & 4));

			// An amplitude of 1 on the first symbol ends any pending message before this frame is
			// read.
			if(1 == (int)symbols[0].Amplitude)
			{
				// Force new telegram.
				this.FlushTelegram();
			}

			// Text chain: a ds 10 header with primary enabled enters c_SignalCaleMsg, a ds 10
			// frame adds first text and moves to c_Status2, further ds 10 frames add text, and ds
			// 11 adds the last text and emits. Any other ds ends the chain and emits this frame on
			// its own.
			if(last)
			{
				switch(state)
				{
					case DecodeState.c_SignalCaleMsg:
						if(ds == 10)
						{
							this.ParseCaleFirstText(symbols);
							state = DecodeState.c_Status2;
						}
						else
						{
							this.FlushTelegram();
							this.ParseBlock(symbols);
							this.EmitTelegram();
						}
						break;
					case DecodeState.c_Status0:
					case DecodeState.c_Status2:
						if(ds == 10)
						{
							this.ParseCaleText(symbols);
							state = DecodeState.c_Status2;
						}
						else if(ds == 11)
						{
							this.ParseCaleLastText(symbols);
							this.FlushTelegram();
						}
						else
						{
							this.FlushTelegram();
							this.ParseBlock(symbols);
							this.EmitTelegram();
						}
						break;
					default:
						if(state != DecodeState.c_SignalNone)
						{
							this.FlushTelegram();
						}
						if((ds == 10) && channel.GetPrimaryEnabled())
						{
							// Cale msg
							this.ParseCaleHeader(symbols);
							state = DecodeState.c_SignalCaleMsg;
						}
						else
						{
							this.ParseBlock(symbols);
							this.EmitTelegram();
						}
						break;
				}
			}
			else
			{
				// Example: ds 14 emits the long header at once and enters c_Status1; a later ds 11
				// frame appends symbol 5 and emits a second telegram with flag 2. Any other ds in
				// c_Status1 is ignored and the decoder keeps waiting.
				switch(state)
				{
					case DecodeState.c_Status1:
						if(ds == 11)
						{
							this.AppendLongStatus(symbols);
							this.FlushTelegram();
						}
						break;
					case DecodeState.c_StatusCale:
						if(ds == 11)
						{
							this.AppendHexData(symbols);
							this.FlushTelegram();
						}
						else
						{
							// Any frame other than ds 11 after a c_StatusCale header first emits
							// the pending header, then is decoded and emitted as a standalone
							// telegram.
							this.FlushTelegram();
							this.ParseBlock(symbols);
							this.EmitTelegram();
						}
						break;
					default:
						if(state != DecodeState.c_SignalNone)
						{
							this.FlushTelegram();
						}
						if((ds == 10) && this.channel.GetPrimaryEnabled())
						{
							// Cale msg
							this.ParseCaleHeader(symbols);
							state = DecodeState.c_StatusCale;
						}
						else if(14 == ds)
						{
							// Long msg.
							this.ParseLongHeader(symbols);
							this.EmitTelegram();
							state = DecodeState.c_Status1;
						}
						else
						{
							// Standard msg.
							this.ParseBlock(symbols);
							this.EmitTelegram();
						}
						break;
				}
			}
		}
	}
}
