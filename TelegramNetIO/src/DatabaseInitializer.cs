/*
 * Picks the alarm event sender for a profile by its mode. Fallback mode gets an in-memory buffer
 * sized by the archive count, and Database mode gets a store whose table is verified first. Null
 * is returned for any other mode, for an unknown database id, and when creating or verifying the
 * store throws.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

using BosMon;
using BosMon.Plugins;
using BosMon.DBManagement;

internal sealed class DatabaseInitializer
{
    public static async Task<IAlarmEventSender> InitializeDatabaseAsync(ProfileConfiguration configuration, CancellationToken cancellation)
    {
        // Fallback mode never touches the database and returns an in-memory buffer that holds the
        // configured count of events.
        if (configuration.GetMode() == ProfileConfiguration.ConfigMode.Fallback)
            return new DatabaseFailure(configuration.GetArchiveCount());

        if (configuration.GetMode() != ProfileConfiguration.ConfigMode.Database)
            return null;

        IBosMonHost host = BosMonClasses.Host;
        if (!host.ExistsDatabase(configuration.GetDatabaseId()))
            return null;

        IBosMonDBConfiguration db = host.GetDatabase(configuration.GetDatabaseId());

        try
        {
            AlarmEventStore store = new AlarmEventStore(configuration.GetLabel(), db);
            // The store is returned only after its table check succeeds. On an exception the
            // message goes to the host protocol and the error log, and the caller gets null
            // instead of an unverified store.
            await store.VerifyTableAsync(cancellation).ConfigureAwait(false);
            return store;
        }
        catch(Exception ex)
        {
            BosMonClasses.Host.ProtocolMessage(StringTable.wa(757350187) + ex.Message);
            BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Error, StringTable.wa(757350392), StringTable.wa(757350380), StringTable.wa(757350366) + ex.Message);
        }
        return null;
    }
}
