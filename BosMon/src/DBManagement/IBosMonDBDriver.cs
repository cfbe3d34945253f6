namespace BosMon.DBManagement
{
    /// <summary>
    /// Each driver provide an access to various interfaces for a single database type.
    /// </summary>
    public interface IBosMonDBDriver
    {
        /// <summary>
        /// Drivers are looked up by this name, as IBosMonDBDrivers.TryGetValue does.
        /// </summary>
        string Name { get; } //Name of driver must be unique

        /// <summary>
        /// Create a connection to the database, return the wrapped connection implementation specific object.
        /// </summary>
        /// <param name="configuration"></param>
        IBosMonDbConnection GetConnection(IBosMonDBConfiguration configuration);

        /// <summary>
        /// Does the database exist
        /// </summary>
        bool ExistsDatabase(string name);

        /// <summary>
        /// Remove the database
        /// </summary>
        /// <param name="configuration"></param>
        void RemoveDatabase(IBosMonDBConfiguration configuration);

        IBosMonDBConfiguration GetDatabase(string name);

        IBosMonDBConfiguration[] GetDatabases();

        /// <summary>
        /// Create the database
        /// </summary>
        bool CreateDatabase();

        /// <summary>
        /// Replaces placeholder for connection-specific special columns
        /// with connection-specific string.
        /// </summary>
        string ReplacePlaceholder(string columnDefinition);

        /// <summary>
        /// Applies ReplacePlaceholder to each column definition of a table structure, for use with
        /// IBosMonDbConnection.AlterColumns.
        /// </summary>
        string[] ResolvePlaceholdersInTableStructure(string[] tableStructure);
    }
}
