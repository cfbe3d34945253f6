/*
 * Read-only, change-notifying set of response statuses with integer lookup, batch retrieval and
 * existence checks, together with the enum that categorises each status.
 */
using System.Collections.Generic;

using BosMon.Collections;


namespace ResponseManager
{
    public interface IResponseStatuses : IEnumerable<IResponseStatus>, INotifyListChanged<IResponseStatus>
    {
        int Count { get; }

        IResponseStatus this[int i] { get; }

        bool TryGetValue(int i, out IResponseStatus value);


        IEnumerable<IResponseStatus> Get(IEnumerable<int> ids);

        bool Exists(int id);
    }


    public enum RESPONSE_STATUS_TYPE
    {
        /// <summary>
        /// Zero, so an enum field that is never set reads as None.
        /// </summary>
        None = 0,

        Unknown = 1,

        Available = 2,

        Delayed = 3,

        NotAvailable = 4,

        Ignore = 5
    }
}
