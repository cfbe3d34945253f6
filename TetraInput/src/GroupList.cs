/*
 * Operation that carries a fixed array of groups. GetVersion renders it as a StringTable prefix
 * followed by each group's numeric type and GSSI, with the same separator string between every
 * value.
 */
using BosMon.Exceptions;
using System.Linq;

internal sealed class GroupList : OperationBase
{
    public readonly TetraGroup[] Groups;

    public GroupList(TetraGroup[] groups, bool isResponse = false) : base(isResponse)
    {
        // A null array is rejected here, so GetVersion can enumerate Groups without a null check.
        Groups = groups ?? throw new BosMonArgumentNullException(StringTable.GetString2(444651977));

    }

    public override string GetName()
    {
        return StringTable.GetString2(444651994);
    }

    public override string GetVersion()
    {
        string joined = string.Join(StringTable.GetString2(444650334), Groups.Select(delegate(TetraGroup group) { return (((int)group.GroupType).ToString() + StringTable.GetString2(444650334) + group.Gssi).ToString(); }));
        return StringTable.GetString2(444651823) + joined;
    }
}
