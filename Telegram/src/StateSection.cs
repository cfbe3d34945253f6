/*
 * Stores one user's values in its own storage section: a long under "active_profile" and a string
 * under "bot_token", which default to 0 and empty. Each setter updates its field and writes to
 * storage at once.
 */
using BosMon.Prefs;

internal sealed class StateSection : BosMonConfiguration {
    private long ActiveProfile;
    private string BotToken;

    public StateSection(IBosMonConfigurationStorage storage) : base(storage) {
    }

    public string GetLabel() {
        return BotToken;
    }

    public void SetLabel(string botToken) {
        BotToken = botToken;
        Write("bot_token", botToken);
    }

    public long GetOffset() {
        return ActiveProfile;
    }

    public void SetOffset(long Profile) {
        ActiveProfile = Profile;
        Write("active_profile", Profile);
    }

    public override void ReadConfiguration() {
        base.ReadConfiguration();
        ActiveProfile = ReadLong("active_profile");
        BotToken = ReadString("bot_token");
    }

    public override void WriteConfiguration() {
        base.WriteConfiguration();
        // Only "active_profile" is written here; "bot_token" reaches storage through SetLabel.
        Write("active_profile", ActiveProfile);
    }

    public override TKeyVal<long>[] LongVariables {
        get {
            return Merge(base.LongVariables,
                new TKeyVal<long>[] {
                    new TKeyVal<long>("active_profile", 0)
                });
        }
    }

    public override TKeyVal<string>[] StringVariables {
        get {
            return Merge(base.StringVariables,
                new TKeyVal<string>[] {
                    new TKeyVal<string>("bot_token", string.Empty)
                });
        }
    }
}
