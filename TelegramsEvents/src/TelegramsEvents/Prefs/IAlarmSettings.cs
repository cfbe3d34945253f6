using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// The alarm configuration settings interface
    /// </summary>
    public interface IAlarmSettings
    {
        /// <summary>
        /// The description of this event
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Actions to be executed for this event
        /// </summary>
        IActionSettings[] ActionSettings { get; }

        /// <summary>
        /// Gets whether this event is enabled
        /// </summary>
        bool Enabled { get; }
    }

    /// <summary>
    /// Settings for one message source, bound to its alarm through AlarmSettings and to its
    /// configuration through Storage. Both are settable, so a clone from ICloneable can be moved to
    /// another alarm or storage. EditEventSource works on this instance, while the provider's
    /// EditEventSource takes the settings as an argument. Whether a clone shares Storage is not
    /// fixed here.
    /// </summary>
    public interface IEventSourceSettings : ICloneable
    {
        /// <summary>
        /// Gets the name of the endpoint
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a description of the endpoint
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the publisher id
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets sets the alarm event settings for this endpoint
        /// </summary>
        IAlarmSettings AlarmSettings { get; set; }

        /// <summary>
        /// Launch the form that edits this event source
        /// </summary>
        /// <returns></returns>
        System.Windows.Forms.DialogResult EditEventSource();

        /// <summary>
        /// Gets the event source provider instance
        /// </summary>
        EventSources.IEventSourceProvider EventSourceProvider { get; }

        /// <summary>
        /// The storage object
        /// </summary>
        BosMon.Prefs.IBosMonConfigurationStorage Storage { get; set; }
    }
}
