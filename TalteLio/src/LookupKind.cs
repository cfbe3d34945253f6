/// <summary>
/// Two lookup kinds with explicit values: UserId is 0 and GroupId is 1.
/// </summary>
internal enum LookupKind
{
    UserId = 0,
    GroupId = 1,
}
