/// <summary>
/// What an import does with a record whose key is already stored.
/// </summary>
internal enum OverwriteMode
{
	Ask,
	Overwrite,
	Skip
}
