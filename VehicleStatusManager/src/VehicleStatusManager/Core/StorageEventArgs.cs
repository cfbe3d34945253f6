/*
 * Event data for storage notifications, holding an action and optionally the status telegram
 * involved.
 */
using System;
using BosMon.Data.Telegrams;

namespace VehicleStatusManager.Core
{
    public class StorageEventArgs : EventArgs
    {
        /// <summary>
        /// The alias members share values with the originals, so ImportStarted compares equal to
        /// Loading.
        /// </summary>
        public enum STORAGE_EVENT
        {
            None,
            Loading,
            LoadingFinished,
            Store,
            // names callers use for the same events
            ImportStarted = Loading,
            ImportFinished = LoadingFinished,
            VEHICLE_STORED = Store
        }

        public readonly STORAGE_EVENT Action;

        public StatusTelegram StatusItem;

        public StorageEventArgs(STORAGE_EVENT action)
        {
            Action = action;
            StatusItem = null;
        }

        public StorageEventArgs(STORAGE_EVENT action, StatusTelegram item)
        {
            Action = action;
            StatusItem = item;
        }
    }
}
