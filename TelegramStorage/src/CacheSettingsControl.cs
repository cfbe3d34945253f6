/*
 * Settings page for telegram storage, reading and writing the plugin's CacheConfiguration.
 * LoadSettings copies the configuration into the controls, and every edit handler sets a change
 * flag. SaveSettings, only when that flag is set, disables the plugin's cache, writes the controls
 * back through StoreUserCtrl and enables the cache again. The cache mode combo decides which panel
 * is shown. The memory panel's visibility and the selected tab start or stop a one-second timer
 * that shows the buffer's telegram count and the time of its latest telegram.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TelegramStorage.Cache;
using TelegramFilter.Gui;
using BosMon.DBManagement;
using BosMon.Gui;
using BosMon.Data.Telegrams;
using TelegramFilter;

/// <summary>
/// UserControl-Implementierung zu den TelegramStorage-Einstellungen.
/// </summary>
internal sealed partial class CacheSettingsControl : UserControl, BosMon.Gui.IPreferencesUserControl
{
  /// <summary>
  /// Fetched once in the constructor; FillUserCtrl reads from this object and StoreUserCtrl writes
  /// into it.
  /// </summary>
  private readonly CacheConfiguration myPreferences;

  /// <summary>
  /// Found by id through the plugin host; the as cast leaves it null when the host returns no
  /// TelegramFilterPlugin. FillDatabaseComboBox reaches the database list through its PluginHost.
  /// </summary>
  private readonly TelegramFilterPlugin myFilterPlugin;

  private readonly TelegramMonitor myPlugin;

  /// <summary>
  /// Set by each edit handler and cleared by LoadSettings and by a successful save; SaveSettings
  /// writes nothing while it is false.
  /// </summary>
  private bool hasChanged;

  private bool isLoading;

  private bool myIgnoreErrors;

  /// <summary>
  /// Erstellt eine neue Instanz von <see cref="CacheSettingsControl"/>.
  /// </summary>
  /// <param name="plugin"><see cref="TelegramMonitor"/></param>
  public CacheSettingsControl(TelegramMonitor plugin)
  {
    if (plugin == null)
    {
      throw new ArgumentNullException();
    }
    this.myPlugin = plugin;
    this.myPreferences = this.myPlugin.GetSettings();
    this.myFilterPlugin = this.myPlugin.GetPlugin().PluginHost.GetPlugin(TelegramStoragePlugin.FilterPluginID) as TelegramFilterPlugin;
    this.InitializeComponent();
  }

  /// <summary>
  /// Lists the host's databases and preselects the one whose Id equals the value from GetTimeout;
  /// with ids 3, 5, 7 and a stored 5, num ends as 1.
  /// </summary>
  private void FillDatabaseComboBox()
  {
    IBosMonDBConfiguration[] databases = this.myFilterPlugin.PluginHost.GetDatabases();
    int num = 0;
    this.cmbDatase.BeginUpdate();
    try
    {
      this.cmbDatase.Items.Clear();
      for (int i = 0; i < databases.Length; i++)
      {
        // A stored id below zero means no database is chosen; the loop then leaves num at 0, so
        // the first entry is preselected; an empty list gets no selection.
        if (this.myPreferences.GetTimeout() >= 0 && databases[i].Id == this.myPreferences.GetTimeout())
        {
          num = i;
        }
        this.cmbDatase.Items.Add(databases[i]);
      }
    }
    finally
    {
      this.cmbDatase.EndUpdate();
    }
    // An empty list gets index -1, which leaves the combo with no selection.
    this.cmbDatase.SelectedIndex = databases.Length > 0 ? num : -1;
  }

  /// <summary>
  /// Stores the selected database's Id through SetTimeout, or -1 when nothing is selected or the
  /// item is not an IBosMonDBConfiguration.
  /// </summary>
  private void DatabseIndexChanged()
  {
    IBosMonDBConfiguration bosMonDBConfiguration = null;
    if (this.cmbDatase.SelectedIndex < 0)
    {
      this.myPreferences.SetTimeout(-1);
      return;
    }
    IBosMonDBConfiguration selectedItem = this.cmbDatase.SelectedItem as IBosMonDBConfiguration;
    if (selectedItem != null)
    {
      bosMonDBConfiguration = selectedItem;
    }
    if (bosMonDBConfiguration != null)
    {
      this.myPreferences.SetTimeout(bosMonDBConfiguration.Id);
      return;
    }
    this.myPreferences.SetTimeout(-1);
  }

  private void FillUserCtrl()
  {
    this.txtBufferSize.Text = this.myPreferences.GetRetryCount().ToString();
    // The enum value is used directly as the combo index, so its values 0, 1 and 2 must match the
    // item order that StoreUserCtrl's switch maps back.
    this.cmbCacheMode.SelectedIndex = (int)this.myPreferences.GetCacheMode();
    this.FillDatabaseComboBox();
  }

  /// <summary>
  /// Convert.ToInt32 throws on text that is not a number or is out of int range, and a negative
  /// count throws FormatException; SaveSettings catches both and reports them.
  /// </summary>
  private void StoreUserCtrl()
  {
    int num = Convert.ToInt32(this.txtBufferSize.Text);
    if (num < 0)
    {
      throw new FormatException();
    }
    this.myPreferences.SetRetryCount(num);
    // Index 1 maps to DATABASE and 2 to MEMORY; any other index, including -1, maps to NONE.
    switch (this.cmbCacheMode.SelectedIndex)
    {
      default:
      {
        this.myPreferences.SetCacheMode(CacheConfiguration.CACHE_MODES.NONE);
        break;
      }
      case 1:
      {
        this.myPreferences.SetCacheMode(CacheConfiguration.CACHE_MODES.DATABASE);
        break;
      }
      case 2:
      {
        this.myPreferences.SetCacheMode(CacheConfiguration.CACHE_MODES.MEMORY);
        break;
      }
    }
    // The database choice is written whatever the mode.
    this.DatabseIndexChanged();
  }

  private void CacheSettingsControl_Load(object sender, EventArgs e)
  {
    // Moves the database panel onto the memory panel's spot, from (4,58) to (6,58), so that
    // visibility alone decides which one shows.
    this.pnlDatabase.Location = this.pnlMemory.Location;
  }

  /// <summary>
  /// Only an integer above 0 is accepted; for "0" or "abc" a message is shown, the stored value is
  /// put back and the box gets focus again.
  /// </summary>
  private void txtBufferSize_Leave(object sender, EventArgs e)
  {
    try
    {
      int num = 0;
      if (int.TryParse(this.txtBufferSize.Text, out num) && num > 0)
      {
        this.hasChanged = true;
      }
      else
      {
        BosMonMessageBox.Show("Bitte eine ganze Zahl eingeben welche größer ist als 0!");
        this.txtBufferSize.Text = this.myPreferences.GetRetryCount().ToString();
        this.txtBufferSize.Focus();
        this.txtBufferSize.SelectAll();
      }
    }
    catch (Exception exception1)
    {
      Exception exception = exception1;
      BosMonErrorBox.Show(exception);
    }
  }

  private void btnEdit_Click(object sender, EventArgs e)
  {
    try
    {
      // The dialog receives the list returned by GetMuteList; only an OK result marks the page as
      // changed.
      EditFilterListDlg editFilterListDlg = new EditFilterListDlg(this.myPreferences.GetMuteList());
      if (editFilterListDlg.ShowDialog() == DialogResult.OK)
      {
        this.hasChanged = true;
      }
    }
    catch (Exception exception1)
    {
      Exception exception = exception1;
      BosMonErrorBox.Show(exception);
    }
  }

  private void txtBufferSize_TextChanged(object sender, EventArgs e)
  {
    this.hasChanged = true;
  }

  private void cmbDatase_SelectedIndexChanged(object sender, EventArgs e)
  {
    this.hasChanged = true;
  }

  /// <summary>
  /// Changing pnlMemory's visibility here raises panelVisibleChanged, which starts or stops the
  /// count timer.
  /// </summary>
  private void cmbCacheMode_SelectedIndexChanged(object sender, EventArgs e)
  {
    try
    {
      if (this.cmbCacheMode.SelectedIndex == 1)
      {
        this.pnlDatabase.Visible = true;
        this.pnlMemory.Visible = false;
      }
      else if (this.cmbCacheMode.SelectedIndex == 2)
      {
        this.pnlDatabase.Visible = false;
        this.pnlMemory.Visible = true;
      }
      else
      {
        this.pnlDatabase.Visible = false;
        this.pnlMemory.Visible = false;
      }
      this.hasChanged = true;
    }
    catch (Exception exception1)
    {
      Exception exception = exception1;
      BosMonErrorBox.Show(exception);
    }
  }

  /// <summary>
  /// The timer runs only while the general tab is selected and the memory panel is visible.
  /// </summary>
  private void tabCtrl_SelectedIndexChanged(object sender, EventArgs e)
  {
    try
    {
      if (this.tabCtrl.SelectedTab == this.tabGeneral && this.pnlMemory.Visible)
      {
        this.tTimerDBCount.Enabled = true;
      }
      else
      {
        this.tTimerDBCount.Enabled = false;
      }
    }
    catch (Exception exception1)
    {
      Exception exception = exception1;
      BosMonErrorBox.Show(exception);
    }
  }

  /// <summary>
  /// Same rule as tabCtrl_SelectedIndexChanged, evaluated whenever the memory panel is shown or
  /// hidden.
  /// </summary>
  private void panelVisibleChanged(object sender, EventArgs e)
  {
    try
    {
      if (this.tabCtrl.SelectedTab == this.tabGeneral && this.pnlMemory.Visible)
      {
        this.tTimerDBCount.Enabled = true;
      }
      else
      {
        this.tTimerDBCount.Enabled = false;
      }
    }
    catch (Exception exception1)
    {
      Exception exception = exception1;
      BosMonErrorBox.Show(exception);
    }
  }

  /// <summary>
  /// Runs every 1000 ms while enabled; it does nothing when the plugin's cache is not a
  /// TelegramBuffer.
  /// </summary>
  private void tTimerDBCount_Tick(object sender, EventArgs e)
  {
    TelegramBuffer telegramCache = this.myPlugin.GetCache() as TelegramBuffer;
    if (telegramCache != null)
    {
      string str = telegramCache.GetTotalCount().ToString();
      if (!str.Equals(this.lblAccCount.Text))
      {
        this.lblAccCount.Text = str;
      }
      // Exactly one telegram is expected back; any other result shows the no-telegram text.
      ITelegram[] telegramArray = telegramCache.TakeLatest(1, TelegramCache.ORDER.Ascending);
      if (telegramArray == null || telegramArray.Length != 1)
      {
        this.lblLastMonddate.Text = "Keine MonDaten Telegramme";
        return;
      }
      Label label = this.lblLastMonddate;
      string str1 = "Letztes Empfangszeitpunkt: ";
      // Timestamp is passed as ticks, and the format prints all seven fractional digits.
      DateTime dateTime = new DateTime(telegramArray[0].Timestamp);
      label.Text = string.Concat(str1, dateTime.ToString("dd.MM.yyyy HH:mm:ss:fffffff"), "");
    }
  }

  /// <summary>
  /// Lädt die Einstellungen und aktualisiert die UI.
  /// </summary>
  public void LoadSettings()
  {
    // The flags are reset after filling because filling raises the change handlers, which set
    // hasChanged.
    this.FillUserCtrl();
    this.hasChanged = false;
    this.isLoading = false;
  }

  /// <summary>
  /// Speichert die Einstellungen.
  /// </summary>
  /// <returns><c>false</c> nach einem Fehler.</returns>
  public bool SaveSettings()
  {
    // True only while the cache is disabled and not yet enabled again, so the catch knows whether
    // it must enable it.
    bool disabled = false;
    try
    {
      if (this.hasChanged)
      {
        // The cache is disabled before the new values are written and enabled again afterwards, so
        // it is rebuilt from the stored settings; if StoreUserCtrl throws, the catch below enables
        // it again.
        this.myPlugin.DisableCache();
        disabled = true;
        this.StoreUserCtrl();
        disabled = false;
        this.myPlugin.EnableCache();
        this.hasChanged = false;
      }
    }
    catch (Exception exception1)
    {
      Exception exception = exception1;
      BosMonErrorBox.Show(exception);
      if (disabled)
      {
        this.myPlugin.EnableCache();
      }
      return false;
    }
    // An error keeps the dialog open on this page.
    return true;
  }

  /// <summary>
  /// Closing needs no action.
  /// </summary>
  public void NotifyClosing()
  {
  }
}
