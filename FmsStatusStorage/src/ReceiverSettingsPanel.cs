/*
 * Shows and edits the plugin's stored configuration in a two-tab settings control. The constructor
 * takes the coordinator and fetches its ConfigurationSettings object. LoadSettings fills every
 * control from that object, and SaveSettings writes the controls back into it and then calls
 * Reconfigure on the coordinator. Nearly every control event only sets m_bChanged, so SaveSettings
 * writes nothing unless something was edited after the last load. LoadSettings must run before
 * SaveSettings, because the lists and combo boxes stay empty until it fills them.
 */
using System;
using FmsStatusStorage;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Gui;

/// <summary>
/// Eine UserControl zum aendern der Einstellungen.
/// </summary>
internal sealed class ReceiverSettingsPanel : System.Windows.Forms.UserControl, IPreferencesUserControl
{
  /// <summary>
  /// Owner that supplies the configuration, the plugin host, the telegram processor and the sync
  /// task; SaveSettings calls Reconfigure on it after writing.
  /// </summary>
  private StatusStorageCoordinator m_parent;
  /// <summary>
  /// Configuration object that LoadSettings reads and that SaveSettings and the test refresh button
  /// write.
  /// </summary>
  private ConfigurationSettings m_settings;

  /// <summary>
  /// Set by the change handlers. LoadSettings clears it at its end, because filling the controls
  /// fires those same handlers. A save that completes clears it again.
  /// </summary>
  private bool m_bChanged = false; // wenn trur, dann muss nach OK gespeicher werden

  private static int m_nCurTabIndex = 0; // wird verwendet, damit beim naechsten oeffnen des Dialog
                                         // wieder dasselbe Tab-Panel angezeigt wird

  private System.ComponentModel.IContainer components = null;
  private System.Windows.Forms.Button m_btnSetupDatabase;
  private System.Windows.Forms.Label m_lblDatabase;
  private System.Windows.Forms.ComboBox m_cmbDBConfigs;
  private System.Windows.Forms.CheckBox m_chkOption;
  private System.Windows.Forms.CheckedListBox m_lstSources;
  private System.Windows.Forms.CheckBox m_chkUseSourceFilter;
  private System.Windows.Forms.TabControl m_tabCtrlSettings;
  private System.Windows.Forms.TabPage m_tabGeneral;
  private System.Windows.Forms.TabPage m_tabStatus;
  private System.Windows.Forms.CheckBox m_chkPreDiffStatus;
  private System.Windows.Forms.Panel m_pnlDiff;
  private System.Windows.Forms.Label m_lblAnd;
  private System.Windows.Forms.Panel m_pnlPeriod;
  private System.Windows.Forms.Button m_btnTestRefresh;
  private System.Windows.Forms.Label m_lblStatus2;
  private System.Windows.Forms.CheckedListBox m_lstSelectedDifferentiationItems;
  private System.Windows.Forms.CheckedListBox m_lstAvailDifferentiationItems;
  private System.Windows.Forms.Label m_lblDiffItems;
  private System.Windows.Forms.Label m_lblAnd2;
  private System.Windows.Forms.Label m_lblPeriod;
  private System.Windows.Forms.Label m_lblPeriodHint;
  private System.Windows.Forms.Label m_lblLevels;
  private System.Windows.Forms.CheckBox m_chkUseDiffStatus;
  private System.Windows.Forms.ComboBox m_cmbTimedStatus;
  private System.Windows.Forms.Label m_lblStatus1;
  private System.Windows.Forms.ComboBox m_cmbHandStatus;
  private System.Windows.Forms.Label m_lblSource;
  private System.Windows.Forms.ComboBox m_cmbFMSTypes;
  private System.Windows.Forms.ComboBox m_cmbDiffStatus;
  private System.Windows.Forms.Label m_lblMode;
  private System.Windows.Forms.Label m_lblSourceFilterInfo;
  private System.Windows.Forms.Label m_lblDatabaseInfo;
  private System.Windows.Forms.ComboBox m_txtDiffTimeSpan;


  /// <summary>
  /// Konstruktor
  /// </summary>
  /// <param name="parent"></param>
  internal ReceiverSettingsPanel(StatusStorageCoordinator parent)
  {
    // The controls are built first and the null check follows, so a null parent throws only after
    // the designer setup has run.
    InitializeComponent();
    if (parent == null)
      throw new ArgumentNullException();
    m_parent = parent;
    m_settings = m_parent.GetConfiguration();
  }


  /// <summary>
  /// fueff die DB-Combobox views.
  /// </summary>
  private void InitializeDBCombobox()
  {
    // Lists every database configuration from the plugin host and selects the one whose Id matches
    // the stored database id. If none matches, the cleared combo box is left with no selection,
    // and SaveSettings then calls SetEnabled(false).
    IBosMonDBConfiguration[] dbConfigs = m_parent.GetPluginHost().GetDatabases();
    int nSelItem = -1;

    m_cmbDBConfigs.BeginUpdate();
    try
    {
      m_cmbDBConfigs.Items.Clear();

      foreach (IBosMonDBConfiguration aDbConfig in dbConfigs)
      {
        int nIndex = m_cmbDBConfigs.Items.Add(aDbConfig);

        if (aDbConfig.Id == m_settings.GetDatabaseId())
          nSelItem = nIndex;
      }
    }
    finally
    {
      m_cmbDBConfigs.EndUpdate();
    }

    if (nSelItem >= 0)
      m_cmbDBConfigs.SelectedIndex = nSelItem;
  }

