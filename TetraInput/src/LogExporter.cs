using System;
using System.IO;
using BosMon;

/// <summary>
/// Writes a connection's trace entries, one line of tab-separated fields each, to a file named after the
/// connection in the app-data folder.
/// </summary>
internal sealed class LogExporter : IDisposable
{
    private readonly StreamWriter writer;

    public LogExporter(string connectionName, bool append)
    {
        writer = new StreamWriter(Path.Combine(BosMonEnvironment.AppDataPath, connectionName + ".log"), append) { AutoFlush = true };
    }

    public void WriteRecord(NumberPair entry) => writer.WriteLine(string.Join("\t", entry.ToStringList()));

    public void Dispose() => writer.Dispose();
}
