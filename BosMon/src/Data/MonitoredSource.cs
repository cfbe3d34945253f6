using System;

using BosMon.Exceptions;

namespace BosMon.Data
{
    /// <summary>
    /// Represents a monitored source.
    /// </summary>
    public class MonitoredSource:IMonitoredSource
    {
        /// <summary>
        /// IsSourceEnabled is set through its setter, which only stores the flag; no event is
        /// raised during construction.
        /// </summary>
        public MonitoredSource(int id, string name, string group, SourceState state = SourceState.Stopped, bool enabled = true, bool controllable = true)
        {
            MonitoredSourceId = id;
            MonitoredSourceName = name;
            MonitoredSourceGroupName = group;
            SourceState = state;
            // Stamped even when the state equals the default, so StateModifiedUtc is never left at
            // DateTime.MinValue.
            StateModifiedUtc = DateTime.UtcNow;

            IsSourceEnabled = enabled;

            _isSourceControllable = controllable;
        }

        private SourceState _sourceState;
        private bool _sourceEnabled;
        private readonly bool _isSourceControllable;

        /// <summary>
        /// Source name
        /// </summary>
        public string MonitoredSourceName
        {
            get;
            private set;
        }

        /// <summary>
        /// Full source group name
        /// </summary>
        public string MonitoredSourceGroupName
        {
            get;
            private set;
        }

        /// <summary>
        /// Source State. Use SourceStart and SourceStop to set this.
        /// </summary>
        public SourceState SourceState
        {
            get
            {
                return _sourceState;
            }
            set
            {
                // Only a real change updates StateModifiedUtc, so setting the same state again
                // keeps the older timestamp.
                if (this._sourceState != value)
                {
                    this._sourceState = value;
                    this.StateModifiedUtc = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Is source enabled?
        /// </summary>
        public bool IsSourceEnabled
        {
            get
            {
                // The stored flag is only a default: an OnSourceEnabledRequest handler may
                // overwrite e.IsSourceEnabled, and the last handler to write wins.
                SourceEnabledEventArgs e = new SourceEnabledEventArgs(_sourceEnabled);
                if (this.OnSourceEnabledRequest != null)
                {
                    this.OnSourceEnabledRequest(this, e);
                }
                return e.IsSourceEnabled;

            }
            set
            {
                _sourceEnabled = value;
            }
        }

        /// <summary>
        /// Is the source controllable?
        /// </summary>
        public bool IsSourceControllable
        {
            get
            {
                return _isSourceControllable;
            }
        }

        /// <summary>
        /// Date an time, the the state was last modified
        /// </summary>
        public DateTime StateModifiedUtc
        {
            get;
            private set;
        }

        /// <summary>
        /// Numeric id of this source.
        /// </summary>
        public int MonitoredSourceId
        {
            get;
            private set;
        }

        /// <summary>
        /// This event is fired when the source should be started.
        /// </summary>
        public event EventHandler<EventArgs> OnStartRequested;
        /// <summary>
        /// This event is fired when the source should be stopped.
        /// </summary>
        public event EventHandler<EventArgs> OnStopRequested;
        /// <summary>
        /// This event is fired when the 'enabled' state should be checked.
        /// </summary>
        public event EventHandler<SourceEnabledEventArgs> OnSourceEnabledRequest;
        

        /// <summary>
        /// Start this source
        /// </summary>
        public void SourceStart()
        {
            // Raises the request only; SourceState is not changed here, so handlers must set it
            // once the source really runs.
            if (this.SourceState != SourceState.Running)
            {
                if (this.OnStartRequested != null)
                {
                    this.OnStartRequested(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Stop this source
        /// </summary>
        public void SourceStop()
        {
            // Any state other than Stopped, not just Running, lets a stop request through.
            if (this.SourceState != SourceState.Stopped)
            {
                if (this.OnStopRequested != null)
                {
                    this.OnStopRequested(this, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Mutable field so OnSourceEnabledRequest handlers can override the answer the getter
        /// returns.
        /// </summary>
        public class SourceEnabledEventArgs:EventArgs
        {
            public bool IsSourceEnabled;

            public SourceEnabledEventArgs (bool isSourceEnabled)
            {
                IsSourceEnabled = isSourceEnabled;
            }
        }

    }
}
