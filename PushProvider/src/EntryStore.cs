using System;
using System.Collections.Generic;
using System.IO;

using BosMon;
using BosMon.Log;
using BosMon.Prefs;

/// <summary>
/// The push templates: each is a settings file of its own (its UID as name) in the folder "PushProvider" under the
/// application-data folder, and a section of the plug-in's settings ("Template_" + UID) with the values of its entries.
/// </summary>
internal sealed class EntryStore
{
    private readonly IBosMonConfigurationStorage storage;
    private readonly List<ConfigurationTemplate> templates = new List<ConfigurationTemplate>();

    public EntryStore(IBosMonConfigurationStorage storage)
    {
        this.storage = storage;
    }

    private static string Folder => Path.Combine(BosMonEnvironment.AppDataPath, "PushProvider");

    private IBosMonConfigurationStorage Section(ConfigurationTemplate template)
    {
        string name = "Template_" + template.GetUid();
        return storage.SectionExists(name) ? storage.GetSection(name) : storage.AddSection(name);
    }

    /// <summary>
    /// Reads the templates of the folder; one that fails to load is logged and left out.
    /// </summary>
    public void LoadSettings()
    {
        templates.Clear();
        if (!Directory.Exists(Folder))
            return;
        foreach (string file in Directory.GetFiles(Folder, "*.xml"))
        {
            try
            {
                ConfigurationTemplate template = new ConfigurationTemplate(file);
                template.AttachStorage(Section(template));
                template.ReadEntriesFromStorage();
                templates.Add(template);
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, StringTable.PluginName, "LoadSettings", file + ": " + ex.Message);
            }
        }
    }

    public ConfigurationTemplate[] GetActions()
    {
        lock (templates)
            return templates.ToArray();
    }

    /// <summary>
    /// Adds a template: it gets a file of its own (where it has none) and its section with the entries' values.
    /// </summary>
    public void AddAction(ConfigurationTemplate template)
    {
        if (string.IsNullOrEmpty(template.GetFileName()))
        {
            Directory.CreateDirectory(Folder);
            template.SetFileName(Path.Combine(Folder, template.GetUid() + ".xml"));
        }
        template.SaveAs(template.GetFileName());
        template.AttachStorage(Section(template));
        template.WriteEntriesToStorage();
        lock (templates)
            templates.Add(template);
    }

    public void DelAction(ConfigurationTemplate template)
    {
        lock (templates)
            templates.Remove(template);
        File.Delete(template.GetFileName());
        storage.RemoveSection("Template_" + template.GetUid());
    }

    /// <summary>
    /// Saves a changed template to its file.
    /// </summary>
    public void SetAction(ConfigurationTemplate template)
    {
        template.Save();
    }

    /// <summary>
    /// Saves the changed values of a template's entries.
    /// </summary>
    public void SetActionEntries(ConfigurationTemplate template)
    {
        template.WriteEntriesToStorage();
    }
}
