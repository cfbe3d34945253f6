/*
 * Keeps the bot's settings (a token, a boolean, an integer and an API URL) plus a list of per-user
 * StateSection subsections stored as "user_0", "user_1" and so on, with their number under
 * "user_count". ReadConfiguration loads the plain values first and then ReadUsers rebuilds the
 * list from storage. AddSection and RemoveSection change the list under its lock and keep the
 * section names gap-free and "user_count" equal to the list length. Each setter updates its field
 * and writes the key to storage at once.
 */
using System;
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.Prefs;
using BosMon.Log;

//config
internal sealed class BotConfiguration : BosMonConfiguration {
    LockedObservableList<StateSection> Profiles = new LockedObservableList<StateSection>();
    int ProfileId;
    string BotToken;
    bool AllowEveryone;
    string ApiUrl;

    public BotConfiguration(IBosMonConfigurationStorage section) : base(section) {
    }

    public StateSection AddSection() {
        StateSection result;
        Profiles.Lock();
        try {
            // The name is built from Count before the add, so with two profiles the new section is
            // "user_2" and the indices stay contiguous.
            result = new StateSection(Storage.AddSection($"user_{Profiles.Count}"));
            Profiles.Add(result);
            // The count is stored after the add, so a later ReadUsers loop reaches the new
            // section.
            Storage.Write("user_count", Profiles.Count);
            return result;
        }
        finally {
            Profiles.Unlock();
        }
    }

    public void RemoveSection(StateSection data) {
        Profiles.Lock();
        try {
            Storage.RemoveSection(data.Storage.Name);
            Profiles.Remove(data);
            // Renumbering closes the gap: removing "user_0" from three sections renames the other
            // two to "user_0" and "user_1", and "user_count" becomes 2, which is the range
            // ReadUsers scans.
            for (int i = 0; i < Profiles.Count; ++i) {
                Profiles[i].Storage.Name = $"user_{i}";
            }
            Storage.Write("user_count", Profiles.Count);
        }
        finally {
            Profiles.Unlock();
        }
    }

    //read profiles count, create and add to list.
    void ReadUsers() {
        StateSection data = null;
        int count = Storage.ReadInteger("user_count");
        for (int i = 0; i < count; ++i) {
            // An index with no stored section is skipped, so the list can end up shorter than the
            // stored count.
            if (Storage.TryGetSection($"user_{i}", out IBosMonConfigurationStorage section)) {
                try {
                    data = new StateSection(section);
                    Profiles.Add(data);
                }
                catch (Exception e) {
                    BosMonLog.WriteException(LogSeverity.Error, "TelegramBotConfig", "ReadUsers", e);
                    // A section whose construction throws is logged and dropped from storage, so
                    // it is not loaded again.
                    Storage.RemoveSection(section);
                }
            }
        }
        // When sections were skipped or dropped, the survivors are renamed to match their list
        // positions.
        if (Profiles.Count != count) {
            for (int i = 0; i < Profiles.Count; ++i) {
                Profiles[i].Storage.Name = $"user_{i}";
            }
        }            
    }

    public IReadOnlyList<StateSection> GetSections() {
        // Returns the list object itself, so callers see later adds and removes; reading it does
        // not take the list's lock.
        return Profiles;
    }

    public string GetLabel() {
        return BotToken;
    }

    public void SetLabel(string token) {
        BotToken = token;
        Write("token", token);
    }

    /// <summary>
    /// Base URL of the bot API server the client calls (key "url"; a bot API server on this machine by default).
    /// </summary>
    public string GetApiUrl() {
        return ApiUrl;
    }

    public bool IsEnabled() {
        return AllowEveryone;
    }

    public void SetEnabled(bool val) {
        AllowEveryone = val;
        Write("everyone", val);
    }

    public int GetInterval() {
        return ProfileId;
    }

    public void SetInterval(int val) {
        ProfileId = val;
        Write("profile", val);
    }

    //READ INTERNAL VALUES HERE
    public override void ReadConfiguration() {
        base.ReadConfiguration();
        ProfileId = ReadInteger("profile");
        BotToken = ReadString("token");
        AllowEveryone = ReadBoolean("everyone");
        ApiUrl = ReadString("url");
        // The user list is filled last, after the base values and this class's own keys have been
        // read.
        ReadUsers();
    }

    //WRITE INTERNAL VALUES HERE
    public override void WriteConfiguration() {
        base.WriteConfiguration();
        Write("profile", ProfileId);
        Write("token", BotToken);
        Write("everyone", AllowEveryone);
    }

    /// <summary>
    /// With no stored value, "everyone" defaults to true, so IsEnabled returns true.
    /// </summary>
    public override TKeyVal<bool>[] BoolVariables => Merge(base.BoolVariables,
        new TKeyVal<bool>[] {
                    new TKeyVal<bool>("everyone", true)
        });

    public override TKeyVal<string>[] StringVariables => Merge(base.StringVariables,
        new TKeyVal<string>[] {
                    new TKeyVal<string>("token", string.Empty),
                    new TKeyVal<string>("url", "http://127.0.0.1:8081")
        });

    public override TKeyVal<int>[] IntVariables => Merge(base.IntVariables,
        new TKeyVal<int>[] {
                    new TKeyVal<int>("profile", 0),
                    new TKeyVal<int>("user_count", 0)
        });


    /// <summary>
    /// The subsections are described by the "user_count" key and the "user_" prefix, the same names
    /// AddSection and RemoveSection use.
    /// </summary>
    public override TKeyVal<bool>[] Sections => Merge(base.Sections, CreateSectionNames("user_count", "user_"));
}
