/// <summary>
/// Kind of a source's connection text (<see cref="ConnectionBase.ParseConnectionSpec"/>).
/// </summary>
internal enum ParseResult
{
    Invalid,
    Serial,
    Tcp
}
