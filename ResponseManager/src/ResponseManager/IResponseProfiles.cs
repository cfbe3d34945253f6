/*
 * Mutable, change-notifying list of response profiles with positional indexing, add, remove and
 * clear, plus a lookup by integer id that reports success.
 */
using System.Collections;
using System.Collections.Generic;

using BosMon.Data;
using BosMon.Collections;


namespace ResponseManager
{
    public interface IResponseProfiles : IEnumerable<IResponseProfile>, INotifyListChanged<IResponseProfile>
    {
        /// <summary>
        /// Takes a position in the list, while TryGetResponseProfile takes an id.
        /// </summary>
        IResponseProfile this[int idx] { get; }

        int Count { get; }


        void Clear();

        void Add(IResponseProfile responseProfile);

        void Remove(IResponseProfile responseProfile);

        bool TryGetResponseProfile(int id, out IResponseProfile responseProfile);
    }
}
