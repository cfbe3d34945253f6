using System.Collections.Generic;

namespace BosMon.DBManagement
{
    // Container holding all database configurations.
    public interface IBosMonDBConfigurations : IList<IBosMonDBConfiguration>
    {
    }
}
