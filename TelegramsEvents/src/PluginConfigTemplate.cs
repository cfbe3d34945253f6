using System;
using System.Collections.Generic;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;

// ============================================================ //
// ================================================== EXTENSION //
// ============================================================ //
/// <summary>
/// Class that holds plugin configuration.
/// </summary>
internal sealed class PluginConfigTemplate : IBosMonConfigurationTemplate
{
    /// <summary>
    /// Alarm sections are named by appending a zero-based index to this prefix, so alarm 0, 1, 2
    /// map to consecutive section names.
    /// </summary>
    private static string sect_alarm => StringResolver.GetString(-1844662209);
    private static string firstvar_naramsCount => StringResolver.GetString(-1844662220);
    private static string firstvar_enabled => StringResolver.GetString(-1844670055);
    private static string firstvar_alarmTreshold => StringResolver.GetString(-1844670066);
    private static string sect_autotranslation => StringResolver.GetString(-1844658598);
    private static string sect_speechsetup => StringResolver.GetString(-1844670018);

    // =============================================================== //
    // =================================================== CORE METHODS //
    // =============================================================== //
    private TelegramsPluginController pcore;
    private IBosMonConfigurationStorage cstorage;

    /// <summary>
    /// This list is also the lock object for every list change and for writing the stored alarm
    /// count.
    /// </summary>
    private List<AlarmSettings> alarms = new List<AlarmSettings>();

    /// <summary>
    /// Constructor accepting core component.
    /// </summary>
    /// <param name="core"></param>
    public PluginConfigTemplate(TelegramsPluginController core, IBosMonConfigurationStorage storage)
    {
        if (storage == null || core == null)
        {
            throw new BosMonArgumentNullException();
        }

        pcore = core;

        cstorage = storage;
        // The template must be applied to storage before the derived fields below are read from
        // it.
        cstorage.ApplyTemplate(this);

        RecreateDerivatedProperties();
    }

    /// <summary>
    /// Gets alarms list.
    /// </summary>
    /// <returns></returns>
    public AlarmSettings[] GetSections()
    {
        lock (alarms)
        {
            // Returns a copy so callers can iterate while sections are added or removed.
            return alarms.ToArray();
        }
    }

    /// <summary>
    /// Gets application settings.
    /// </summary>
    /// <returns></returns>
    public AppSettings GetAlarmSettings()
    {
        return autoTranslationSettings;
    }

    /// <summary>
    /// Gets text preferences.
    /// </summary>
    /// <returns></returns>
    public TextPreferences GetScheduleSettings()
    {
        return speechSettings;
    }

    /// <summary>
    /// Adds alarm.
    /// </summary>
    /// <param name="alarm"></param>
    public void AddSection(AlarmSettings alarm)
    {
        // The section index is the count before adding, so with 3 alarms the new one gets index 3.
        var storage = cstorage.AddSection(sect_alarm + alarms.Count);
        alarm.SetStorage(storage);
        lock (alarms)
        {
            alarms.Add(alarm);
            cstorage.Write(firstvar_naramsCount, alarms.Count);
        }
    }

    /// <summary>
    /// Adds new alarm.
    /// </summary>
    /// <returns></returns>
    public AlarmSettings CreateSection()
    {
        AlarmSettings res;
        string section = sect_alarm + alarms.Count;
        // A leftover section under the same name is logged and dropped so the new alarm starts
        // with empty storage.
        if (cstorage.SectionExists(section))
        {
            BosMonLog.WriteLine(LogSeverity.Warning, StringResolver.GetString(-1844662431), StringResolver.GetString(-1844670173), StringResolver.GetString(-1844670007) + section + StringResolver.GetString(-1844669958));
            cstorage.RemoveSection(section);
        }
        var storage = cstorage.AddSection(section);
        res = new AlarmSettings(pcore, storage);
        lock (alarms)
        {
            alarms.Add(res);
            cstorage.Write(firstvar_naramsCount, alarms.Count);
        }
        return res;
    }

    /// <summary>
    /// Renumbers alarm sections so that they follow each other.
    /// </summary>
    private void RearrangeAlarmsList()
    {
        // Closes numbering gaps. For example, a stored count of 4 with only sections 0, 2 and 3
        // present renames 2 to 1 and 3 to 2, then writes a count of 3.
        int current = 0;
        int cnt = cstorage.ReadInteger(firstvar_naramsCount);
        for (int t = 0; t < cnt; t++)
        {
            if (cstorage.TryGetSection(sect_alarm + t, out var storage))
            {
                if (current != t)
                {
                    storage.Name = sect_alarm + current;
                }
                ++current;
            }
        }
        cstorage.Write(firstvar_naramsCount, current);
    }

    /// <summary>
    /// Removes alarm.
    /// </summary>
    /// <param name="alarm"></param>
    public void RemoveSection(AlarmSettings alarm)
    {
        lock (alarms)
        {
            int index = alarms.IndexOf(alarm);
            // The storage section is removed before renumbering, so the gap it leaves is closed by
            // RearrangeAlarmsList.
            cstorage.RemoveSection(alarm.GetStorage());
            alarms.RemoveAt(index);
            RearrangeAlarmsList();
        }
    }

    /// <summary>
    /// Removes specified alarms.
    /// </summary>
    /// <param name="alarms"></param>
    public void RemoveSection(AlarmSettings[] alarms)
    {
        // check nulls
        if (alarms == null)
        {
            throw new ArgumentNullException();
        }
        lock (this.alarms)
        {
            foreach (var alarm in alarms)
            {
                int index = this.alarms.IndexOf(alarm);
                cstorage.RemoveSection(alarm.GetStorage());
                this.alarms.RemoveAt(index);
            }
            // Renumbering runs once, after all the removals.
            RearrangeAlarmsList();
        }
    }