  private void InitializeSourceTypesCombobox()
  {
    // Adds one LabelValue per telegram source and selects the source whose Id equals the stored
    // active status. Without a match the first entry is selected; with no sources, nothing is
    // selected.
    bool bFound = false;

    m_cmbFMSTypes.BeginUpdate();
    try
    {
      m_cmbFMSTypes.Items.Clear();

      foreach (ITelegramSource pluginSource in m_parent.GetTelegramProcessor().Sources)
      {
        LabelValue entry = new LabelValue(pluginSource.SourceDescription);
        entry.Value = pluginSource;
        int nIndex = m_cmbFMSTypes.Items.Add(entry);

        // If several sources share the Id, each match sets SelectedIndex again, so the last one
        // wins.
        if (pluginSource.Id == m_settings.GetActiveStatus())
        {
          bFound = true;
          m_cmbFMSTypes.SelectedIndex = nIndex;
        }
      }

      if (!bFound && m_cmbFMSTypes.Items.Count > 0)
        m_cmbFMSTypes.SelectedIndex = 0;
    }
    finally
    {
      m_cmbFMSTypes.EndUpdate();
    }

    m_chkPreDiffStatus.Checked = m_settings.IsReportEnabled();
    // Maps the stored mode onto the fixed item order of the mode combo box: Popup is 0, Sound is 1
    // and PopupAndSound is 2, the same mapping SaveReportSettings uses. Any other mode leaves the
    // selection unchanged.
    switch (m_settings.GetNotificationMode())
    {
      case ConfigurationSettings.NotificationMode.PopupAndSound:
        m_cmbDiffStatus.SelectedIndex = 2;
        break;
      case ConfigurationSettings.NotificationMode.Popup:
        m_cmbDiffStatus.SelectedIndex = 0;
        break;
      case ConfigurationSettings.NotificationMode.Sound:
        m_cmbDiffStatus.SelectedIndex = 1;
        break;
    }
  }

  private void InitializeSourceFilterList()
  {
    // When the value changes, setting Checked fires the handler that enables the source list. The
    // list starts disabled, which matches an unchecked box.
    m_chkUseSourceFilter.Checked = m_settings.IsSourceFilterEnabled();

    m_lstSources.BeginUpdate();
    try
    {
      m_lstSources.Items.Clear();

      foreach (ITelegramSource pluginSource in m_parent.GetTelegramProcessor().Sources)
      {
        LabelValue entry = new LabelValue(pluginSource.SourceDescription);
        entry.Value = pluginSource;
        int nIndex = m_lstSources.Items.Add(entry);

        // A null id array leaves every source unchecked; a duplicate id just checks the same item
        // again.
        if (m_settings.GetSourceIds() == null)
          continue;

        foreach (int nSourceId in m_settings.GetSourceIds())
        {
          if (nSourceId == pluginSource.Id)
            m_lstSources.SetItemChecked(nIndex, true);
        }
      }
    }
    finally
    {
      m_lstSources.EndUpdate();
    }
  }

  private void SaveReportSettings()
  {
    // With no source selected, the stored active id keeps its old value. A mode index of -1 leaves
    // the stored mode unchanged.
    m_settings.SetReportEnabled(m_chkPreDiffStatus.Checked);

    if (m_cmbFMSTypes.SelectedItem != null)
    {
      LabelValue entry = (LabelValue)m_cmbFMSTypes.SelectedItem;
      m_settings.SetActiveStatus(((ITelegramSource)entry.Value).Id);
    }

    switch (m_cmbDiffStatus.SelectedIndex)
    {
      case 0:
        m_settings.SetNotificationMode(ConfigurationSettings.NotificationMode.Popup);
        break;
      case 1:
        m_settings.SetNotificationMode(ConfigurationSettings.NotificationMode.Sound);
        break;
      case 2:
        m_settings.SetNotificationMode(ConfigurationSettings.NotificationMode.PopupAndSound);
        break;
    }
  }

  private void SaveSourceFilter()
  {
    // Collects the Ids of the checked sources in list order, so checked entries for sources 3 and
    // 7 give {3, 7}. The ids are stored even when the filter box is unchecked, so they reappear
    // checked on the next load.
    int[] aSourceIds = new int[m_lstSources.CheckedItems.Count];
    int nItem = 0;
    foreach (object aItem in m_lstSources.CheckedItems)
    {
      ITelegramSource source = (ITelegramSource)((LabelValue)aItem).Value;
      aSourceIds[nItem++] = source.Id;
    }

    m_settings.SetSourceFilterEnabled(m_chkUseSourceFilter.Checked);
    m_settings.SetSourceIds(aSourceIds);
  }

  #region // IPreferencesUserControl-Implementation
  /// <summary>
  /// laedt die Einstellungen in die Oberflaeche.
  /// </summary>
  public void LoadSettings()
  {
    // These helpers and the block below set control values that fire change handlers, which is why
    // m_bChanged is reset only at the very end.
    InitializeDBCombobox();
    InitializeSourceFilterList();
    InitializeSourceTypesCombobox();

    // The four helpers wrap the controls while all sixteen codes are added; the nested using
    // blocks dispose them in reverse order.
    using (ComboBoxBeginEndUpdateHelper helpHandCommandCombobox = new ComboBoxBeginEndUpdateHelper(m_cmbHandStatus))
    using (ComboBoxBeginEndUpdateHelper helpTimedCombobox = new ComboBoxBeginEndUpdateHelper(m_cmbTimedStatus))
    using (ListBoxBeginEndUpdateHelper helpAvailItems = new ListBoxBeginEndUpdateHelper(m_lstAvailDifferentiationItems))
    using (ListBoxBeginEndUpdateHelper helpSelItems = new ListBoxBeginEndUpdateHelper(m_lstSelectedDifferentiationItems))
    {
      m_cmbTimedStatus.Items.Clear(); // alle alten Eintrage loeschen
      m_cmbHandStatus.Items.Clear(); // alle alten Eintrage loeschen
      m_lstAvailDifferentiationItems.Items.Clear();
      m_lstSelectedDifferentiationItems.Items.Clear();
      // Codes 0 to 15 are offered. A code in the primary codes is left out of the timed combo box,
      // and a code in the secondary codes is left out of the hand combo box. Item index and code
      // can therefore differ: with primary codes {0, 1}, code 5 sits at index 3. That is why
      // SaveSettings parses Text instead of using SelectedIndex.
      for (int i = 0; i < 16; i++)
      {
        if (Array.IndexOf(m_settings.GetPrimaryCodes(), i) < 0)
        {
          int nIndex = m_cmbTimedStatus.Items.Add(i);
          if (m_settings.GetPrimaryLevel() == i)
          {
            m_cmbTimedStatus.SelectedIndex = nIndex;
          }
        }

        if (Array.IndexOf(m_settings.GetSecondaryCodes(), i) < 0)
        {
          int nIndex = m_cmbHandStatus.Items.Add(i);
          if (m_settings.GetSecondaryLevel() == i)
          {
            m_cmbHandStatus.SelectedIndex = nIndex;
          }
        }

        // Both checked lists receive all sixteen codes in order, so each item's index equals its
        // code. A code starts checked if it appears in the ignored codes (first list) or the muted
        // codes (second list); a null array checks nothing.
        m_lstAvailDifferentiationItems.Items.Add(i, m_settings.GetIgnoredCodes() != null && Array.IndexOf(m_settings.GetIgnoredCodes(), i) >= 0);
        m_lstSelectedDifferentiationItems.Items.Add(i, m_settings.GetMutedCodes() != null && Array.IndexOf(m_settings.GetMutedCodes(), i) >= 0);
      }
    }

    m_chkUseDiffStatus.Checked = m_settings.IsSyncOnLoad();
    // Turns the stored interval in milliseconds into text; for example, 7200000 ms becomes 2
    // followed by the hour suffix.
    m_txtDiffTimeSpan.Text = this.ConvertTimeDiffToText(m_settings.GetRefreshInterval());
    // Restores the tab that was last shown in any instance.
    this.m_tabCtrlSettings.SelectedIndex = m_nCurTabIndex;


    m_bChanged = false;
  }

