using System.Collections.Generic;
using System.Linq;

using BosMon.Collections;
using BosMon.Data;

/// <summary>
/// A container for <see cref="ITetraSource"/> instances that behaves
/// like a set and is also observable. The client side API is synchronized.
/// </summary>
internal sealed class TetraSourceCollection : LockedObservableDictionary<int, ITetraSource>, ITetraSourceCollection, ICollection<ITetraSource>
{
    #region ICollection<ITetraSource>

    public void Add(ITetraSource item)
    {
        // Goes through the dictionary Add, so a duplicate Id follows that method's rule for
        // existing keys.
        base.Add(item.Id, item);
    }

    public bool Contains(ITetraSource item)
    {
        // Compares values, not just the Id, so a different instance with the same Id may not count
        // as contained.
        return base.ContainsValue(item);
    }

    public void CopyTo(ITetraSource[] array, int arrayIndex)
    {
        base.Values.CopyTo(array, arrayIndex);
    }

    public bool Remove(ITetraSource item)
    {
        // Removes by Id, which may remove a different instance that shares the item's Id.
        return base.Remove(item.Id);
    }

    #endregion

    #region Additional generic members

    public ITetraSource[] ToArray()
    {
        return base.Values.ToArray();
    }

    IEnumerator<ITetraSource> System.Collections.Generic.IEnumerable<ITetraSource>.GetEnumerator()
    {
        return base.Values.GetEnumerator();
    }

    #endregion
}
