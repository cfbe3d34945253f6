/*
 * A driver list that can also look up a driver by its name.
 */
using System.Collections.Generic;

namespace BosMon.DBManagement
{
    // Container holding all drivers.
    public interface IBosMonDBDrivers : ICollection<IBosMonDBDriver>, IList<IBosMonDBDriver>
    {
        bool TryGetValue(string name, out IBosMonDBDriver item);
    }
}
