using BosMon.Collections;

namespace BosMon.DBManagement
{

    /// <summary>
    /// Wrapper around Driver specific database stuff
    /// </summary>
    public interface IBosMonDBConfiguration
    {
        int Id { get; }

        string Name { get; }

        string Description { get; }

        IBosMonDBDriver Driver { get; }

        /// <summary>
        /// create the new connection to database wrapped in native object
        /// </summary>
        IBosMonDbConnection GetConnection();

        /// <summary>
        /// Presumably shows an editor; the result tells whether the configuration was changed.
        /// </summary>
        bool Edit();

        event ItemModifiedEventHandler<IBosMonDBConfiguration> ItemModifiedEvent;
    }
}
