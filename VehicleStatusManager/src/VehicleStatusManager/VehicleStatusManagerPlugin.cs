/*
 * Registers the vehicle status manager with BosMon and exposes its service to other code through
 * static members. InitializePlugin creates the VehicleStatusService kept in a static field,
 * StartPlugin and StopPlugin forward to it, and DeInitialize disposes and clears it, so the static
 * accessors only work between initialization and de-initialization. The ignore lists feed
 * VehicleWithStatus.ApplyTelegram and are read from the service's configuration store.
 */
using BosMon.Data;
using BosMon.Plugins;
using System;
using VehicleStatusManager.Core;
using VehicleStatusManager.Models;

namespace VehicleStatusManager
{
    public class VehicleStatusManagerPlugin : BosMonPlugin
    {
        public override string PluginName
        {
            get
            {
                return "VehicleWithStatus Manager";
            }
        }

        public override string PluginDescription
        {
            get { return "VehicleWithStatus Manager"; }
        }

        public override int PluginVersion
        {
            get { return 1; }
        }

        public override PluginType PluginType
        {
            get { return PluginType.Global; }
        }

        /// <summary>
        /// Reads the service through VehicleStatusService.GetInstance rather than the static field
        /// and returns null when no instance exists.
        /// </summary>
        public static UInt16[] IgnoreFromVehicleStates
        {
            get
            {
                VehicleStatusService plugin = VehicleStatusService.GetInstance();

                if (plugin == null)
                    return null;

                return plugin.GetConfigStore().GetIgnoreStatusesFromVehicle();
            }
        }

        public static UInt16[] IgnoreToVehicleStates
        {
            get
            {
                VehicleStatusService plugin = VehicleStatusService.GetInstance();

                if (plugin == null)
                    return null;

                return plugin.GetConfigStore().GetIgnoreStatusesToVehicle();
            }
        }

        static VehicleStatusService vehicleStatusManagerPlugin;

        /// <summary>
        /// A handler added or removed while no service exists is dropped rather than queued, so
        /// subscribers must attach after InitializePlugin.
        /// </summary>
        public static event EventHandler<StorageEventArgs> StorageEvent
        {
            add
            {
                var plugin = vehicleStatusManagerPlugin;

                if (plugin != null)
                    plugin.AddStorageChangedHandler(value);
            }
            remove
            {
                var plugin = vehicleStatusManagerPlugin;

                if (plugin != null)
                    plugin.RemoveStorageChangedHandler(value);
            }
        }

        /// <summary>
        /// Asks the service's registry by address with null for both remaining arguments; this
        /// lookup and GetVehicles read the static field directly and so depend on InitializePlugin
        /// having run.
        /// </summary>
        public static BosMon.Data.IVehicleWithStatus GetVehicle(string address)
        {
            var cache = vehicleStatusManagerPlugin.GetVehicleRegistry();

            return cache.GetOrCreateVehicle(address, null, null);
        }

        public static IVehicleWithStatus[] GetVehicles()
        {
            IVehicleWithStatus[] vehicles = vehicleStatusManagerPlugin.GetVehicleRegistry().GetAllVehicles();

            return vehicles;
        }

        /// <summary>
        /// Reports None before initialization or after de-initialization, otherwise the registry's
        /// current state.
        /// </summary>
        public static StorageState StorageState
        {
            get
            {
                var plugin = vehicleStatusManagerPlugin;

                if (plugin != null)
                    return plugin.GetVehicleRegistry().GetStorageState();

                return StorageState.None;
            }
        }

        public override void InitializePlugin()
        {
            base.InitializePlugin();

            vehicleStatusManagerPlugin = new VehicleStatusService(this);
        }

        public override void StartPlugin()
        {
            base.StartPlugin();

            vehicleStatusManagerPlugin.Start();
        }

        public override void StopPlugin()
        {
            base.StopPlugin();

            vehicleStatusManagerPlugin.Stop();
        }

        protected override void DeInitialize()
        {
            base.DeInitialize();

            // Any exception from Dispose is swallowed so the static field is still cleared
            // afterwards.
            try
            {
                vehicleStatusManagerPlugin.Dispose();
            }
            catch
            {

            }

            vehicleStatusManagerPlugin = null;
        }
    }
}
