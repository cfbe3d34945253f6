using BosMon.Data.Telegrams;
using System;

namespace VehicleLocationManager.Models
{
    /// <summary>
    /// Event class. Holds current Action of the Cache Persistance mechanism.
    /// </summary>
    public class StorageEventArgs : EventArgs
    {
        /// <summary>
        /// Enumaration of Actions of the  Cache Persistance mechanism.
        /// </summary>
        public enum STORAGE_EVENT
        {
            /// <summary>
            /// Action: None, Cache Persistance is not running.
            /// </summary>
            None,

            /// <summary>
            /// Action: Loading in Cache Persistance service has started.
            /// </summary>
            Loading,

            /// <summary>
            /// Action: Loading in Cache Persistance service has been finished.
            /// </summary>
            LoadingFinished,

            /// <summary>
            /// ACtion: Storing in Cache Persistance service has been triggerd.
            /// </summary>
            Store
        }

        /// <summary>
        /// Declaration of the Action of Cache Persistance service.
        /// </summary>
        public readonly STORAGE_EVENT Action;

        /// <summary>
        /// Loaded VehicleStatusItem during Action.
        /// </summary>
        public StatusTelegram StatusItem;

        /// <summary>
        /// Ctor of Class StorageEventArgs. Stores action internaly.
        /// </summary>
        /// <param name="action">
        /// Action of Cache Persistance service.
        /// </param>
        public StorageEventArgs(StorageEventArgs.STORAGE_EVENT action)
        {
            // This constructor always leaves StatusItem null; use the two-argument constructor
            // when a loaded telegram should travel with the event.
            Action = action;
            StatusItem = null;
        }

        /// <summary>
        /// Ctor of Class StorageEventArgs. Stores action internaly.
        /// </summary>
        /// <param name="action">
        /// Action of Cache Persistance service.
        /// </param>
        /// <param name="item">
        /// Loaded VehicleStatusItem during Action.
        /// </param>
        public StorageEventArgs(StorageEventArgs.STORAGE_EVENT action, StatusTelegram item)
        {
            // Action is readonly and fixed here, while StatusItem stays a public field that
            // handlers can still replace after construction.
            Action = action;
            StatusItem = item;
        }
    }
}
