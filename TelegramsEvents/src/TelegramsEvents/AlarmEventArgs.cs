using System;
using TelegramsEvents.Prefs;

namespace TelegramsEvents
{
    /// <summary>
    /// An alarm to run: its settings and the data the source hands on (telegram, variables, ...).
    /// </summary>
    public class AlarmEventArgs : EventArgs
    {
        private readonly object[] m_additionalData;

        public AlarmEventArgs(IAlarmSettings alarmSettings, object[] additionalData)
        {
            AlarmSettings = alarmSettings;
            m_additionalData = additionalData ?? new object[0];
        }

        public IAlarmSettings AlarmSettings { get; }

        /// <summary>The first item of the additional data that is a T; default(T) where none is.</summary>
        public T GetAdditionalData<T>()
        {
            foreach (object item in m_additionalData)
            {
                if (item is T t)
                {
                    return t;
                }
            }
            return default(T);
        }
    }
}
