/*
 * Manages a list of TetraSource objects whose count is capped by a limit read from base64-encoded
 * JSON license data. The constructor registers an input provider, an event processor and a config
 * page, then builds sources from the stored base-station settings up to that limit. Start and Stop
 * flip a running flag and start or stop each source, logging a failing source and going on to the
 * next. CreateSource, RemoveSource and RestartSource keep the _sources list, the stored settings
 * and the job processor in step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BosMon;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Prefs;
using BosMon.Extensions;
using BosMon.Plugins;
using BosMon.Utils;
using System.Windows.Forms;


namespace TetraInput
{
    internal sealed class TetraInputSession
    {
        public TetraInputSession(TetraInput.TetraInputPlugin pParent)
        {
            // A null parent throws at once, because the following lines read its plugin host,
            // license data and configuration storage.
            _parent = pParent ?? throw new BosMonArgumentNullException();
            _jobProcessor = pParent.PluginHost.GetEventProcessor<ITelegramEventProcessor>(StringTable.GetString2(444654859));
            // The limits and _sourceStore must be set before LoadSources runs at the end, since it
            // reads both.
            _limits = TetraInputSession.ParseLimits(_parent.LicenseInformation.FurtherData);
            _sourceStore = new AppConfiguration(pParent.ConfigurationStorage);
            _registry = new WaveDispatcher();
            _inputProvider = new TelegramInputProvider(this);
            TelegramInputProviderExtensions.Register(_inputProvider);
            _eventHandler = new TalkingEventProcessor();
            EventProcessorExtensions.Register(_eventHandler);
            RegisterConfigPage();

            LoadSources();
        }

        public bool IsRunning()
        {
            return _isRunning;
        }

        private void SetRunning(bool running)
        {
            _isRunning = running;
        }

        public IReadOnlyList<TetraSource> GetSources()
        {
            return _sources;
        }

        public TelegramInputProvider GetInputProvider()
        {
            return _inputProvider;
        }

        public TalkingEventProcessor GetEventHandler()
        {
            return _eventHandler;
        }

        public WaveDispatcher GetRegistry()
        {
            return _registry;
        }

        public IndexHolder GetLimits()
        {
            return _limits;
        }

        public AppConfiguration GetSourceStore()
        {
            return _sourceStore;
        }

        /// <summary>
        /// Decodes the base64 text to UTF-8 JSON, reads the entry under BuildConstants.ConfigKey
        /// and converts it to an int for IndexHolder. Null or empty data gives IndexHolder(0), as
        /// does any failure: bad base64, invalid JSON, a missing key or a non-numeric value is
        /// logged, not thrown. A zero limit means LoadSources loads nothing and CreateSource always
        /// throws.
        /// </summary>
        public static IndexHolder ParseLimits(string licenseData)
        {
            IndexHolder result = default;

            if (string.IsNullOrEmpty(licenseData))
            {
                return new IndexHolder(0);
            }

            try
            {
                var decoded = Convert.FromBase64String(licenseData);
                var data = SimpleJson.DeserializeObject<IDictionary<string, object>>(Encoding.UTF8.GetString(decoded));
                result = new IndexHolder(Convert.ToInt32(data[BuildConstants.ConfigKey]));
            }
            catch (Exception ex)
            {
                BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444654970), ex);
                return new IndexHolder(0);
            }

            return result;
        }

        /// <summary>
        /// Does nothing if already running. The flag is set before the loop, so a source that
        /// throws is logged and skipped, the session still counts as running and the remaining
        /// sources still start.
        /// </summary>
        public void Start()
        {
            if (!this.IsRunning())
            {
                this.SetRunning(true);
                foreach (var source in this._sources)
                {
                    try
                    {
                        // Sources whose settings return false from GetShowUi are left stopped.
                        if (source.GetSettings().GetShowUi())
                        {
                            source.SourceStart();
                        }
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444654932), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Start, this calls SourceStop on every source, whatever its GetShowUi setting.
        /// </summary>
        public void Stop()
        {
            if (this.IsRunning())
            {
                this.SetRunning(false);
                foreach (var source in this._sources)
                {
                    try
                    {
                        source.SourceStop();
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString2(444650262), StringTable.GetString2(444654752), ex);
                    }
                }
            }
        }

        private void RegisterConfigPage()
        {
            this._configPage = new TetraPortSettingsControl(this);
            BosMon.Instance.Host.RegisterConfigPage(StringTable.GetString2(444654767), StringTable.GetString2(444654780), this._configPage);
        }

        private void UnregisterConfigPage()
        {
            if (this._configPage != null)
            {
                BosMon.Instance.Host.UnRegisterConfigPage(this._configPage);
            }
        }

        /// <summary>
        /// Refuses once the list has reached the limit: with an Index of 2 and two sources, a third
        /// call throws. Otherwise it creates a new settings entry in the store, wraps it in a
        /// TetraSource and adds it, without starting it.
        /// </summary>
        public TetraSource CreateSource()
        {
            if (this._sources.Count >= this._limits.Index)
            {
                throw new BosMonInternalException(StringTable.GetString2(444654746));
            }

            var source = new TetraSource(this, this._sourceStore.GetBaseStations().Create());
            this._sources.Add(source);
            return source;
        }

        /// <summary>
        /// Removes the stored settings and the list entry, clears the store's limit value when it
        /// held this source's Id, detaches the source from the job processor and disposes it last.
        /// </summary>
        public void RemoveSource(TetraSource source)
        {
            this._sourceStore.GetBaseStations().Remove(source.GetSettings());
            this._sources.Remove(source);

            if (this._sourceStore.GetLimit() == source.Id)
            {
                this._sourceStore.SetLimit(null);
            }

            this._jobProcessor.Sources.Remove(source);
            source.Dispose();
        }

        /// <summary>
        /// Sources not in the list are ignored. A known source is always stopped, and it is started
        /// again only when the session is running and its settings return true from GetShowUi.
        /// </summary>
        public void RestartSource(TetraSource source)
        {
            if (!this._sources.Contains(source))
            {
                return;
            }

            source.SourceStop();
            if (this.IsRunning() && source.GetSettings().GetShowUi())
            {
                source.SourceStart();
            }
        }

        /// <summary>
        /// Disposes and drops any current sources, then wraps the stored settings in order up to
        /// the limit. Further stored entries are not loaded but remain in the store.
        /// </summary>
        private void LoadSources()
        {
            foreach (var source in this._sources)
            {
                source.Dispose();
            }

            this._sources.Clear();

            var num = 0;
            foreach (var settings in this._sourceStore.GetBaseStations())
            {
                // num is raised before the test: with an Index of 2, the third setting makes num 3
                // and ends the loop.
                if (++num > this._limits.Index)
                {
                    break;
                }

                this._sources.Add(new TetraSource(this, settings));
            }
        }

        private readonly TetraInput.TetraInputPlugin _parent;
        private AppConfiguration _sourceStore;
        private ITelegramEventProcessor _jobProcessor;
        private TelegramInputProvider _inputProvider;
        private TalkingEventProcessor _eventHandler;
        private readonly WaveDispatcher _registry;
        private readonly IndexHolder _limits;
        private TetraPortSettingsControl _configPage;
        private bool _isRunning;
        /// <summary>
        /// Kept in the order sources were loaded or created; GetSources hands this same list out as
        /// read-only.
        /// </summary>
        private List<TetraSource> _sources = new List<TetraSource>();
    }
}
