using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

namespace BosMon.Data
{
#if OLD_DB_INTERFACES // older copies of the BosMon.DBManagement interfaces, which are built
    public interface IBosMonDBConfiguration
    {
        int Id { get;}
        
        string Name { get; }

        string Description { get; }

        IBosMonDBDriver Driver { get; }

        DbConnection GetConnection();

        bool Edit(); 
    }

    public interface IBosMonDBDriver
    {
        string Name { get; }

        DbConnection GetConnection(IBosMonDBConfiguration configuration);

        bool ExistsDatabase(string name);

        void RemoveDatabase(string name);

        void RemoveDatabase(IBosMonDBConfiguration configuration);

        IBosMonDBConfiguration GetDatabase(string name);

        IBosMonDBConfiguration[] GetDatabases();

        bool CreateDatabase();
    }

    /// <summary>
    /// A SQLite database is created under a name together with the file that holds it. The
    /// parameterless CreateDatabase is still inherited.
    /// </summary>
    public interface IBosMonSQLiteDbDriver : IBosMonDBDriver
    {
        bool CreateDatabase(string name, string fileName);
    }
#endif
    
    /// <summary>
    /// Sources are added and removed one by one, but indexing and enumeration yield the groups that
    /// hold them.
    /// </summary>
    public interface IMonitoredSources
    {
        void Add(IMonitoredSource item);

        MonitoredSourcesState GetItemsState();

        bool Contains(IMonitoredSource item);
        
        /// <summary>
        /// Overload for asking about a whole group rather than a single source.
        /// </summary>
        bool Contains(MonitoredGroup item);

        bool Remove(IMonitoredSource item);

        MonitoredGroup this[int index] { get; }

        IEnumerator<MonitoredGroup> GetEnumerator();
    }
}
