using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Prefs;

using TelegramsEvents.Prefs;

namespace TelegramsEvents.Actions
{
    /// <summary>
    /// A plug interface for action providers
    /// </summary>
    public interface IActionProvider : IDisposable
    {
        /// <summary>
        /// Gets the action name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the action description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the action category
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets the display image for this action
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Gets the identifier for this action
        /// </summary>
        int ActionId { get; }

        /// <summary>
        /// Init the provider
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="plugin"></param>
        void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin);

        /// <summary>
        /// Edit an action
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        DialogResult EditAction(IActionSettings item);

        /// <summary>
        /// Create a new action
        /// </summary>
        /// <param name="alarmSettings"></param>
        /// <returns></returns>
        IActionSettings CreateAction(IAlarmSettings alarmSettings);

        /// <summary>
        /// Read an action from the storage
        /// </summary>
        /// <param name="alarmSettings"></param>
        /// <param name="storage"></param>
        /// <returns></returns>
        IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage);

        /// <summary>
        /// Execute an action
        /// </summary>
        /// <param name="alarmSettings"></param>
        /// <param name="alarmEvent"></param>
        /// <param name="description"></param>
        /// <param name="args"></param>
        void ExecuteAction(IActionSettings alarmSettings, AlarmEvent alarmEvent, string description, AlarmEventArgs args);
    }

    /// <summary>
    /// Output format for network event payloads
    /// </summary>
    public enum NETWORK_EVENT_FORMAT
    {
        /// <summary>
        /// Legacy JSON format for simple telegram data
        /// </summary>
        LEGACY_SIMPLE = 0,

        /// <summary>
        /// Legacy JSON format for the full telegram
        /// </summary>
        LEGACY_FULL,

        /// <summary>
        /// JSON format for the full telegram
        /// </summary>
        WEB_FULL_JSON,

        /// <summary>
        /// XML format for the full telegram
        /// </summary>
        WEB_FULL_XML
    }
}
