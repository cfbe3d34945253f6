/*
 * Holds the settings of one weather warning event source: the location or warning IDs to watch, a
 * minimum severity and a boolean flag stored under the excludeCancellation key. Each setter
 * updates its field and writes the value through WriteIfNotNull. ReadConfiguration and
 * WriteConfiguration load or save all of them through Storage. Name turns the IDs into a readable
 * label using the provider's location table and warning catalog.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Utils;
using System;
using System.Windows.Forms;
using TelegramsEvents.EventSources;
using TelegramsEvents.Prefs;
using WeatherInformation;

/// <summary>
/// Nastavení třídy <see cref="WeatherWarningEventSource"/>.
/// </summary>
internal sealed class WarningSelection : BosMonConfiguration, IEventSourceSettings, ICloneable {

  private WeatherWarningEventSource provider;

  private IAlarmSettings alarmSettings;

  private string[] searchedIDs;

  private WeatherWarningSeverity minSeverity;

  private bool enabled;

  /// <summary>
  /// Vytvoří výchozí instanci.
  /// </summary>
  /// <param name="provider">Zdroj událostí, s nímž je <see cref="WarningSelection"/> asociováno.</param>
  /// <param name="alarmSettings">Implementace rozhraní <see cref="IAlarmSettings"/>.</param>
  public WarningSelection(WeatherWarningEventSource provider, IAlarmSettings alarmSettings) {
    // Both dependencies are required; a null provider or alarm settings throws before any field is
    // set.
    if (provider == null || alarmSettings == null) {
      throw new BosMonArgumentNullException();
    }
    this.provider = provider;
    this.alarmSettings = alarmSettings;
  }

  /// <summary>
  /// Vytvoří výchozí instanci.
  /// </summary>
  /// <param name="provider">Zdroj událostí, s nímž je <see cref="WarningSelection"/> asociováno.</param>
  /// <param name="alarmSettings">Implementace rozhraní <see cref="IAlarmSettings"/>.</param>
  /// <param name="storage">Implementace rozhraní <see cref="IBosMonConfigurationStorage"/> požadovaného pro <see cref="BosMonConfiguration.BosMonConfiguration(IBosMonConfigurationStorage)"/>.</param>
  public WarningSelection(WeatherWarningEventSource provider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage) : base(storage) {
    if (provider == null || alarmSettings == null) {
      throw new BosMonArgumentNullException();
    }
    this.provider = provider;
    this.alarmSettings = alarmSettings;
  }

  #region Implementace TelegramsEvents.Prefs.IEventSourceSettings

  /// <inheritdoc/>
  public string Name {
    get {
      string area = string.Empty;
      foreach (string id in searchedIDs) {
        string name = null;
        // Each ID is looked up first as a location, then in the warning catalog; IDs found in
        // neither, or with an empty name, are left out.
        CellInfo cell = provider.GetPluginContext().GetLocationTable()[id];
        if (cell != null) {
          name = cell.Name;
        }
        else {
          ConfigOption option = provider.GetPluginContext().GetWarningCatalog()[id];
          if (option != null) {
            name = option.Name;
          }
        }
        if (!(string.IsNullOrEmpty(name))) {
          if (area.Length > 0) {
            area += ", " + name;
          }
          else {
            // The first name gets a leading space and later ones a comma separator, so IDs
            // resolving to X and Y give "Meteo: X, Y".
            area += " " + name;
          }
        }
      }
      return @"Meteo:" + area;
    }
  }

  /// <inheritdoc/>
  public string Description => @"Výstraha pro oblast a stav";

  /// <inheritdoc/>
  public IEventSourceProvider EventSourceProvider => provider;

  /// <inheritdoc/>
  public int Id => WeatherWarningEventSource.SourceUid;

  /// <inheritdoc/>
  public DialogResult EditEventSource() => provider.EditEventSource(this);

  #endregion

  public string[] GetSourceIds() => searchedIDs;

  public void SetSourceIds(String[] ids) {
      searchedIDs = ids;
      if (ids != null) {
          // The IDs are stored as one string joined with ", "; a null array is stored as an empty
          // string, which ReadConfiguration reads back as no IDs.
          WriteIfNotNull(@"searchedIDs", ArrayEx.Concat(", ", ids, true));
      } else {
          WriteIfNotNull(@"searchedIDs", String.Empty);
      }
  }

  public WeatherWarningSeverity GetSeverity() => minSeverity;

  public void SetSeverity(WeatherWarningSeverity minSeverity) {
    this.minSeverity = minSeverity;
    WriteIfNotNull(@"minSeverity", MinSeverityToInt(minSeverity));
  }

  public bool IsEnabled() => enabled;

  public void SetEnabled(bool enabled) {
    this.enabled = enabled;
    // The flag is persisted under the excludeCancellation key, the same key that ReadConfiguration
    // and WriteConfiguration use.
    WriteIfNotNull(@"excludeCancellation", enabled);
  }

  /// <inheritdoc/>
  public IAlarmSettings AlarmSettings {
    get => alarmSettings;
    set => alarmSettings = value;
  }

  /// <inheritdoc/>
  public override void ReadConfiguration() {
    base.ReadConfiguration();
    // Splitting on the comma and trimming undoes the ", " separator used when writing; empty
    // entries are dropped, so "a, b," gives a and b.
    searchedIDs = Array.ConvertAll(Storage.ReadString(@"searchedIDs").Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries), s => s.Trim());
    minSeverity = IntToMinSeverity(Storage.ReadInteger(@"minSeverity"));
    enabled = Storage.ReadBoolean(@"excludeCancellation");
  }

  /// <inheritdoc/>
  public override void WriteConfiguration() {
    base.WriteConfiguration();
    Storage.Write(@"excludeCancellation", enabled);
    if (searchedIDs != null) {
      Storage.Write(@"searchedIDs", ArrayEx.Concat(@", ", searchedIDs, true));
    }
    else {
      Storage.Write(@"searchedIDs", string.Empty);
    }
    Storage.Write(@"minSeverity", MinSeverityToInt(minSeverity));
    // providerId records Id, the source's fixed UID, alongside the settings.
    Storage.Write(@"providerId", Id);
  }

  private int MinSeverityToInt(WeatherWarningSeverity minSeverity) => (int)minSeverity;

  private WeatherWarningSeverity IntToMinSeverity(int id) {
    // Values 0 to 4 are cast straight to the enum; anything else, e.g. 7 or -1, falls back to
    // None.
    if (id >= 0 && id <= 4) {
      return (WeatherWarningSeverity)id;
    }
    return WeatherWarningSeverity.None;
  }

  /// <inheritdoc/>
  public object Clone() {
    WarningSelection cloned;
    // The clone shares the provider, the alarm settings and the same ID array instance, and it is
    // built with the constructor that takes no storage.
    cloned = new WarningSelection(provider, alarmSettings) {
      searchedIDs = searchedIDs,
      minSeverity = minSeverity,
      enabled = enabled
    };
    return cloned;
  }

  /// <inheritdoc/>
  public override TKeyVal<bool>[] BoolVariables => Merge(base.BoolVariables, new TKeyVal<bool>[] { new TKeyVal<bool>(@"excludeCancellation", true) });

  /// <inheritdoc/>
  public override TKeyVal<string>[] StringVariables => Merge(base.StringVariables, new TKeyVal<string>[] { new TKeyVal<string>(@"searchedIDs", string.Empty) });

  /// <inheritdoc/>
  public override TKeyVal<int>[] IntVariables => Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>(@"minSeverity", 1), new TKeyVal<int>(@"providerId", Id) });
}
