using System;

namespace BosMon.Data
{
    /// <summary>
    /// Handler signature for the start and stop requests; no extra data is passed, so handlers
    /// always receive EventArgs.Empty.
    /// </summary>
    public delegate void WaveSourceEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Requesting a start or stop only raises an event; whoever subscribes does the actual work and
    /// sets SourceState.
    /// </summary>
    public class WaveSource : IWaveSource
    {
        private int m_id;
        private String m_description;

        private SourceState m_sourceState;
        private bool m_isEnabled;

        /// <summary>
        /// Occurs when the start is requested.
        /// </summary>
        public event WaveSourceEventHandler StartRequested = delegate {};

        /// <summary>
        /// Occurs when the stop is requested.
        /// </summary>
        public event WaveSourceEventHandler StopRequested = delegate {};

        /// <summary>
        /// Id and Description are fixed here; neither has a setter afterwards.
        /// </summary>
        public WaveSource(int id, String description)
        {
            m_id = id;
            m_description = description;
        }

        /// <summary>
        /// source id
        /// </summary>
        public virtual int Id { get { return m_id; } }

        /// <summary>
        /// source description
        /// </summary>
        public virtual String Description { get { return m_description; } }

        /// <summary>
        /// Gets or sets the state of the source.
        /// </summary>
        /// <value>
        /// The state of the source.
        /// </value>
        public virtual SourceState SourceState { get { return m_sourceState; } set { m_sourceState = value; } }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsEnabled { get { return this.m_isEnabled; } }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public virtual void SourceStart()
        {
            // StartRequested is initialised with an empty delegate, so it is never null and needs
            // no check before raising.
            StartRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public virtual void SourceStop()
        {
            // Like SourceStart, this does not touch SourceState itself.
            StopRequested(this, EventArgs.Empty);
        }

    }
}
