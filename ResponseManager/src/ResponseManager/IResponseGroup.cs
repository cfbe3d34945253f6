/*
 * Declares a named, timestamped group of response accounts that is a collection, raises
 * list-change and item notifications, and can be serialized, with lookups keyed by account
 * settings.
 */
using System.Collections;
using System.Collections.Generic;

using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.UserManagement;


namespace ResponseManager
{
    public interface IResponseGroup
        : ICollection<IResponseAccount>, INotifyListChanged<IResponseAccount>, IObservableItem<IResponseAccount>,
        IBosMonSerializable
    {
        int Id { get; }

        string Name { get; }

        long UtcTimestamp { get; }


        /// <summary>
        /// Returns the group's response account for the given account settings; TryGet offers the
        /// same lookup without relying on this return value to signal absence.
        /// </summary>
        IResponseAccount Get(IAccountSettings account);

        /// <summary>
        /// Reports absence through its return value, unlike Get.
        /// </summary>
        bool TryGet(
            IAccountSettings account,
            out IResponseAccount responseAccount);
    }
}
