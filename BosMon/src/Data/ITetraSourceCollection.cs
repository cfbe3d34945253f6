/*
 * A collection of Tetra sources with lookup by id through TryGetValue or the indexer, and copying
 * to an array.
 */
using System.Collections.Generic;

namespace BosMon.Data
{
    public interface ITetraSourceCollection : ICollection<ITetraSource>, IEnumerable<ITetraSource>, System.Collections.IEnumerable
    {
        bool TryGetValue(int id, out ITetraSource source);

        ITetraSource this[int id] { get; }

        ITetraSource[] ToArray();
    }
}
