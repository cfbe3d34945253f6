using System;

/// <summary>
/// Obsahuje data o změně hodnoty ve zdroji.
/// </summary>
internal sealed class SourceChangedEventArgs : EventArgs {
  /// <summary>
  /// Uchovává zdroj, jehož data se mění.
  /// </summary>
  private CellStyle source;

  /// <summary>
  /// Uchovává stávající hodnotu.
  /// </summary>
  private object value;

  /// <summary>
  /// Uchovává popis změny.
  /// </summary>
  private ChangeInfo change;

  /// <summary>
  /// Vytvoří instanci.
  /// </summary>
  /// <param name="source">Zdroj, jehož data se mění.</param>
  /// <param name="change">Popis změny.</param>
  /// <param name="value">Aktuální hodnota.</param>
  public SourceChangedEventArgs(CellStyle source, ChangeInfo change, object value) {
    // Fields are set only here, so the data cannot change after the event is raised. No argument
    // is checked, so each getter may return null.
    this.source=source;
    this.change=change;
    this.value=value;
  }

  /// <summary>
  /// Vrací zdroj, ve kterém došlo ke změně.
  /// </summary>
  public CellStyle GetSource() => this.source;

  /// <summary>
  /// Vrací popis změny.
  /// </summary>
  public ChangeInfo GetChange() => this.change;

  /// <summary>
  /// Vrací aktuální hodnotu.
  /// </summary>
  public object GetValue() => this.value;
}
