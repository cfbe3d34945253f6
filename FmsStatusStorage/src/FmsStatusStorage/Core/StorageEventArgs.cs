/*
 * Carries the kind of a storage event to its handlers and, for events about one entry, the status
 * item involved.
 */
using System;
using BosMon.Exceptions;

namespace FmsStatusStorage.Core
{
    public class StorageEventArgs : EventArgs
    {
        public enum EVENT_TYPES
        {
            None = 0,
            Loading,
            LoadingFinished,
            Store
        }

        public readonly EVENT_TYPES Type;
        public FmsStatusItem StatusItem;

        /// <summary>
        /// Events built here carry no item, so handlers must check StatusItem for null.
        /// </summary>
        public StorageEventArgs(EVENT_TYPES type) { Type = type; StatusItem = null; }
        public StorageEventArgs(EVENT_TYPES type, FmsStatusItem item) { Type = type; StatusItem = item; }
    }
}