  /// <summary>
  /// speichert die geaenderten settings.
  /// </summary>
  public bool SaveSettings()
  {
    // If nothing changed since the last load, nothing is written and Reconfigure is not called.
    // Every path that does not throw returns true.
    if (m_bChanged)
    {
      // If no database is selected, the plugin is switched off and the stored database id keeps
      // its old value.
      if (m_cmbDBConfigs.SelectedItem != null)
        m_settings.SetDatabaseId(((IBosMonDBConfiguration)m_cmbDBConfigs.SelectedItem).Id);
      else
        m_settings.SetEnabled(false);

      // This throws before the levels are written but after the database step above, so that step
      // has already reached m_settings; m_bChanged stays true.
      if (string.IsNullOrEmpty(m_cmbTimedStatus.Text) ||
          string.IsNullOrEmpty(m_cmbHandStatus.Text))
      {
        throw new BosMonFormatException(StringResolver.Resolve(579937185));
      }

      // The items are ints, so Text holds the decimal code shown in the box.
      m_settings.SetPrimaryLevel(int.Parse(m_cmbTimedStatus.Text));
      m_settings.SetSecondaryLevel(int.Parse(m_cmbHandStatus.Text));
      m_settings.SetSyncOnLoad(m_chkUseDiffStatus.Checked);
      // This throws if the text ends with none of the known suffixes or if the rest is not a
      // number. Settings written before this line stay written.
      m_settings.SetRefreshInterval(this.ConvertTextToTimeDiff(m_txtDiffTimeSpan.Text));

      int[] aSelectedDifferentiationItems = new int[m_lstSelectedDifferentiationItems.CheckedIndices.Count];
      int nItem = 0;
      // The checked items are the boxed codes. IndexOf maps each one back to its index, and that
      // index equals the code because the codes 0 to 15 were added in order.
      foreach (int aDiff in m_lstSelectedDifferentiationItems.CheckedItems)
      {
        aSelectedDifferentiationItems[nItem++] = m_lstSelectedDifferentiationItems.Items.IndexOf(aDiff);
      }
      m_settings.SetMutedCodes(aSelectedDifferentiationItems);


      int[] aAvailDifferentiationItems = new int[m_lstAvailDifferentiationItems.CheckedIndices.Count];
      int nItemCount = 0;
      foreach (int aItem in m_lstAvailDifferentiationItems.CheckedItems)
      {
        aAvailDifferentiationItems[nItemCount++] = m_lstAvailDifferentiationItems.Items.IndexOf(aItem);
      }
      m_settings.SetIgnoredCodes(aAvailDifferentiationItems);

      SaveSourceFilter();
      SaveReportSettings();

      // Called only after every setter above has run.
      m_parent.Reconfigure();

      m_bChanged = false;
    }
    return true;
  }


  public void ApplyChanges()
  {
  }
  #endregion


