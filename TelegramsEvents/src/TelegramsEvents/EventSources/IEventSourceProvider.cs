using System;
using System.Drawing;
using System.Net.Sockets;

using TelegramsEvents.Prefs;

using BosMon.Data.Processors;
using BosMon.Prefs;


namespace TelegramsEvents.EventSources
{
    /// <summary>
    /// A processor is set up through Init with the configuration storage and the owning plugin, and
    /// must be disposed when it is no longer used, since the interface extends IDisposable.
    /// </summary>
    public interface IEventSourceProcessor : IDisposable
    {
        /// <summary>
        /// End point name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Init the processor
        /// </summary>
        /// <param name="storage"></param>
        void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin);
    }

    /// <summary>
    /// Telegram data source provider
    /// </summary>
    public interface IEventSourceProvider
    {
        /// <summary>
        /// Gets the TelegramSource name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the TelegramSource description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the display image for this source
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Gets the identifier for this source
        /// </summary>
        int SourceId { get; }

        /// <summary>
        /// Init the provider
        /// </summary>
        /// <param name="storage"></param>
        void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin);

        /// <summary>
        /// Edit this event source
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        System.Windows.Forms.DialogResult EditEventSource(IEventSourceSettings item);

        /// <summary>
        /// Create a new settings object
        /// </summary>
        /// <param name="alarmSettings"></param>
        /// <returns></returns>
        IEventSourceSettings CreateEventSource(IAlarmSettings alarmSettings);

        /// <summary>
        /// Create a new settings object
        /// </summary>
        /// <param name="alarmSettings"></param>
        /// <param name="storage"></param>
        /// <returns></returns>
        IEventSourceSettings CreateEventSource(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage);

        /// <summary>
        /// Delete this source
        /// </summary>
        void DeleteEventSource(IEventSourceSettings settings);
    }
}
