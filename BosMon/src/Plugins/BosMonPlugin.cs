/*
 * Abstract base for plugins that enforces a lifecycle order. The host sets PluginHost and
 * ConfigurationStorage exactly once, then calls InitializePlugin, then StartPlugin and StopPlugin,
 * and finally DeInitialize runs through Dispose. Each step checks a private initialized flag and
 * throws BosMonInternalException when it is called out of order. Disposal is guarded so that it
 * runs once, and the managed path tears down initialization while swallowing any exception from
 * it.
 */
using System;

using BosMon.Exceptions;
using BosMon.Prefs;

namespace BosMon.Plugins
{
    public abstract class BosMonPlugin : IBosMonPlugin
    {
        #region Fields
        private IBosMonHost                   m_host;
        private IBosMonConfigurationStorage   m_configurationStorage;
        /// <summary>
        /// True between a successful InitializePlugin and DeInitialize; StartPlugin, StopPlugin and
        /// DeInitialize all require it.
        /// </summary>
        private bool                          m_isInitialized;
        private bool                          m_isDisposed;
        #endregion
        #region interface IBosMonPlugin
        public abstract string                  PluginName        { get; }
        public abstract string                  PluginDescription { get; }
        public abstract int                     PluginVersion     { get; }
        public virtual string[]                 StartPluginAfter  
        { 
            get 
            { return null; } 
        }

        public virtual  int                      PluginFlags
        {
            get
            {
                return 0;
            }
        }

        public abstract PluginType                 PluginType        { get; }

        public IBosMonHost PluginHost 
        {
            get 
            {
                return this.m_host;
            }
            set 
            {
                // Write-once: a null value or a second assignment throws, so the host reference
                // cannot be swapped after the plugin received it.
                if (value == null)
                    throw new BosMonArgumentNullException("value");
                if(this.m_host != null)
                    throw new BosMonInternalException("PluginHost already set");
                this.m_host = value;
            }
        }

        public IBosMonConfigurationStorage ConfigurationStorage
        {
            get 
            {
                return this.m_configurationStorage;
            }
            set 
            {
                if (value == null)
                    throw new BosMonArgumentNullException("ConfigurationStorage");
                if(this.m_configurationStorage != null)
                    throw new BosMonInternalException("ConfigurationStorage already set");

                this.m_configurationStorage = value;
            }
        }
    

        public virtual void InitializePlugin(){
            // PluginHost and ConfigurationStorage must both be set before this call, and a second
            // call without a DeInitialize in between throws.
            if (this.m_configurationStorage == null || this.m_host == null)
                throw new BosMonInternalException();
            if(this.m_isInitialized)
                throw new BosMonInternalException("Already initialized");
            this.m_isInitialized = true;
        }

            public virtual void StartPlugin(){
            if (!this.m_isInitialized)
                throw new BosMonInternalException("Not initialized");
        }

            public virtual void StopPlugin(){
            if (!this.m_isInitialized)
                throw new BosMonInternalException("Not initialized");
        }

            protected virtual void DeInitialize(){
            if (!this.m_isInitialized)
                throw new BosMonInternalException("No initialized");
            this.m_isInitialized = false;
        }
    #endregion
    #region Implemenation of IDisposable

        ~BosMonPlugin(){
            Dispose(false);
        }

            public void Dispose(){
            Dispose(true);
            GC.SuppressFinalize(this);
        }

            /// <summary>
            /// With dispose true (from Dispose), an initialized plugin is deinitialized and any
            /// exception is discarded so that disposal still completes. From the finalizer (false),
            /// only the disposed flag is set, because other managed objects may already have been
            /// finalized.
            /// </summary>
            protected virtual void Dispose(bool dispose){
            if (!this.m_isDisposed){
                if (dispose)
                {
                    try
                    {
                        if (this.m_isInitialized)
                            DeInitialize();
                    }
                    catch (Exception){}
                }
                
                this.m_isDisposed = true;
            }
        }
        #endregion
    }
}
