/*
 * Holds the settings of one alarm action: an enabled flag, a storage index and an id. Each setter
 * also hands its value to storage under a fixed key. The same keys are read or written in bulk
 * alongside the base configuration. The name and provider come from the AlarmActionProvider given
 * at construction, and BoolVariables and IntVariables add this class's keys and defaults to the
 * base lists.
 */
using System;
using System.Windows.Forms;
using BosMon.Prefs;

sealed class ActionSettings : BosMonConfiguration, TelegramsEvents.Prefs.IActionSettings, ICloneable {
  private AlarmActionProvider actionProvider;
  private bool enabled;
  private int id;
  /// <summary>
  /// Starts at -1, matching the FileCategory default listed in IntVariables.
  /// </summary>
  private int storageIndex = -1;

  public ActionSettings(AlarmActionProvider provider) {
    actionProvider = provider;
  }

  public ActionSettings(AlarmActionProvider provider, IBosMonConfigurationStorage storage) : base(storage) {
    actionProvider = provider;
  }

  public int GetStorageIndex() {
    return storageIndex;
  }

  public void SetStorageIndex(int value) {
    storageIndex = value;
    // Uses the FileCategory key, the same key ReadConfiguration and WriteConfiguration use for
    // this field.
    WriteIfNotNull("FileCategory", value);
  }

  public bool Enabled {
    get {
      return enabled;
    }
    set {
      enabled = value;
      WriteIfNotNull("EnableFileWriting", value);
    }
  }

  /// <summary>
  /// Read the configuration from the current file.
  /// </summary>
  public override void ReadConfiguration() {
    base.ReadConfiguration();

    enabled = Storage.ReadBoolean("EnableFileWriting");
    storageIndex = Storage.ReadInteger("FileCategory");
  }

  /// <summary>
  /// Write the configuration to the current file.
  /// </summary>
  public override void WriteConfiguration() {
    base.WriteConfiguration();

    Storage.Write("FileCategory", storageIndex);
    Storage.Write("EnableFileWriting", enabled);
  }

  public override TKeyVal<bool>[] BoolVariables {
    get {
      // Appends EnableFileWriting, with default true, to the base class's boolean keys.
      return Merge(base.BoolVariables, new TKeyVal<bool>[] { new TKeyVal<bool>("EnableFileWriting", true) });
    }
  }

  public override TKeyVal<int>[] IntVariables {
    get {
      return Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>("Id", 0), new TKeyVal<int>("FileCategory", -1), new TKeyVal<int>("AppendFileMaximumSizeMiB", AlarmActionProvider.ComputeActionId()) });
    }
  }

  public string Name {
    get {
      return actionProvider.Name;
    }
  }

  public string Description {
    get {
      return "Aktion für das Hinzufügen zu einer Datei.";
    }
  }

  public TelegramsEvents.Actions.IActionProvider ActionProvider {
    get {
      return actionProvider;
    }
  }

  public int Id {
    get {
      return id;
    }
  }

  public void SetId(int value) {
    id = value;
    WriteIfNotNull("Id", value);
  }

  public object Clone() {
    // This is a shallow copy: reference-typed fields, including the action provider, are shared
    // with the original.
    return MemberwiseClone();
  }
}
