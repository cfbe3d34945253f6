/*
 * Collection of account connectors that adds a lookup of one connector by its integer id,
 * reporting success instead of throwing.
 */
using System.Collections.Generic;

using BosMon.Collections;


namespace ResponseManager
{
    public interface IResponseAccountConnectorCollection : ICollection<IResponseAccountConnector>
    {
        bool TryGetValue(
            int id,
            out IResponseAccountConnector value);
    }
}
