/// <summary>
/// Names of the parameters that the driver's schema queries take.
/// </summary>
internal static class DbParameterNames {
	public const string TableName = "@tableName";
}
