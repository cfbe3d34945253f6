/*
 * Collection of response groups that raises an event carrying integer-keyed group pairs whenever
 * it changes.
 */
using System.Collections.Generic;

using BosMon.Collections;


namespace ResponseManager
{
    public interface IResponseGroupCollection : ICollection<IResponseGroup>
    {
        event NotifyCollectionChangedEventHandler<KeyValuePair<int, IResponseGroup>> CollectionChanged;
    }
}
