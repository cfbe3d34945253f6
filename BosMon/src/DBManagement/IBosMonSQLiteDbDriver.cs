/*
 * Adds a CreateDatabase overload taking a database name and a file name.
 */
namespace BosMon.DBManagement
{
    public interface IBosMonSQLiteDbDriver : IBosMonDBDriver
    {
        bool CreateDatabase(string name, string fileName);
    }
}
