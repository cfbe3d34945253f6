using BosMon.Collections;
using System.Collections.Generic;

namespace BosMon.Data
{
    /// <summary>
    /// The source collection
    /// </summary>
    public interface ITelegramSourceCollection : ICollection<ITelegramSource>, IEnumerable<ITelegramSource>, System.Collections.IEnumerable, INotifyCollectionChanged<ITelegramSource>
    {
        /// <summary>
        /// Accesses the collection as a Dictionary
        /// </summary>
        bool TryGetValue(int id, out ITelegramSource source);

        ITelegramSource[] ToArray();
    }

}
