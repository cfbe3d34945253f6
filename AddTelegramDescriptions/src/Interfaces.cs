/*
 * Declares internal contracts for records that are provided or stored through files, read from a
 * database table, named and described, counted by first and last index, or started and stopped; no
 * implementations appear here.
 */
using System.Collections.Generic;
using System.Data;

internal interface IItemProvider {
  List<IRecord> GetItems();
  int GetItemCount();
  void WriteFile(string fileName, System.Text.Encoding encoding);
}

internal interface IDatabaseAccess {
  string GetTableName();
  string GetKeyColumn();
  string GetSelectCommand();
  IDbDataParameter[] CreateParameters(IDbCommand command);
  string[] GetColumnNames();
  T ReadRecord<T>(IDataReader reader);
  void Open(BosMon.DBManagement.IBosMonDbConnection connection);
  void BindValue<T>(IDbDataParameter[] parameters, T value);
}

internal interface IExtendedEntry : IDescribedEntry, INamedEntry, IRecord {
  string GetLabel();
}

internal interface INamedEntry : IRecord {
  string GetAddress();
  string GetCode();
  string GetDescription();
}

/// <summary>
/// Title is added on top of address, code and description from INamedEntry.
/// </summary>
internal interface IDescribedEntry : INamedEntry, IRecord {
  string GetTitle();
}

internal interface ICounter {
  int GetFirstIndex();
  int GetLastIndex();
}

/// <summary>
/// Unlike IItemProvider, which writes a file, this reads one and reports a skipped count.
/// </summary>
internal interface IItemStore {
  List<IRecord> GetItems();
  int GetSkippedCount();
  void ReadFile(string fileName);
}

internal interface IRunnable {
  void Start();
  void Stop();
  bool IsRunning();
}
