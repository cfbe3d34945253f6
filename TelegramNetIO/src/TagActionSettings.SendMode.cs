using System;
using System.Linq;
using BosMon.UserManagement;

internal sealed partial class TagActionSettings
{
    /// <summary>An account of the tags mode: one that carries any of the tags and is not excluded.</summary>
    private static bool IsTagMatch(IAccountSettings account, IAccountTag[] tags, Func<IAccountSettings, bool> excluded)
    {
        return account.Tags != null && account.Tags.Any(tag => tags.Any(wanted => wanted.Id == tag.Id)) && !excluded(account);
    }

    /// <summary>Where the alarm action sends to (stored as its number).</summary>
    public enum SendMode
    {
        Default = 0,
        CustomLocation = 1,
        AlarmLocation = 2,
        FromSettings = CustomLocation,
        FromEvent = AlarmLocation
    }
}
