using System;
using BosMon.Prefs;
using TelegramsEvents.Actions;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// The settings of one action of an alarm.
    /// </summary>
    public interface IActionSettings : ICloneable
    {
        bool Enabled { get; set; }

        IActionProvider ActionProvider { get; }

        string Name { get; }

        string Description { get; }

        int Id { get; }

        IBosMonConfigurationStorage Storage { get; set; }
    }

    /// <summary>
    /// Base of the action settings: the action's name, an id of its own and the alarm it belongs to.
    /// </summary>
    public abstract class ActionSettings
    {
        private readonly string m_name;

        protected ActionSettings(string name, IAlarmSettings alarmSettings)
        {
            m_name = name;
            Description = name;
            AlarmSettings = alarmSettings;
        }

        public virtual string Name => m_name;

        /// <summary>The action's description: its name until a derived class sets another.</summary>
        public virtual string Description { get; protected set; }

        public int Id { get; } = BosMon.Utils.Misc.CreateUID();

        public IAlarmSettings AlarmSettings { get; set; }
    }
}
