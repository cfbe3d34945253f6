/// <summary>
/// Reads records from chunks of a file.
/// </summary>
internal sealed class AddressListLoader : ChunkedFileReader
{
	public AddressListLoader() : base(323) { }

	protected override void ProcessChunk(string chunk)
	{
		// Each chunk becomes exactly one record; no chunk is skipped.
		ReportRecord record = new ReportRecord(chunk);
		GetItems().Add(record);
	}
}
