/// <summary>
/// A record read from or written to a description file (the import/export readers of the
/// descriptions window).
/// </summary>
internal interface IRecord
{
}
