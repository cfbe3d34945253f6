/*
 * Holds the settings of one screen action and mirrors them into a configuration storage. The
 * settings are window state, perspective, screensaver and alarm-monitor-event switches for the
 * start and the stop side, plus an enabled flag and two timing values. Each property setter
 * updates its field and then passes the new value to the storage under its own key, so edits
 * persist one by one. When built with a storage, the constructor first applies the template lists
 * and then reads every field back. When a storage is attached later through Storage, the current
 * fields are written out in full instead.
 */
using System;
using BosMon;
using BosMon.Prefs;
using BosMon.Exceptions;
using BosMon.Gui;
using TelegramsEvents.Actions;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Serves as its own configuration template: the BoolVariables and IntVariables lists name
    /// every key this class reads, together with its default value.
    /// </summary>
    class ScreenSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings, ICloneable
    {
		#region members and configuration variables

        /// <summary>
        /// Each CFG_ constant is the storage key of the field declared after it; ReadConfiguration,
        /// WriteConfiguration, the setters and the template lists must all use the same key for a
        /// value to round-trip.
        /// </summary>
        private const string CFG_ENABLED = "enabled";
        private bool m_enabled = true;

        private const string CFG_WAIT_TIME = "wakeupTime";
        private int m_waitTime = 0;

        /// <summary>
        /// Resolved once, when the type is initialised, through StringResolver. It is used only for
        /// the action id, which is written in WriteConfiguration but never read back here.
        /// </summary>
        private static readonly string CFG_ACTION_ID = StringResolver.GetString(-1844668745);
        private const string CFG_START_WINDOWSTATE = "startWindowState";
        private const string CFG_STOP_WINDOWSTATE = "stopWindowState";
        private const string CFG_ENABLE_START_WINDOWSTATE = "enableStartWindowState";
        private const string CFG_ENABLE_STOP_WINDOWSTATE = "enableStopWindowState";
        private const string CFG_ENABLE_START_PERSPECTVIE = "enableStartPerspective";
        private const string CFG_ENABLE_STOP_PERSPECTVIE = "enableStopPerspective";
        private const string CFG_START_PERSPECTIVE_ID = "startPerspectiveId";
        private const string CFG_STOP_PERSPECTIVE_ID = "stopPerspectiveId";
        private const string CFG_START_DISABLE_SCREENSAVER = "startDisableScreensaver";
        private const string CFG_STOP_ENABLE_SCREENSAVER = "stopEnableScreensaver";
        private const string CFG_DISABLE_SCREENSAVER_TIME = "disableScreenSaverTime";
        private const string CFG_ENABLE_START_ALARMMONITOREVENT = "startAlarmMonitorEvent";
        private const string CFG_ENABLE_STOP_ALARMMONITOREVENT = "stopAlarmMonitorEvent";

        /// <summary>
        /// Passed to the base constructor, and returned by Description when no switch is on.
        /// </summary>
        private const string NAME = "Ansicht und Bildschirm";

        private IAlarmSettings m_parent = null;

        /// <summary>
        /// These initial values hold only until ReadConfiguration runs. With the storage-less
        /// constructor they stay in effect until a setter or Storage changes them.
        /// </summary>
        private ExtendedWindowState m_startMainWindowState = ExtendedWindowState.ewMax;
        private ExtendedWindowState m_stopMainWindowState = ExtendedWindowState.ewNormal;

        private bool m_enableStartWindowState = false;
        private bool m_enableStopWindowState = false;

        /// <summary>
        /// -1 is both the field start value and the template default for both perspective ids.
        /// </summary>
        private int m_startPerspectiveId = -1;
        private int m_stopPerspectiveId = -1;

        private bool m_enableStartPerspective = false;
        private bool m_enableStopPerspective = false;

        private bool m_startDisableScreensaver = false;
        private int m_disableScreensaverTime = 0;
        private bool m_stopEnableScreensaver = false;

        private bool m_enableStartMonitorEvent = false;
        private bool m_enableStopMonitorEvent = false;

        /// <summary>
        /// Null after the first constructor until Storage is assigned. The setters still call
        /// WriteIfNotNull on it in that state.
        /// </summary>
        private IBosMonConfigurationStorage m_configBackend = null;
        private ScreenActionProvider m_provider = null;

        public IBosMonConfigurationStorage Storage
        {
            // Attaching a non-null storage writes every current field to it and does not read from
            // it, so the in-memory values win. Assigning null only detaches and writes nothing.
            set { m_configBackend = value; if (m_configBackend != null) this.WriteConfiguration(); }
            get { return m_configBackend; }
        }

        public bool Enabled
        {
            set
            {
                m_enabled = value;
                // The same pattern repeats in every setter below: store the field first, then
                // persist the value under the field's key.
                m_configBackend.WriteIfNotNull(CFG_ENABLED, value);
            }
            get { return m_enabled; }
        }

        public int StopDelayTime
        {
            set
            {
                m_waitTime = value;
                m_configBackend.WriteIfNotNull(CFG_WAIT_TIME, value);
            }
            get { return m_waitTime; }
        }

        public bool EnableStartWindowState
        {
            set
            {
                m_enableStartWindowState = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_START_WINDOWSTATE, value);
            }
            get { return m_enableStartWindowState; }
        }

        public ExtendedWindowState StartMainWindowState
        {
            set
            {
                m_startMainWindowState = value;
                // The enum is persisted as its int value. On the way back it passes through
                // GetExtendedWindowState, which replaces out-of-range numbers.
                m_configBackend.WriteIfNotNull(CFG_START_WINDOWSTATE, (int)value);
            }
            get { return m_startMainWindowState; }
        }

        public bool EnableStopWindowState
        {
            set
            {
                m_enableStopWindowState = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_STOP_WINDOWSTATE, value);
            }
            get { return m_enableStopWindowState; }
        }

        public ExtendedWindowState StopMainWindowState
        {
            set
            {
                m_stopMainWindowState = value;
                m_configBackend.WriteIfNotNull(CFG_STOP_WINDOWSTATE, (int)value);
            }
            get { return m_stopMainWindowState; }
        }

        public bool EnableStartMonitorEvent
        {
            set
            {
                m_enableStartMonitorEvent = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_START_ALARMMONITOREVENT, value);
            }
            get { return m_enableStartMonitorEvent; }
        }

        public bool EnableStopMonitorEvent
        {
            set
            {
                m_enableStopMonitorEvent = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_STOP_ALARMMONITOREVENT, value);
            }
            get { return m_enableStopMonitorEvent; }
        }

        public int StartPerspectiveId
        {
            set
            {
                m_startPerspectiveId = value;
                m_configBackend.WriteIfNotNull(CFG_START_PERSPECTIVE_ID, value);
            }
            get { return m_startPerspectiveId; }
        }

        public int StopPerspectiveId
        {
            set
            {
                m_stopPerspectiveId = value;
                m_configBackend.WriteIfNotNull(CFG_STOP_PERSPECTIVE_ID, value);
            }
            get { return m_stopPerspectiveId; }
        }

        public bool EnableStartPerspective
        {
            set
            {
                m_enableStartPerspective = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_START_PERSPECTVIE, value);
            }
            get { return m_enableStartPerspective; }
        }

        public bool EnableStopPerspective
        {
            set
            {
                m_enableStopPerspective = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_STOP_PERSPECTVIE, value);
            }
            get { return m_enableStopPerspective; }
        }

        public bool StartDisableScreensaver
        {
            set
            {
                m_startDisableScreensaver = value;
                m_configBackend.WriteIfNotNull(CFG_START_DISABLE_SCREENSAVER, value);
            }
            get { return m_startDisableScreensaver; }
        }

        public int DisableScreensaverTime
        {
            set
            {
                m_disableScreensaverTime = value;
                m_configBackend.WriteIfNotNull(CFG_DISABLE_SCREENSAVER_TIME, value);
            }
            get { return m_disableScreensaverTime; }
        }

        public bool StopEnableScreensaver
        {
            set
            {
                m_stopEnableScreensaver = value;
                m_configBackend.WriteIfNotNull(CFG_STOP_ENABLE_SCREENSAVER, value);
            }
            get { return m_stopEnableScreensaver; }
        }

        public override string Name
        {
            // Name follows Description, so the shown name changes whenever a start or stop switch
            // is toggled.
            get { return this.Description; }
        }

        public override string Description
        {
            get
            {
                // Builds a comma-separated list with one part per feature group whose start or
                // stop switch is on, in a fixed order. For example, with only the screensaver and
                // window-state groups on, the text becomes "Bildschirmschoner steuern,
                // Fenstergröße setzen" after Trim.
                string desc = "";
                if (m_enableStartPerspective || m_enableStopPerspective)
                {
                    // Inserts a separator only when an earlier part exists. Each part begins with
                    // a space, so the Trim at the end removes the leading one.
                    if (desc.Length > 0) desc += ", ";
                    desc += " Perspektive setzen";
                }
                if (m_startDisableScreensaver || m_stopEnableScreensaver)
                {
                    if (desc.Length > 0) desc += ", ";
                    desc += " Bildschirmschoner steuern";
                }
                if (m_enableStartWindowState || m_enableStopWindowState)
                {
                    if (desc.Length > 0) desc += ", ";
                    desc += " Fenstergröße setzen";
                }
                if (m_enableStartMonitorEvent || m_enableStopMonitorEvent)
                {
                    if (desc.Length > 0) desc += ", ";
                    desc += " Alarmfenster setzen";
                }
                // With no switch on, the text falls back to NAME rather than an empty string.
                if (desc.Length == 0) return NAME;
                return desc.Trim();
            }
        }
        #endregion

        public ScreenSettings(ScreenActionProvider provider, IAlarmSettings alarmSettings)
                : base(NAME, alarmSettings)
		{
            // A null provider is rejected here, because ActionProvider returns this reference
            // unchecked.
            if (provider == null)
                throw new BosMonArgumentNullException();

            m_provider = provider;
            // Leaves the object unbound: nothing is read, and the field initialisers above remain
            // the values.
            m_configBackend = null;
        }

        public ScreenSettings(ScreenActionProvider provider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage configBackend)
                : base(NAME, alarmSettings)
        {
            // Both provider and storage are required in this overload, because the storage is used
            // right away to apply the template and to read.
            if (configBackend == null || provider == null)
                throw new BosMonArgumentNullException();

            m_provider = provider;

            m_configBackend = configBackend;
            // Runs before ReadConfiguration so that the storage has this object's key and default
            // lists before any value is read.
            m_configBackend.ApplyTemplate(this);
            // Overwrites every field except the action id with the stored values.
            this.ReadConfiguration();
        }

        #region private functions

        private ExtendedWindowState GetExtendedWindowState(int value, ExtendedWindowState defaultValue)
        {
            // Accepts only numbers from 0 to the value of ewFullscreen inclusive. For example, a
            // stored -1 or any number above ewFullscreen yields defaultValue.
            if (value >= 0 && value <= (int)ExtendedWindowState.ewFullscreen)
                return (ExtendedWindowState)value;
            return defaultValue;
        }

        private void ReadConfiguration()
        {
            m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
            // Integer values such as the wait time and the perspective ids are taken as stored,
            // with no range check.
            m_waitTime = m_configBackend.ReadInteger(CFG_WAIT_TIME);

            // Both window states fall back to ewNormal when the stored number is out of range.
            // This fallback applies to the start state too, even though its template default and
            // field start value are ewMax.
            m_startMainWindowState = GetExtendedWindowState(m_configBackend.ReadInteger(CFG_START_WINDOWSTATE), ExtendedWindowState.ewNormal);
            m_stopMainWindowState = GetExtendedWindowState(m_configBackend.ReadInteger(CFG_STOP_WINDOWSTATE), ExtendedWindowState.ewNormal);
            
            m_enableStartWindowState = m_configBackend.ReadBoolean(CFG_ENABLE_START_WINDOWSTATE);
            m_enableStopWindowState = m_configBackend.ReadBoolean(CFG_ENABLE_STOP_WINDOWSTATE);

            m_startPerspectiveId = m_configBackend.ReadInteger(CFG_START_PERSPECTIVE_ID);
            m_stopPerspectiveId = m_configBackend.ReadInteger(CFG_STOP_PERSPECTIVE_ID);

            m_enableStartPerspective = m_configBackend.ReadBoolean(CFG_ENABLE_START_PERSPECTVIE);
            m_enableStopPerspective = m_configBackend.ReadBoolean(CFG_ENABLE_STOP_PERSPECTVIE);

            m_startDisableScreensaver = m_configBackend.ReadBoolean(CFG_START_DISABLE_SCREENSAVER);
            m_disableScreensaverTime = m_configBackend.ReadInteger(CFG_DISABLE_SCREENSAVER_TIME);
            m_stopEnableScreensaver = m_configBackend.ReadBoolean(CFG_STOP_ENABLE_SCREENSAVER);

            m_enableStartMonitorEvent = m_configBackend.ReadBoolean(CFG_ENABLE_START_ALARMMONITOREVENT);
            m_enableStopMonitorEvent = m_configBackend.ReadBoolean(CFG_ENABLE_STOP_ALARMMONITOREVENT);
        }

        private void WriteConfiguration()
        {
            // Always writes the fixed id ActionScreenSettings, replacing the Undefined default
            // that the template lists for this key.
            m_configBackend.Write(ScreenSettings.CFG_ACTION_ID, (int)ActionIds.ActionScreenSettings);

            // The casts match each value to the Write overload for its type; they do not change
            // the values.
            m_configBackend.Write(ScreenSettings.CFG_ENABLED, (bool)m_enabled);
            m_configBackend.Write(ScreenSettings.CFG_WAIT_TIME, (int)m_waitTime);

            m_configBackend.Write(ScreenSettings.CFG_ENABLE_START_WINDOWSTATE, (bool)m_enableStartWindowState);
            m_configBackend.Write(ScreenSettings.CFG_ENABLE_STOP_WINDOWSTATE, (bool)m_enableStopWindowState);

            m_configBackend.Write(ScreenSettings.CFG_START_WINDOWSTATE, (int)m_startMainWindowState);
            m_configBackend.Write(ScreenSettings.CFG_STOP_WINDOWSTATE, (int)m_stopMainWindowState);

            m_configBackend.Write(ScreenSettings.CFG_START_PERSPECTIVE_ID, (int)m_startPerspectiveId);
            m_configBackend.Write(ScreenSettings.CFG_STOP_PERSPECTIVE_ID, (int)m_stopPerspectiveId);

            m_configBackend.Write(ScreenSettings.CFG_ENABLE_START_PERSPECTVIE, (bool)m_enableStartPerspective);
            m_configBackend.Write(ScreenSettings.CFG_ENABLE_STOP_PERSPECTVIE, (bool)m_enableStopPerspective);

            m_configBackend.Write(ScreenSettings.CFG_START_DISABLE_SCREENSAVER, (bool)m_startDisableScreensaver);
            m_configBackend.Write(ScreenSettings.CFG_DISABLE_SCREENSAVER_TIME, (int)m_disableScreensaverTime);
            m_configBackend.Write(ScreenSettings.CFG_STOP_ENABLE_SCREENSAVER, (bool)m_stopEnableScreensaver);

            m_configBackend.Write(ScreenSettings.CFG_ENABLE_START_ALARMMONITOREVENT, (bool)m_enableStartMonitorEvent);
            m_configBackend.Write(ScreenSettings.CFG_ENABLE_STOP_ALARMMONITOREVENT, (bool)m_enableStopMonitorEvent);
        }
        #endregion

        #region IAction members

        public IActionProvider ActionProvider
        {
            get { return m_provider; }
        }
        #endregion

        public object Clone()
        {
            // A shallow copy: the clone shares m_configBackend and m_provider with the original,
            // so its setters write to the same storage and keys.
            return this.MemberwiseClone();
        }

        #region IBosMonConfigurationTemplate Members

        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // Defaults for the bool keys: only the enabled flag starts true, and every feature
                // switch starts false.
                return new TKeyVal<bool>[]
                {
                    new TKeyVal<bool>(CFG_ENABLED, true),
                    new TKeyVal<bool>(CFG_ENABLE_START_WINDOWSTATE, false),
                    new TKeyVal<bool>(CFG_ENABLE_STOP_WINDOWSTATE, false),
                    new TKeyVal<bool>(CFG_ENABLE_START_PERSPECTVIE, false),
                    new TKeyVal<bool>(CFG_ENABLE_STOP_PERSPECTVIE, false),
                    new TKeyVal<bool>(CFG_START_DISABLE_SCREENSAVER, false),
                    new TKeyVal<bool>(CFG_STOP_ENABLE_SCREENSAVER, false),
                    new TKeyVal<bool>(CFG_ENABLE_START_ALARMMONITOREVENT, false),
                    new TKeyVal<bool>(CFG_ENABLE_STOP_ALARMMONITOREVENT, false)
                };
            }
        }

        public TKeyVal<int>[] IntVariables
        {
            get
            {
                return new TKeyVal<int>[]
                {
                    new TKeyVal<int>(CFG_ACTION_ID, (int)ActionIds.Undefined),
                    new TKeyVal<int>(CFG_WAIT_TIME, (int)1800),
                    new TKeyVal<int>(CFG_START_WINDOWSTATE, (int)ExtendedWindowState.ewMax),
                    new TKeyVal<int>(CFG_STOP_WINDOWSTATE, (int)ExtendedWindowState.ewNormal),
                    new TKeyVal<int>(CFG_START_PERSPECTIVE_ID, (int)-1),
                    new TKeyVal<int>(CFG_STOP_PERSPECTIVE_ID, (int)-1),
                    new TKeyVal<int>(CFG_DISABLE_SCREENSAVER_TIME, (int)1800)
                };
            }
        }

        public TKeyVal<long>[] LongVariables
        {
            // This template declares no long, string or section entries, so these three lists
            // return null rather than empty arrays.
            get { return null;  }
        }

        public TKeyVal<string>[] StringVariables
        {
            get { return null; }
        }

        public TKeyVal<bool>[] Sections
        {
            get { return null; }
        }

        #endregion
    }
}
