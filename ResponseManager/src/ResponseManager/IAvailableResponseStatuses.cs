/*
 * Read-only view of response statuses with change notification, integer lookup and enumeration,
 * plus queries that filter to the enabled or the available statuses.
 */
using System.Collections.Generic;

using BosMon.Collections;


namespace ResponseManager
{
    public interface IAvailableResponseStatuses : IEnumerable<IResponseStatus>, INotifyListChanged<IResponseStatus>
    {
        int Count { get; }

        IResponseStatus this[int i] { get; }

        bool TryGetValue(int i, out IResponseStatus value);


        /// <summary>
        /// Resolves a batch of integers to statuses in one call.
        /// </summary>
        IEnumerable<IResponseStatus> Get(IEnumerable<int> ids);

        IEnumerable<IResponseStatus> GetAllEnabled();

        IEnumerable<IResponseStatus> GetAllAvailable();

        bool Exists(int id);
    }
}
