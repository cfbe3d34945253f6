/*
 * Stores a form's allowed account tags in three groups, plus a response profile id. Each tag group
 * is saved as a comma-separated list of ids, and the profile id is saved as an integer.
 * ReadConfiguration loads only the id arrays and the profile id. Each getter turns its ids into
 * tag objects through the access manager on first use and caches the result. Each setter replaces
 * the cache, works out the ids again and writes them to storage straight away.
 */
using System.Linq;
using static BosMon.BosMonClasses;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

internal sealed class AccessTagConfiguration : BosMonMdiFormConfiguration
{
    /// <summary>
    /// Cached tag objects for the general group; null until GetGeneralAccountTags resolves
    /// savedPermittedResponderTags or SetGeneralAccountTags assigns them.
    /// </summary>
    private IAccountTag[] permittedResponderTags;

    private IAccountTag[] permittedResponseTags;

    private IAccountTag[] permittedViewTags;

    /// <summary>
    /// Id arrays as read from or written to storage; the getters resolve these into the cached tag
    /// arrays.
    /// </summary>
    private int[] savedPermittedResponderTags;

    private int[] savedPermittedResponseTags;

    private int[] savedPermittedViewTags;

    private int responseProfileId;

    public AccessTagConfiguration(IBosMonConfigurationStorage storage) : base(storage) { }

    public IAccountTag[] GetGeneralAccountTags()
    {
        // The ids are resolved only here, so the result depends on ReadConfiguration having filled
        // savedPermittedResponderTags first.
        if (permittedResponderTags == null)
            permittedResponderTags = Host.GetAccessManager().AccountTags.Get(savedPermittedResponderTags);
        return permittedResponderTags;
    }

    public void SetGeneralAccountTags(IAccountTag[] value)
    {
        permittedResponderTags = value;
        // The ids are taken from the new tags so the stored list matches the cache;
        // ReadConfiguration splits this comma-joined text back into ints.
        savedPermittedResponderTags = Host.GetAccessManager().AccountTags.GetIds(permittedResponderTags);
        Write("goksdfkgphdnsn", ArrayEx.Concat(",", savedPermittedResponderTags));
    }

    public IAccountTag[] GetAlarmAccountTags()
    {
        if (permittedResponseTags == null)
            permittedResponseTags = Host.GetAccessManager().AccountTags.Get(savedPermittedResponseTags);
        return permittedResponseTags;
    }

    public void SetAlarmAccountTags(IAccountTag[] value)
    {
        permittedResponseTags = value;
        savedPermittedResponseTags = Host.GetAccessManager().AccountTags.GetIds(permittedResponseTags);
        Write("jbdchxcvgrfnxpds", ArrayEx.Concat(",", savedPermittedResponseTags));
    }

    public IAccountTag[] GetReportAccountTags()
    {
        if (permittedViewTags == null)
            permittedViewTags = Host.GetAccessManager().AccountTags.Get(savedPermittedViewTags);
        return permittedViewTags;
    }

    public void SetReportAccountTags(IAccountTag[] value)
    {
        permittedViewTags = value;
        savedPermittedViewTags = Host.GetAccessManager().AccountTags.GetIds(permittedViewTags);
        Write("fhnsxntfjnshfkdjf", ArrayEx.Concat(",", savedPermittedViewTags));
    }

    public int GetResponseProfileId() => responseProfileId;

    public void SetResponseProfileId(int value)
    {
        responseProfileId = value;
        // Written at once, like the tag setters, rather than on a later save.
        Write("ndkskskdnksdjgd", value);
    }

    public ResponseManager.IResponseProfile GetResponseProfile()
    {
        var response = ResponseManager.ResponseManagementPlugin.GetInstance();
        var profiles = response.ResponseProfiles;
        ResponseManager.IResponseProfile profile;
        // The bool result is ignored, so for an unknown id the caller gets whatever
        // TryGetResponseProfile leaves in profile.
        profiles.TryGetResponseProfile(responseProfileId, out profile);
        return profile;
    }

    public override void ReadConfiguration()
    {
        // The base settings load first; the four values below then replace the defaults declared
        // in StringVariables and IntVariables.
        base.ReadConfiguration();
        savedPermittedResponderTags = ArrayEx.ExplodeInt(',', ReadString("goksdfkgphdnsn"));
        savedPermittedResponseTags = ArrayEx.ExplodeInt(',', ReadString("jbdchxcvgrfnxpds"));
        savedPermittedViewTags = ArrayEx.ExplodeInt(',', ReadString("fhnsxntfjnshfkdjf"));
        responseProfileId = ReadInteger("ndkskskdnksdjgd");
    }

    /// <summary>
    /// Declares the three tag keys with an empty default, meaning no stored ids, alongside the base
    /// class's keys.
    /// </summary>
    public override TKeyVal<string>[] StringVariables => Merge(
        base.StringVariables,
        new TKeyVal<string>[]
        {
            new TKeyVal<string>("goksdfkgphdnsn", string.Empty),
            new TKeyVal<string>("jbdchxcvgrfnxpds", string.Empty),
            new TKeyVal<string>("fhnsxntfjnshfkdjf", string.Empty)
        });

    /// <summary>
    /// The profile id defaults to 0 when nothing has been stored.
    /// </summary>
    public override TKeyVal<int>[] IntVariables => Merge(
        base.IntVariables,
        new TKeyVal<int>[]
        {
            new TKeyVal<int>("ndkskskdnksdjgd", 0)
        });
}
