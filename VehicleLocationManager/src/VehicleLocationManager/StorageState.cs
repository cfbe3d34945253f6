using BosMon.Exceptions;
using System.Runtime.CompilerServices;
using System.Xml.Schema;

namespace VehicleLocationManager
{
    /// <summary>
    /// Enumaration of States of the  Cache Persistance mechanism.
    /// </summary>
    public enum StorageState
    {
        /// <summary>
        /// State: None, Cache Persistance is not running.
        /// </summary>
        None,
        /// <summary>
        /// State: Cache Persistance is running
        /// </summary>
        Running,
        /// <summary>
        /// State: Cache Persistance is loading
        /// </summary>
        Loading,
        /// <summary>
        /// State: Cache Persistance is storing
        /// </summary>
        Storing
    }
}
