/// <summary>
/// Reads the records of an FMS32 POCSAG file (one RIC for all functions per record).
/// </summary>
internal sealed class ProfileRecordLoader : ChunkedFileReader
{
	public ProfileRecordLoader() : base(ProfileRecord.LENGTH) { }

	protected override void ProcessChunk(string chunk)
	{
		GetItems().Add(new ProfileRecord(chunk));
	}
}
