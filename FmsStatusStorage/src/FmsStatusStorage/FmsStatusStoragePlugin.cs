/*
 * Hosts the status storage as a plugin. The host and configuration storage must be assigned first.
 * InitializePlugin then creates one coordinator held in a static field, StartPlugin and StopPlugin
 * switch it on and off, and disposing stops and releases it. Static members give other code the
 * code filters, the storage event and the recorder state without a reference to the plugin
 * instance.
 */
using System;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Plugins;
using BosMon.Prefs;
using FmsStatusStorage.Core;
using FmsStatusStorage.Events;

namespace FmsStatusStorage
{
    public class FmsStatusStoragePlugin : IBosMonPlugin, IDisposable
    {
        private IBosMonHost m_host;
        private IBosMonConfigurationStorage m_storage;

        public string PluginName { get { return "FMS Statusnachrichten Speicher"; } }
        public string PluginDescription { get { return "FMS Statusnachrichten Speicher"; } }
        public int PluginVersion { get { return 1; } }

        public PluginType PluginType { get { return PluginType.Storage; } }
        public int PluginFlags { get { return 0; } }

        public string[] StartPluginAfter { get { return null; } }

        /// <summary>
        /// Unlike ConfigurationStorage, the host may be replaced after assignment; only null is
        /// refused.
        /// </summary>
        public IBosMonHost PluginHost { get { return m_host; } set { if (value == null) throw new ArgumentNullException(); m_host = value; } }

        public IBosMonConfigurationStorage ConfigurationStorage
        {
            get { return m_storage; }
            set
            {
                if (value == null) throw new BosMonArgumentNullException();
                // The configuration storage can be set only once; a second assignment throws, even
                // with the same object.
                if (m_storage != null) throw new BosMonInternalException("Der Konfigurationsspeicher wurde bereits zugewiesen!");
                m_storage = value;
            }
        }

        /// <summary>
        /// Both filters are forwarded on each read to static methods of the coordinator class, not
        /// to the coordinator instance.
        /// </summary>
        public static bool[] IngoreFzgStates { get { return StatusStorageCoordinator.GetPrimaryCodeFilter(); } }
        public static bool[] IngoreLstStates { get { return StatusStorageCoordinator.GetSecondaryCodeFilter(); } }

        /// <summary>
        /// Static, so every plugin instance shares one coordinator; it is set in InitializePlugin
        /// and cleared in Deinitalize.
        /// </summary>
        private static StatusStorageCoordinator m_coordinator;

        private bool m_initialized = false;
        private bool m_running = false;

        private bool m_disposed = false;

        /// <summary>
        /// Handlers go straight to the current coordinator. While none exists, adding or removing
        /// is silently ignored, so subscribing before InitializePlugin has no effect.
        /// </summary>
        public static event EventHandler<StorageEventArgs> StorageEvent
        {
            add { StatusStorageCoordinator s = m_coordinator; if (s != null) s.AddStorageChangedHandler(value); }
            remove { StatusStorageCoordinator s = m_coordinator; if (s != null) s.RemoveStorageChangedHandler(value); }
        }

        /// <summary>
        /// The field is copied to a local so a concurrent Deinitalize setting it to null cannot
        /// strike between check and use; without a coordinator the state is None.
        /// </summary>
        public static StorageState StorageState { get { StatusStorageCoordinator s = m_coordinator; if (s != null) return s.GetStatusRecorder().GetState(); else return StorageState.None; } }

        public void InitializePlugin()
        {
            // Both setters must have run before initialization.
            if (m_host == null || m_storage == null)
                throw new BosMonInternalException("Plugin wurde nicht richtig initialisiert!");

            // Repeated calls keep the existing coordinator instead of creating another.
            if (!m_initialized)
            {
                m_coordinator = new StatusStorageCoordinator(this);
                m_initialized = true;
            }
        }

        public void StartPlugin()
        {
            if (!m_initialized) throw new BosMonInternalException("Plugin wurde nicht initialisiert.");
            if (m_running == false)
            {
                // The flag is set before Start, so if Start throws, the plugin still counts as
                // running and a later StopPlugin will call Stop.
                m_running = true;
                m_coordinator.Start();
            }
        }

        public void StopPlugin()
        {
            if (!m_initialized) throw new BosMonInternalException("Plugin wurde nicht initialisiert.");
            if (m_running)
            {
                m_running = false;
                m_coordinator.Stop();
            }
        }
        
        /// <summary>
        /// Clears the static field, so the static event and StorageState fall back to their
        /// no-coordinator behaviour.
        /// </summary>
        private void Deinitalize()
        {
            if (m_initialized)
            {
                m_coordinator.Dispose();
                m_coordinator = null;
                m_initialized = false;
            }
        }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

        private void Dispose(bool disposing)
        {
            // Runs the cleanup once; later calls see m_disposed and return.
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Stops a running coordinator before it is disposed; the check avoids the
                    // exception StopPlugin throws when not initialized.
                    if (m_initialized) StopPlugin();
                    Deinitalize();
                }

                m_disposed = true;
            }
        }
    }
}
