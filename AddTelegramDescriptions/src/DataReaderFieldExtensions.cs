/*
 * Extension methods that find a column's ordinal in a ColumnMap by name and read that field from
 * an IDataReader.
 */
using System.Data;

/// <summary>
/// Reads fields of a data reader by column name.
/// </summary>
internal static class DataReaderFieldExtensions
{
	public static object GetObjectField(this IDataReader reader, string column, ColumnMap columns)
	{
		return reader.GetValue(columns[column]);
	}

	public static string GetStringField(this IDataReader reader, string column, ColumnMap columns)
	{
		// The as-cast returns null for DBNull or for non-string values instead of throwing.
		return reader.GetValue(columns[column]) as string;
	}

	public static int GetIntField(this IDataReader reader, string column, ColumnMap columns)
	{
		reader.GetValue(columns[column]);
		// GetInt32 fails on DBNull, so call IsFieldNull first for nullable columns.
		return reader.GetInt32(columns[column]);
	}

	public static bool IsFieldNull(this IDataReader reader, string column, ColumnMap columns)
	{
		return reader.IsDBNull(columns[column]);
	}
}
