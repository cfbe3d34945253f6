/// <summary>The values of the pages' on/off query flags (fs, wm, dark, e.navi, PARAM_TEMPLATERENDERID).</summary>
internal static class QueryFlag
{
    public const string Off = "0";
    public const string On = "1";
}
