/*
 * Implements the host's plugin contract for the weather tool. The host first sets PluginHost and
 * ConfigurationStorage, and the storage can be set only once. InitializePlugin then creates the
 * configuration store and the controller, and StartPlugin and StopPlugin forward to that
 * controller. Errors during start and stop are shown in an error box instead of reaching the host,
 * and Dispose disposes the controller once while swallowing its exceptions.
 */
using System;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;

namespace WeatherInformation
{
    public class WeatherInformationPlugin : IBosMonPlugin, IDisposable
    {
        private bool m_initialized;
        private bool m_disposed;
        private bool m_started;
        private ConfigurationStore m_regionsEnvironment;
        private WeatherMonitorController m_eventProcessor;

        public WeatherInformationPlugin()
        {
        }

        #region IBosMonPlugin Members

        public string PluginName
        {
            get { return Res.GetString(Res.WeatherInformationPlugin_Name); }
        }

        public string PluginDescription
        {
            get { return Res.GetString(Res.WeatherInformationPlugin_Description); }
        }

        public int PluginVersion
        {
            get { return 1; }
        }

        public PluginType PluginType
        {
            get { return PluginType.Tool; }
        }

        public int PluginFlags
        {
            get { return 0; }
        }

        /// <summary>
        /// Null is rejected, but unlike the storage the host may be replaced later.
        /// </summary>
        public BosMon.Plugins.IBosMonHost PluginHost
        {
            get { return m_host; }
            set
            {
                if (value == null)
                    throw new BosMonArgumentNullException();
                m_host = value;
            }
        }
        private BosMon.Plugins.IBosMonHost m_host;

        public BosMon.Prefs.IBosMonConfigurationStorage ConfigurationStorage
        {
            get { return m_storage; }
            set
            {
                if (value == null)
                    throw new BosMonArgumentNullException();
                // A second assignment throws even if it passes the same object.
                if (m_storage != null)
                    throw new BosMonInternalException("The configuration storage has already been set.");
                m_storage = value;
            }
        }
        private BosMon.Prefs.IBosMonConfigurationStorage m_storage;

        public string[] StartPluginAfter { get { return null; } }

        /// <summary>
        /// Needs both the host and the storage set beforehand, and a second call throws until
        /// SharedDispose clears the flag.
        /// </summary>
        public void InitializePlugin()
        {
            if (m_storage == null || m_host == null)
                throw new BosMonArgumentNullException();

            if (m_initialized)
                throw new BosMonInternalException();

            m_regionsEnvironment = new ConfigurationStore(m_storage);
            m_eventProcessor = new WeatherMonitorController(this);

            m_initialized = true;
        }

        public void StartPlugin()
        {
            if (!m_initialized)
                throw new BosMonInternalException(Res.GetString(Res.ERROR_PluginNotInstalled));

            try
            {
                // Control.Invoke runs Start synchronously on the main form's thread. An exception
                // thrown inside it comes back through Invoke and is caught below, leaving
                // m_started false.
                m_host.GetMainFrm().Invoke(new Action(m_eventProcessor.Start));
                m_started = true;
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex, BosMon.BosMonClasses.Prefs.Texts.GetText(BosMon.BosMonClasses.Prefs.Texts.STR_ERROR));
            }
        }

        public void StopPlugin()
        {
            if (!m_initialized)
                throw new BosMonInternalException(Res.GetString(Res.ERROR_PluginNotInstalled));

            try
            {
                // Unlike Start, Stop runs directly on the caller's thread.
                m_eventProcessor.Stop();
                m_started = false;
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex, BosMon.BosMonClasses.Prefs.Texts.GetText(BosMon.BosMonClasses.Prefs.Texts.STR_ERROR));
            }
        }

        private void SharedDispose()
        {
            // Clearing m_initialized afterwards makes later StartPlugin or StopPlugin calls throw,
            // even when the controller's Dispose failed.
            if (m_initialized)
            {
                try
                {
                    m_eventProcessor.Dispose();
                }
                catch (Exception)
                {
                }
                m_initialized = false;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // m_disposed makes repeated calls do nothing, and only the disposing path releases the
            // controller.
            if (!m_disposed)
            {
                if (disposing)
                {
                    try
                    {
                        SharedDispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                m_disposed = true;
            }
        }

        #endregion
    }
}
