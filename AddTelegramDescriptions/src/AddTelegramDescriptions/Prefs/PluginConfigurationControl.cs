/*
 * Shows the plugin's database choice and refresh interval on a preferences page and writes them
 * back into the helper's configuration. LoadSettings fills both combo boxes from the host's
 * database list and the stored interval, then clears the modified flag. Any later user change in a
 * combo box or the settings dialog sets the flag. SaveSettings acts only on a set flag: it stores
 * the interval, stops the refresh thread, stores the database id, reloads records if that id
 * changed, and restarts the thread for a positive interval.
 */
using System;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.DBManagement;

namespace AddTelegramDescriptions.Prefs
{

    internal partial class PluginConfigurationControl : UserControl, BosMon.Gui.IPreferencesUserControl
    {
        #region members

        private AddTelegramDescriptionsHelper m_helper = null;
        /// <summary>
        /// Configuration object taken from the helper at construction; load methods read it and
        /// save methods write into it.
        /// </summary>
        private PluginConfiguration m_configuration = null;
        private int m_databaseId = -1;

        /// <summary>
        /// Set by every event handler; LoadSettings clears it afterwards because selecting items
        /// during loading fires those same handlers.
        /// </summary>
        private bool m_modified = false;

        #endregion

        #region constructor

        public PluginConfigurationControl(AddTelegramDescriptionsHelper helper)
        {
            if (helper == null)
            {
                throw new BosMonArgumentNullException();
            }
            m_helper = helper;
            m_configuration = m_helper.Configuration;

            InitializeComponent();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Rebuilds the list from the host and selects the entry whose Id matches the configured
        /// DatabaseId, e.g. ids [3, 7] with configured 7 select index 1; with no match index 0 is
        /// selected, and with an empty list nothing is.
        /// </summary>
        private void LoadDatabaseSettings()
        {
            int selectedItem = 0;
            IBosMonDBConfiguration[] databases = m_helper.PluginHost.GetDatabases();
            databasesCombo.BeginUpdate();
            try
            {
                databasesCombo.Items.Clear();
                for (int i=0; i<databases.Length; i++)
                {
                    if (databases[i].Id == m_configuration.DatabaseId)
                    {
                        selectedItem = i;
                    }
                    databasesCombo.Items.Add(databases[i]);
                }
            }
            finally
            {
                databasesCombo.EndUpdate();
            }
            databasesCombo.SelectedIndex = (databases.Length > 0) ? selectedItem : -1;
        }

        /// <summary>
        /// Maps the stored seconds onto the combo order, e.g. 300 selects index 2; 0 or any
        /// unlisted value selects index 0, the program-start entry.
        /// </summary>
        private void LoadDatabaseRefresh()
        {
            switch (m_configuration.RefreshInterval)
            {
                case 60:
                    dbRefreshIntervalCombo.SelectedIndex = 1;
                    break;
                case 300:
                    dbRefreshIntervalCombo.SelectedIndex = 2;
                    break;
                case 600:
                    dbRefreshIntervalCombo.SelectedIndex = 3;
                    break;
                case 1800:
                    dbRefreshIntervalCombo.SelectedIndex = 4;
                    break;
                case 3600:
                    dbRefreshIntervalCombo.SelectedIndex = 5;
                    break;
                default:
                    dbRefreshIntervalCombo.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Inverse of LoadDatabaseRefresh; with no selection (index -1) no case matches and the
        /// stored interval stays unchanged.
        /// </summary>
        private void SaveDatabaseRefresh()
        {
            switch (dbRefreshIntervalCombo.SelectedIndex)
            {
                case 0: // no refresh
                    m_configuration.RefreshInterval = 0;
                    break;
                case 1: // 60 sec
                    m_configuration.RefreshInterval = 60;
                    break;
                case 2: // 5 min
                    m_configuration.RefreshInterval = 300;
                    break;
                case 3: // 10 min
                    m_configuration.RefreshInterval = 600;
                    break;
                case 4: // 30 min
                    m_configuration.RefreshInterval = 1800;
                    break;
                case 5: // 60 min
                    m_configuration.RefreshInterval = 3600;
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the selected id differs from the stored one; an empty selection
        /// is stored as -1.
        /// </summary>
        private bool SaveDatabaseSettings()
        {
            IBosMonDBConfiguration databaseConfiguration = (IBosMonDBConfiguration)databasesCombo.SelectedItem;
            int selectedDatabaseId = (databaseConfiguration != null) ? databaseConfiguration.Id : -1;
            if (m_configuration.DatabaseId != selectedDatabaseId)
            {
                m_configuration.DatabaseId = selectedDatabaseId;
                return true;    
            }
            return false;
        }

#pragma warning disable IDE0060 // entfernen Sie den unbenutzten Parameter.
        private void SetDatabaseElements(bool enable)
#pragma warning restore IDE0060 // entfernen Sie den unbenutzten Parameter.
        {
        }

        #endregion

        #region event handlers

        private void databaseSettingsBtn_Click(object sender, EventArgs e)
        {
            // open database settings
            m_helper.PluginHost.ShowEditDatabasesDialog();
            // The dialog may have added or removed databases, so the list is rebuilt before the
            // page is marked modified.
            LoadDatabaseSettings();
            m_modified = true;
        }

        private void databasesCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (databasesCombo.SelectedIndex == 0) // "None was selected" - disable all fields
            {
                SetDatabaseElements(false);
            }
            else
            {
                SetDatabaseElements(true);
            }
            m_modified = true;
        }

        private void dbRefreshIntervalCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }

        #endregion

        #region IPreferencesUserControl members

        public void LoadSettings()
        {
            LoadDatabaseSettings();
            LoadDatabaseRefresh();
            m_modified = false;
        }

        /// <summary>
        /// Always reports success; with no changes since loading it leaves the configuration and
        /// the refresh thread untouched.
        /// </summary>
        public bool SaveSettings()
        {
            if (m_modified)
            {
                SaveDatabaseRefresh();
                // The thread is stopped before the database id changes and records reload, and
                // only restarted below.
                m_helper.StopRefreshThread();
                if (SaveDatabaseSettings())
                {
                    // database settings changed, reload records
                    m_helper.LoadRecords(true);
                }
                // An interval of 0 (index 0) leaves the refresh thread stopped after saving.
                if (m_configuration.RefreshInterval > 0)
                {
                    m_helper.StartRefreshThread();
                }
                m_modified = false;
            }
            return true;
        }

        public void ResetSettings()
        {

        }

        #endregion

    }
}
