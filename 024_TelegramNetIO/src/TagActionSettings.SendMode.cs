/// <summary>Where the alarm action sends to (stored as its number).</summary>
internal sealed partial class TagActionSettings
{
    public enum SendMode
    {
        Default = 0,
        CustomLocation = 1,
        AlarmLocation = 2,
        FromSettings = CustomLocation,
        FromEvent = AlarmLocation
    }
}