    /// <summary>
    /// Reads alarms.
    /// </summary>
    /// <returns></returns>
    public void LoadSections()
    {
        // Missing sections are skipped and failing ones are removed. Renumbering only runs if any
        // were skipped, so the stored count matches the loaded list.
        int actualcnt = 0;
        int alrcnt = cstorage.ReadInteger(firstvar_naramsCount);
        lock (alarms)
        {
            for (int t = 0; t < alrcnt; t++)
            {
                if (cstorage.SectionExists(sect_alarm + t))
                {
                    var storage = cstorage.GetSection(sect_alarm + t);
                    try
                    {
                        var alarm = new AlarmSettings(pcore, storage);
                        alarms.Add(alarm);
                        actualcnt++;
                        continue;
                    }
                    catch (Exception)
                    {
                        // The section that failed to load is removed from storage, so it is not
                        // tried again on the next load.
                        cstorage.RemoveSection(storage);
                    }
                }
            }
            if (actualcnt != alrcnt)
            {
                RearrangeAlarmsList();
            }
        }
    }

    // ======================================================= //
    // =================================== PROPERTIES DATA //
    // ======================================================= //

    /// <summary>
    /// Local prop to speed up plugin.
    /// </summary>
    private bool enabledRaw;

    /// <summary>
    /// Local prop holding application settings.
    /// </summary>
    private AppSettings autoTranslationSettings;

    /// <summary>
    /// Local prop holding text preferences.
    /// </summary>
    private TextPreferences speechSettings;

    /// <summary>
    /// Local prop to alarm treshold.
    /// </summary>
    private int alarmTreshold;

    /// <summary>
    /// Recreates local fields for internal call.
    /// </summary>
    private void RecreateDerivatedProperties()
    {
        // Sets raw data
        enabledRaw = cstorage.ReadBoolean(firstvar_enabled);
        int rawtreshold = cstorage.ReadInteger(firstvar_alarmTreshold);
        // Zero or negative thresholds fall back to 30 seconds, the same as the registered default.
        if (rawtreshold <= 0)
        {
            rawtreshold = 30;
        }
        alarmTreshold = rawtreshold;

        // Dependent options
        autoTranslationSettings = new AppSettings(
            cstorage.GetSection(sect_autotranslation));
        speechSettings = new TextPreferences(
            cstorage.GetSection(sect_speechsetup));
    }

    /// <summary>
    /// Returns true if plugin is enabled.
    /// </summary>
    public bool GetIsActive()
    {
        return enabledRaw;
    }

    /// <summary>
    /// Sets enabled state.
    /// </summary>
    /// <param name="val"></param>
    public void SetIsActive(bool val)
    {
        // The cached flag and storage are updated together, so GetIsActive never needs to read
        // storage.
        enabledRaw = val;
        cstorage.Write(firstvar_enabled, val);
    }

    /// <summary>
    /// Gets alarms treshold in seconds.
    /// </summary>
    public int GetTimeoutSeconds()
    {
        return alarmTreshold;
    }

    /// <summary>
    /// Sets new alarm treshold in seconds.
    /// </summary>
    /// <param name="val"></param>
    public void SetTimeoutSeconds(int val)
    {
        // The value is stored unchecked. A value of zero or below becomes 30 on the next load.
        alarmTreshold = val;
        cstorage.Write(firstvar_alarmTreshold, val);
    }

    // ================================================================ //
    // =================================== SPECIFIC IMPLEMENTATION //
    // ================================================================ //
    /// <summary>
    /// Local storage for bool variables.
    /// </summary>
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[]
            {
                // Plugin enabled?
                new TKeyVal<bool>(firstvar_enabled, false)
            };
        }
    }

    /// <summary>
    /// Local storage for int variables.
    /// </summary>
    public TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[]
            {
                // Alarams count
                new TKeyVal<int>(firstvar_naramsCount, 0),
                // Alarm treshold in seconds
                new TKeyVal<int>(firstvar_alarmTreshold, 30)
            };
        }
    }

    /// <summary>
    /// Local storage for long variables.
    /// </summary>
    public TKeyVal<long>[] LongVariables
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Local storage for string variables.
    /// </summary>
    public TKeyVal<string>[] StringVariables
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Local storage for sections.
    /// </summary>
    public TKeyVal<bool>[] Sections
    {
        get
        {
            // Layout is the two fixed sections first, then one entry per stored alarm. For
            // example, a count of 3 gives 5 entries.
            int current = 0;

            // Read single values
            int cnt = cstorage.ReadInteger(firstvar_naramsCount, 0);

            // Negative check
            if (cnt < 0)
            {
                cnt = 0;
            }

            // Create an array
            var sects = new TKeyVal<bool>[cnt + 2];

            // Configure general sections
            sects[current++] = new TKeyVal<bool>(sect_autotranslation, true);
            sects[current++] = new TKeyVal<bool>(sect_speechsetup, true);

            // Fill an array with a part of code that is capable of handling
            // optional sections. 
            for (int t = 0; t < cnt; t++)
            {
                // Offset by the two fixed sections, so alarm t goes at index t + 2.
                sects[current + t] = new TKeyVal<bool>(sect_alarm + t, false);
            }
            return sects;
        }
    }
}
