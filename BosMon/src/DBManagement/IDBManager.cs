/*
 * Exposes the container of database drivers and the set of database configurations.
 */
namespace BosMon.DBManagement
{
    public interface IDBManager
    {
        IBosMonDBDrivers Drivers { get; }
        IBosMonDBConfigurations Configurations { get; }
    }
}
