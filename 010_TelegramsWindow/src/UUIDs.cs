/// <summary>The values of the pages' on/off query flags (fs, wm, dark, e.navi, PARAM_TEMPLATERENDERID).</summary>
internal static class UUIDs
{
    public const string CLNP000 = "0";
    public const string CLNP001 = "1";
}
