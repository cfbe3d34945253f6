/*
 * Supplies the alarm-account tag names and the response profile's statuses, read from the tag
 * configuration on every call. The setters ignore their input, so only the configuration provides
 * data.
 */
using System.Linq;
using BosMon.Data.Serialization;
using BosMon.UserManagement;
using ResponseManager;

internal sealed class AccountSerializable : TaggedSerializable
{
    private AccessTagConfiguration control;

    public AccountSerializable(AccessTagConfiguration ctrl) { this.control = ctrl; }

    public override string[] GetTagNames()
    {
        IAccountTag[] items = this.control.GetAlarmAccountTags();
        // A null tag list from the configuration stays null, and the base serializer then leaves
        // the tag field out.
        return items?.Select(a => a.Name).ToArray();
    }

    protected override void SetTagNames(string[] items) { }

    public override IResponseStatuses GetStatuses()
    {
        IResponseProfile profile = this.control.GetResponseProfile();
        return profile?.ResponseStatuses;
    }

    protected override void SetStatuses(IResponseStatuses items) { }
}