  // Events
  private void m_chkOption_CheckedChanged(object sender, System.EventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_btnSetupDatabase_Click(object sender, System.EventArgs e)
  {
    try
    {
      // muss zwischengespeichert werden, weill die update Prozedur die UI updatet
      bool bChanged = m_bChanged;
      int nDbConfigId = -1;
      int nReSelecedIndex = -1;

      if (m_cmbDBConfigs.SelectedItem != null)
        nDbConfigId = ((IBosMonDBConfiguration)m_cmbDBConfigs.SelectedItem).Id;

      // The dialog may change the set of databases. The combo box is rebuilt afterwards, and the
      // old selection is found again by Id.
      m_parent.GetPluginHost().ShowEditDatabasesDialog();

      InitializeDBCombobox(); // liste der Datenbanken neu holen

      if (m_cmbDBConfigs.SelectedItem != null)
        nReSelecedIndex = ((IBosMonDBConfiguration)m_cmbDBConfigs.SelectedItem).Id;

      // nReSelecedIndex holds an Id, not an index. The panel counts as changed only if the
      // selected Id differs, for example 4 before and -1 after the chosen database was removed.
      // Otherwise the saved flag is restored, which undoes the true set by the combo box handler
      // during the rebuild.
      if (nReSelecedIndex != nDbConfigId)
        m_bChanged = true;
      else
        m_bChanged = bChanged;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_cmbDBConfigs_SelectedIndexChanged(object sender, System.EventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_txtDiffTimeSpan_TextChanged(object sender, System.EventArgs e)
  {
    m_bChanged = true;
  }

  private void m_txtDiffTimeSpan_SelectedIndexChanged(object sender, System.EventArgs e)
  {
    m_bChanged = true;
  }

  private void m_chkUseDiffStatus_CheckedChanged(object sender, System.EventArgs e)
  {
    try
    {
      // The period panel can be used only while this box is checked; InitializeComponent creates
      // it disabled.
      m_pnlPeriod.Enabled = m_chkUseDiffStatus.Checked;

      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_chkUseSourceFilter_CheckedChanged(object sender, System.EventArgs e)
  {
    try
    {
      m_bChanged = true;
      m_lstSources.Enabled = m_chkUseSourceFilter.Checked;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_tabCtrlSettings_SelectedIndexChanged(object sender, System.EventArgs e)
  {
    try
    {
      // The field is static, so the next panel instance opens on this tab.
      m_nCurTabIndex = m_tabCtrlSettings.SelectedIndex;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_cmbFMSTypes_SelectedIndexChanged(object sender, System.EventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_cmbTimedStatus_SelectedValueChanged(object sender, System.EventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_cmbHandStatus_SelectedValueChanged(object sender, System.EventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_lstDiffStati_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_chkPreDiffStatus_CheckedChanged(object sender, EventArgs e)
  {
    try
    {
      // The report panel can be used only while this box is checked; InitializeComponent creates
      // it disabled.
      m_pnlDiff.Enabled = m_chkPreDiffStatus.Checked;
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_cmbDiffStatus_SelectedIndexChanged(object sender, EventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_btnTestRefresh_Click(object sender, EventArgs e)
  {
    try
    {
      // Writes a 1 ms refresh interval straight into m_settings, before any save, and then wakes
      // the sync task. InitializeComponent creates this button hidden.
      m_bChanged = true;
      m_settings.SetRefreshInterval(1);
      m_parent.GetSyncTask().Wake();
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_lstSources_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private void m_lstSelectedDifferentiationItems_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
  {
    try
    {
      m_bChanged = true;
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(ex);
    }
  }

  private string ConvertTimeDiffToText(int nDiffInMS)
  {
    // Only whole minutes count, so 90500 ms gives 1 minute. A multiple of 60 minutes uses the hour
    // form: 10800000 ms gives 3 with the hour suffix, 5400000 ms gives 90 with the minute suffix,
    // and 0 ms gives 0 with the hour suffix.
    int nMinutes = nDiffInMS / 60000;
    if (nMinutes % 60 == 0)
      return (nMinutes / 60).ToString() + StringResolver.Resolve(579936770);
    return nMinutes.ToString() + StringResolver.Resolve(579936817);
  }

  private int ConvertTextToTimeDiff(string strSource)
  {
    // The suffix patterns pair by index with the number of characters to strip and the multiplier
    // to milliseconds. Entries 0 and 1 multiply by 60000; entries 2 and 3 multiply by 3600000.
    int[] dividors = { 60 * 1000, 60 * 1000, 60 * 60 * 1000, 60 * 60 * 1000 };
    int[] lengths = { 8, 7, 8, 7 };
    string[] patterns =
    {
      StringResolver.Resolve(579936800),
      StringResolver.Resolve(579936983),
      StringResolver.Resolve(579936965),
      StringResolver.Resolve(579937012)
    };

    strSource = strSource.ToLower();
    // The patterns are tried in array order, and the first matching suffix decides. For example, a
    // text that matches entry 2 and leaves 3 after stripping gives 3 * 3600000 = 10800000 ms.
    for (int i = 0; i < patterns.Length; i++)
    {
      if (strSource.EndsWith(patterns[i]))
      {
        strSource = strSource.Substring(0, strSource.Length - lengths[i]);
        // int.Parse accepts leading and trailing whitespace but throws for any other text that is
        // not digits.
        return int.Parse(strSource) * dividors[i];
      }
    }

    throw new Exception(StringResolver.Resolve(579937002));
  }

  private void ValidateDays(object sender, EventArgs e)
  {
    try
    {
      // This only checks that the text converts and discards the result. On failure it shows the
      // message and selects the text, but focus still leaves the box.
      ConvertTextToTimeDiff(m_txtDiffTimeSpan.Text);
    }
    catch (Exception ex)
    {
      BosMonErrorBox.Show(StringResolver.Resolve(579936909) + ex.Message);
      m_txtDiffTimeSpan.SelectAll();
    }
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Creates the controls, nests them in the two tab pages and the two panels, and connects each
  /// event to its handler. The period panel, the report panel and the source list start disabled,
  /// and their checkbox handlers enable them. The option checkbox and the test refresh button are
  /// created hidden.
  /// </summary>
  private void InitializeComponent()
  {
    this.m_btnSetupDatabase = new System.Windows.Forms.Button();
    this.m_lblDatabase = new System.Windows.Forms.Label();
    this.m_cmbDBConfigs = new System.Windows.Forms.ComboBox();
    this.m_chkOption = new System.Windows.Forms.CheckBox();
    this.m_chkUseSourceFilter = new System.Windows.Forms.CheckBox();
    this.m_lstSources = new System.Windows.Forms.CheckedListBox();
    this.m_tabCtrlSettings = new System.Windows.Forms.TabControl();
    this.m_tabGeneral = new System.Windows.Forms.TabPage();
    this.m_lblDatabaseInfo = new System.Windows.Forms.Label();
    this.m_lblSourceFilterInfo = new System.Windows.Forms.Label();
    this.m_tabStatus = new System.Windows.Forms.TabPage();
    this.m_chkPreDiffStatus = new System.Windows.Forms.CheckBox();
    this.m_pnlDiff = new System.Windows.Forms.Panel();
    this.m_cmbDiffStatus = new System.Windows.Forms.ComboBox();
    this.m_lblMode = new System.Windows.Forms.Label();
    this.m_lblSource = new System.Windows.Forms.Label();
    this.m_cmbFMSTypes = new System.Windows.Forms.ComboBox();
    this.m_lblAnd = new System.Windows.Forms.Label();
    this.m_pnlPeriod = new System.Windows.Forms.Panel();
    this.m_txtDiffTimeSpan = new System.Windows.Forms.ComboBox();
    this.m_btnTestRefresh = new System.Windows.Forms.Button();
    this.m_lblStatus2 = new System.Windows.Forms.Label();
    this.m_lstSelectedDifferentiationItems = new System.Windows.Forms.CheckedListBox();
    this.m_lstAvailDifferentiationItems = new System.Windows.Forms.CheckedListBox();
    this.m_lblDiffItems = new System.Windows.Forms.Label();
    this.m_lblAnd2 = new System.Windows.Forms.Label();
    this.m_lblPeriod = new System.Windows.Forms.Label();
    this.m_lblPeriodHint = new System.Windows.Forms.Label();
    this.m_lblLevels = new System.Windows.Forms.Label();
    this.m_chkUseDiffStatus = new System.Windows.Forms.CheckBox();
    this.m_cmbTimedStatus = new System.Windows.Forms.ComboBox();
    this.m_lblStatus1 = new System.Windows.Forms.Label();
    this.m_cmbHandStatus = new System.Windows.Forms.ComboBox();
    this.m_tabCtrlSettings.SuspendLayout();
    this.m_tabGeneral.SuspendLayout();
    this.m_tabStatus.SuspendLayout();
    this.m_pnlDiff.SuspendLayout();
    this.m_pnlPeriod.SuspendLayout();
    this.SuspendLayout();
    // 
    // m_btnSetupDatabase
    // 
    this.m_btnSetupDatabase.Location = new System.Drawing.Point(236, 60);
    this.m_btnSetupDatabase.Name = StringResolver.Resolve(579936944);
    this.m_btnSetupDatabase.Size = new System.Drawing.Size(90, 23);
    this.m_btnSetupDatabase.TabIndex = 17;
    this.m_btnSetupDatabase.Text = StringResolver.Resolve(579939669);
    this.m_btnSetupDatabase.UseVisualStyleBackColor = true;
    this.m_btnSetupDatabase.Click += new System.EventHandler(this.m_btnSetupDatabase_Click);
    // 
    // m_lblDatabase
    // 
    this.m_lblDatabase.AutoSize = true;
    this.m_lblDatabase.Location = new System.Drawing.Point(9, 65);
    this.m_lblDatabase.Name = StringResolver.Resolve(579939708);
    this.m_lblDatabase.Size = new System.Drawing.Size(63, 13);
    this.m_lblDatabase.TabIndex = 16;
    this.m_lblDatabase.Text = StringResolver.Resolve(579939697);
    // 
    // m_cmbDBConfigs
    // 
    this.m_cmbDBConfigs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_cmbDBConfigs.FormattingEnabled = true;
    this.m_cmbDBConfigs.Location = new System.Drawing.Point(78, 62);
    this.m_cmbDBConfigs.Name = StringResolver.Resolve(579939682);
    this.m_cmbDBConfigs.Size = new System.Drawing.Size(142, 21);
    this.m_cmbDBConfigs.TabIndex = 15;
    this.m_cmbDBConfigs.SelectedIndexChanged += new System.EventHandler(this.m_cmbDBConfigs_SelectedIndexChanged);
    // 
    // m_chkOption
    // 
    this.m_chkOption.AutoSize = true;
    this.m_chkOption.Location = new System.Drawing.Point(235, 267);
    this.m_chkOption.Name = StringResolver.Resolve(579939599);
    this.m_chkOption.Size = new System.Drawing.Size(130, 17);
    this.m_chkOption.TabIndex = 18;
    this.m_chkOption.Text = StringResolver.Resolve(579939642);
    this.m_chkOption.UseVisualStyleBackColor = true;
    this.m_chkOption.Visible = false;
    this.m_chkOption.CheckedChanged += new System.EventHandler(this.m_chkOption_CheckedChanged);
    // 
    // m_chkUseSourceFilter
    // 
    this.m_chkUseSourceFilter.AutoSize = true;
    this.m_chkUseSourceFilter.Location = new System.Drawing.Point(12, 155);
    this.m_chkUseSourceFilter.Name = StringResolver.Resolve(579939805);
    this.m_chkUseSourceFilter.Size = new System.Drawing.Size(208, 17);
    this.m_chkUseSourceFilter.TabIndex = 20;
    this.m_chkUseSourceFilter.Text = StringResolver.Resolve(579939776);
    this.m_chkUseSourceFilter.UseVisualStyleBackColor = true;
    this.m_chkUseSourceFilter.CheckedChanged += new System.EventHandler(this.m_chkUseSourceFilter_CheckedChanged);
    // 
    // m_lstSources
    // 
    this.m_lstSources.Enabled = false;
    this.m_lstSources.FormattingEnabled = true;
    this.m_lstSources.HorizontalScrollbar = true;
    this.m_lstSources.Location = new System.Drawing.Point(12, 178);
    this.m_lstSources.Name = StringResolver.Resolve(579939738);
    this.m_lstSources.Size = new System.Drawing.Size(314, 64);
    this.m_lstSources.TabIndex = 21;
    this.m_lstSources.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_lstSources_ItemCheck);
    // 
    // m_tabCtrlSettings
    // 
    this.m_tabCtrlSettings.Controls.Add(this.m_tabGeneral);
    this.m_tabCtrlSettings.Controls.Add(this.m_tabStatus);
    this.m_tabCtrlSettings.Location = new System.Drawing.Point(3, 3);
    this.m_tabCtrlSettings.Name = StringResolver.Resolve(579939717);
    this.m_tabCtrlSettings.SelectedIndex = 0;
    this.m_tabCtrlSettings.Size = new System.Drawing.Size(397, 344);
    this.m_tabCtrlSettings.TabIndex = 29;
    this.m_tabCtrlSettings.SelectedIndexChanged += new System.EventHandler(this.m_tabCtrlSettings_SelectedIndexChanged);
    // 
    // m_tabGeneral
    // 
    this.m_tabGeneral.Controls.Add(this.m_lblDatabaseInfo);
    this.m_tabGeneral.Controls.Add(this.m_lblSourceFilterInfo);
    this.m_tabGeneral.Controls.Add(this.m_cmbDBConfigs);
    this.m_tabGeneral.Controls.Add(this.m_btnSetupDatabase);
    this.m_tabGeneral.Controls.Add(this.m_chkOption);
    this.m_tabGeneral.Controls.Add(this.m_lblDatabase);
    this.m_tabGeneral.Controls.Add(this.m_lstSources);
    this.m_tabGeneral.Controls.Add(this.m_chkUseSourceFilter);
    this.m_tabGeneral.Location = new System.Drawing.Point(4, 22);
    this.m_tabGeneral.Name = StringResolver.Resolve(579939767);
    this.m_tabGeneral.Padding = new System.Windows.Forms.Padding(3);
    this.m_tabGeneral.Size = new System.Drawing.Size(389, 318);
    this.m_tabGeneral.TabIndex = 0;
    this.m_tabGeneral.Text = StringResolver.Resolve(579939750);
    this.m_tabGeneral.UseVisualStyleBackColor = true;
    // 
    // m_lblDatabaseInfo
    // 
    this.m_lblDatabaseInfo.AutoSize = true;
    this.m_lblDatabaseInfo.Location = new System.Drawing.Point(9, 7);
    this.m_lblDatabaseInfo.Name = StringResolver.Resolve(579939414);
    this.m_lblDatabaseInfo.Size = new System.Drawing.Size(357, 39);
    this.m_lblDatabaseInfo.TabIndex = 23;
    this.m_lblDatabaseInfo.Text = StringResolver.Resolve(579939396);
    // 
    // m_lblSourceFilterInfo
    // 
    this.m_lblSourceFilterInfo.AutoSize = true;
    this.m_lblSourceFilterInfo.Location = new System.Drawing.Point(9, 101);
    this.m_lblSourceFilterInfo.Name = StringResolver.Resolve(579939487);
    this.m_lblSourceFilterInfo.Size = new System.Drawing.Size(341, 39);
    this.m_lblSourceFilterInfo.TabIndex = 22;
    this.m_lblSourceFilterInfo.Text = StringResolver.Resolve(579939469);
    // 
    // m_tabStatus
    // 
    this.m_tabStatus.Controls.Add(this.m_chkPreDiffStatus);
    this.m_tabStatus.Controls.Add(this.m_pnlDiff);
    this.m_tabStatus.Controls.Add(this.m_lblAnd);
    this.m_tabStatus.Controls.Add(this.m_pnlPeriod);
    this.m_tabStatus.Controls.Add(this.m_lblLevels);
    this.m_tabStatus.Controls.Add(this.m_chkUseDiffStatus);
    this.m_tabStatus.Controls.Add(this.m_cmbTimedStatus);
    this.m_tabStatus.Controls.Add(this.m_lblStatus1);
    this.m_tabStatus.Controls.Add(this.m_cmbHandStatus);
    this.m_tabStatus.Location = new System.Drawing.Point(4, 22);
    this.m_tabStatus.Name = StringResolver.Resolve(579940289);
    this.m_tabStatus.Padding = new System.Windows.Forms.Padding(3);
    this.m_tabStatus.Size = new System.Drawing.Size(389, 318);
    this.m_tabStatus.TabIndex = 1;
    this.m_tabStatus.Text = StringResolver.Resolve(579940336);
    this.m_tabStatus.UseVisualStyleBackColor = true;
    // 
    // m_chkPreDiffStatus
    // 
    this.m_chkPreDiffStatus.AutoSize = true;
    this.m_chkPreDiffStatus.Location = new System.Drawing.Point(9, 221);
    this.m_chkPreDiffStatus.Name = StringResolver.Resolve(579940325);
    this.m_chkPreDiffStatus.Size = new System.Drawing.Size(146, 17);
    this.m_chkPreDiffStatus.TabIndex = 30;
    this.m_chkPreDiffStatus.Text = StringResolver.Resolve(579940232);
    this.m_chkPreDiffStatus.UseVisualStyleBackColor = true;
    this.m_chkPreDiffStatus.CheckedChanged += new System.EventHandler(this.m_chkPreDiffStatus_CheckedChanged);
    // 
    // m_pnlDiff
    // 
    this.m_pnlDiff.Controls.Add(this.m_cmbDiffStatus);
    this.m_pnlDiff.Controls.Add(this.m_lblMode);
    this.m_pnlDiff.Controls.Add(this.m_lblSource);
    this.m_pnlDiff.Controls.Add(this.m_cmbFMSTypes);
    this.m_pnlDiff.Enabled = false;
    this.m_pnlDiff.Location = new System.Drawing.Point(9, 244);
    this.m_pnlDiff.Name = StringResolver.Resolve(579940264);
    this.m_pnlDiff.Size = new System.Drawing.Size(377, 68);
    this.m_pnlDiff.TabIndex = 29;
    // 
    // m_cmbDiffStatus
    // 
    this.m_cmbDiffStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_cmbDiffStatus.FormattingEnabled = true;
    this.m_cmbDiffStatus.Items.AddRange(new object[] {
      StringResolver.Resolve(579939920),
      StringResolver.Resolve(579939967),
      StringResolver.Resolve(579939938)});
    this.m_cmbDiffStatus.Location = new System.Drawing.Point(91, 4);
    this.m_cmbDiffStatus.Name = StringResolver.Resolve(579939903);
    this.m_cmbDiffStatus.Size = new System.Drawing.Size(156, 21);
    this.m_cmbDiffStatus.TabIndex = 3;
    this.m_cmbDiffStatus.SelectedIndexChanged += new System.EventHandler(this.m_cmbDiffStatus_SelectedIndexChanged);
    // 
    // m_lblMode
    // 
    this.m_lblMode.AutoSize = true;
    this.m_lblMode.Location = new System.Drawing.Point(10, 7);
    this.m_lblMode.Name = StringResolver.Resolve(579939877);
    this.m_lblMode.Size = new System.Drawing.Size(82, 13);
    this.m_lblMode.TabIndex = 2;
    this.m_lblMode.Text = StringResolver.Resolve(579940059);
    // 
    // m_lblSource
    // 
    this.m_lblSource.AutoSize = true;
    this.m_lblSource.Location = new System.Drawing.Point(10, 34);
    this.m_lblSource.Name = StringResolver.Resolve(579940034);
    this.m_lblSource.Size = new System.Drawing.Size(62, 13);
    this.m_lblSource.TabIndex = 1;
    this.m_lblSource.Text = StringResolver.Resolve(579940080);
    // 
    // m_cmbFMSTypes
    // 
    this.m_cmbFMSTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_cmbFMSTypes.FormattingEnabled = true;
    this.m_cmbFMSTypes.Location = new System.Drawing.Point(91, 31);
    this.m_cmbFMSTypes.Name = StringResolver.Resolve(579940065);
    this.m_cmbFMSTypes.Size = new System.Drawing.Size(156, 21);
    this.m_cmbFMSTypes.TabIndex = 0;
    this.m_cmbFMSTypes.SelectedIndexChanged += new System.EventHandler(this.m_cmbFMSTypes_SelectedIndexChanged);
    // 
    // m_lblAnd
    // 
    this.m_lblAnd.AutoSize = true;
    this.m_lblAnd.Location = new System.Drawing.Point(164, 25);
    this.m_lblAnd.Name = StringResolver.Resolve(579939978);
    this.m_lblAnd.Size = new System.Drawing.Size(30, 13);
    this.m_lblAnd.TabIndex = 28;
    this.m_lblAnd.Text = StringResolver.Resolve(579940031);
    // 
    // m_pnlPeriod
    // 
    this.m_pnlPeriod.Controls.Add(this.m_txtDiffTimeSpan);
    this.m_pnlPeriod.Controls.Add(this.m_btnTestRefresh);
    this.m_pnlPeriod.Controls.Add(this.m_lblStatus2);
    this.m_pnlPeriod.Controls.Add(this.m_lstSelectedDifferentiationItems);
    this.m_pnlPeriod.Controls.Add(this.m_lstAvailDifferentiationItems);
    this.m_pnlPeriod.Controls.Add(this.m_lblDiffItems);
    this.m_pnlPeriod.Controls.Add(this.m_lblAnd2);
    this.m_pnlPeriod.Controls.Add(this.m_lblPeriod);
    this.m_pnlPeriod.Controls.Add(this.m_lblPeriodHint);
    this.m_pnlPeriod.Enabled = false;
    this.m_pnlPeriod.Location = new System.Drawing.Point(9, 82);
    this.m_pnlPeriod.Name = StringResolver.Resolve(579940018);
    this.m_pnlPeriod.Size = new System.Drawing.Size(378, 115);
    this.m_pnlPeriod.TabIndex = 20;
    // 
    // m_txtDiffTimeSpan
    // 
    this.m_txtDiffTimeSpan.FormattingEnabled = true;
    this.m_txtDiffTimeSpan.Items.AddRange(new object[] {
      StringResolver.Resolve(579938649),
      StringResolver.Resolve(579938634),
      StringResolver.Resolve(579938683),
      StringResolver.Resolve(579938666),
      StringResolver.Resolve(579938586),
      StringResolver.Resolve(579938570)});
    this.m_txtDiffTimeSpan.Location = new System.Drawing.Point(49, 1);
    this.m_txtDiffTimeSpan.Name = StringResolver.Resolve(579938618);
    this.m_txtDiffTimeSpan.Size = new System.Drawing.Size(97, 21);
    this.m_txtDiffTimeSpan.TabIndex = 34;
    this.m_txtDiffTimeSpan.SelectedIndexChanged += new System.EventHandler(this.m_txtDiffTimeSpan_SelectedIndexChanged);
    this.m_txtDiffTimeSpan.TextChanged += new System.EventHandler(this.m_txtDiffTimeSpan_TextChanged);
    this.m_txtDiffTimeSpan.Leave += new System.EventHandler(this.ValidateDays);
    // 
    // m_btnTestRefresh
    // 
    this.m_btnTestRefresh.Location = new System.Drawing.Point(300, 4);
    this.m_btnTestRefresh.Name = StringResolver.Resolve(579938783);
    this.m_btnTestRefresh.Size = new System.Drawing.Size(75, 23);
    this.m_btnTestRefresh.TabIndex = 29;
    this.m_btnTestRefresh.Text = StringResolver.Resolve(579938761);
    this.m_btnTestRefresh.UseVisualStyleBackColor = true;
    this.m_btnTestRefresh.Visible = false;
    this.m_btnTestRefresh.Click += new System.EventHandler(this.m_btnTestRefresh_Click);
    // 
    // m_lblStatus2
    // 
    this.m_lblStatus2.AutoSize = true;
    this.m_lblStatus2.Location = new System.Drawing.Point(10, 48);
    this.m_lblStatus2.Name = StringResolver.Resolve(579938813);
    this.m_lblStatus2.Size = new System.Drawing.Size(31, 13);
    this.m_lblStatus2.TabIndex = 28;
    this.m_lblStatus2.Text = StringResolver.Resolve(579938802);
    // 
    // m_lstSelectedDifferentiationItems
    // 
    this.m_lstSelectedDifferentiationItems.FormattingEnabled = true;
    this.m_lstSelectedDifferentiationItems.Location = new System.Drawing.Point(191, 48);
    this.m_lstSelectedDifferentiationItems.Name = StringResolver.Resolve(579938789);
    this.m_lstSelectedDifferentiationItems.Size = new System.Drawing.Size(96, 64);
    this.m_lstSelectedDifferentiationItems.TabIndex = 33;
    this.m_lstSelectedDifferentiationItems.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_lstSelectedDifferentiationItems_ItemCheck);
    // 
    // m_lstAvailDifferentiationItems
    // 
    this.m_lstAvailDifferentiationItems.FormattingEnabled = true;
    this.m_lstAvailDifferentiationItems.Location = new System.Drawing.Point(47, 48);
    this.m_lstAvailDifferentiationItems.Name = StringResolver.Resolve(579938698);
    this.m_lstAvailDifferentiationItems.Size = new System.Drawing.Size(96, 64);
    this.m_lstAvailDifferentiationItems.TabIndex = 32;
    this.m_lstAvailDifferentiationItems.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_lstDiffStati_ItemCheck);
    // 
    // m_lblDiffItems
    // 
    this.m_lblDiffItems.AutoSize = true;
    this.m_lblDiffItems.Location = new System.Drawing.Point(10, 28);
    this.m_lblDiffItems.Name = StringResolver.Resolve(579938728);
    this.m_lblDiffItems.Size = new System.Drawing.Size(192, 13);
    this.m_lblDiffItems.TabIndex = 31;
    this.m_lblDiffItems.Text = StringResolver.Resolve(579938397);
    // 
    // m_lblAnd2
    // 
    this.m_lblAnd2.AutoSize = true;
    this.m_lblAnd2.Location = new System.Drawing.Point(155, 48);
    this.m_lblAnd2.Name = StringResolver.Resolve(579938419);
    this.m_lblAnd2.Size = new System.Drawing.Size(30, 13);
    this.m_lblAnd2.TabIndex = 26;
    this.m_lblAnd2.Text = StringResolver.Resolve(579940031);
    // 
    // m_lblPeriod
    // 
    this.m_lblPeriod.AutoSize = true;
    this.m_lblPeriod.Location = new System.Drawing.Point(10, 4);
    this.m_lblPeriod.Name = StringResolver.Resolve(579938400);
    this.m_lblPeriod.Size = new System.Drawing.Size(33, 13);
    this.m_lblPeriod.TabIndex = 28;
    this.m_lblPeriod.Text = StringResolver.Resolve(579938325);
    // 
    // m_lblPeriodHint
    // 
    this.m_lblPeriodHint.AutoSize = true;
    this.m_lblPeriodHint.Location = new System.Drawing.Point(152, 4);
    this.m_lblPeriodHint.Name = StringResolver.Resolve(579938312);
    this.m_lblPeriodHint.Size = new System.Drawing.Size(104, 13);
    this.m_lblPeriodHint.TabIndex = 29;
    this.m_lblPeriodHint.Text = StringResolver.Resolve(579938365);
    // 
    // m_lblLevels
    // 
    this.m_lblLevels.AutoSize = true;
    this.m_lblLevels.Location = new System.Drawing.Point(6, 4);
    this.m_lblLevels.Name = StringResolver.Resolve(579938342);
    this.m_lblLevels.Size = new System.Drawing.Size(81, 13);
    this.m_lblLevels.TabIndex = 22;
    this.m_lblLevels.Text = StringResolver.Resolve(579938523);
    // 
    // m_chkUseDiffStatus
    // 
    this.m_chkUseDiffStatus.AutoSize = true;
    this.m_chkUseDiffStatus.Location = new System.Drawing.Point(9, 59);
    this.m_chkUseDiffStatus.Name = StringResolver.Resolve(579938497);
    this.m_chkUseDiffStatus.Size = new System.Drawing.Size(185, 17);
    this.m_chkUseDiffStatus.TabIndex = 27;
    this.m_chkUseDiffStatus.Text = StringResolver.Resolve(579938543);
    this.m_chkUseDiffStatus.UseVisualStyleBackColor = true;
    this.m_chkUseDiffStatus.CheckedChanged += new System.EventHandler(this.m_chkUseDiffStatus_CheckedChanged);
    // 
    // m_cmbTimedStatus
    // 
    this.m_cmbTimedStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_cmbTimedStatus.FormattingEnabled = true;
    this.m_cmbTimedStatus.Location = new System.Drawing.Point(56, 22);
    this.m_cmbTimedStatus.Name = StringResolver.Resolve(579938438);
    this.m_cmbTimedStatus.Size = new System.Drawing.Size(96, 21);
    this.m_cmbTimedStatus.TabIndex = 23;
    this.m_cmbTimedStatus.SelectedIndexChanged += new System.EventHandler(this.m_cmbTimedStatus_SelectedValueChanged);
    // 
    // m_lblStatus1
    // 
    this.m_lblStatus1.AutoSize = true;
    this.m_lblStatus1.Location = new System.Drawing.Point(19, 25);
    this.m_lblStatus1.Name = StringResolver.Resolve(579938474);
    this.m_lblStatus1.Size = new System.Drawing.Size(31, 13);
    this.m_lblStatus1.TabIndex = 25;
    this.m_lblStatus1.Text = StringResolver.Resolve(579938802);
    // 
    // m_cmbHandStatus
    // 
    this.m_cmbHandStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_cmbHandStatus.FormattingEnabled = true;
    this.m_cmbHandStatus.Location = new System.Drawing.Point(200, 22);
    this.m_cmbHandStatus.Name = StringResolver.Resolve(579939167);
    this.m_cmbHandStatus.Size = new System.Drawing.Size(96, 21);
    this.m_cmbHandStatus.TabIndex = 24;
    this.m_cmbHandStatus.SelectedIndexChanged += new System.EventHandler(this.m_cmbHandStatus_SelectedValueChanged);
    // 
    // ReceiverSettingsPanel
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(this.m_tabCtrlSettings);
    this.Name = StringResolver.Resolve(579939139);
    this.Size = new System.Drawing.Size(400, 350);
    this.m_tabCtrlSettings.ResumeLayout(false);
    this.m_tabGeneral.ResumeLayout(false);
    this.m_tabGeneral.PerformLayout();
    this.m_tabStatus.ResumeLayout(false);
    this.m_tabStatus.PerformLayout();
    this.m_pnlDiff.ResumeLayout(false);
    this.m_pnlDiff.PerformLayout();
    this.m_pnlPeriod.ResumeLayout(false);
    this.m_pnlPeriod.PerformLayout();
    this.ResumeLayout(false);
  }
}
