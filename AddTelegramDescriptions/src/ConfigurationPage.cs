using System;
using System.Windows.Forms;

using BosMon.DBManagement;
using BosMon.Gui;

/// <summary>
/// Config page of the plug-in: the host database that holds the descriptions, the refresh interval
/// and the POCSAG wildcard option. A changed database reloads the descriptions from it.
/// </summary>
internal sealed class ConfigurationPage : UserControl, IPreferencesUserControl
{
	readonly AddTelegramDescriptionsController controller;
	readonly ComboBox databases = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
	readonly Button editDatabases = new Button { Text = "Einstellungen...", Dock = DockStyle.Top };
	readonly NumericUpDown refreshSeconds = new NumericUpDown { Maximum = 86400, Dock = DockStyle.Top };
	readonly CheckBox pocsagWildcard = new CheckBox { Text = "pocsagAddWildcard", Dock = DockStyle.Top };

	public ConfigurationPage(AddTelegramDescriptionsController controller)
	{
		this.controller = controller;
		// Texts as on the plug-in's older page (AddTelegramDescriptions.Prefs.PluginConfigurationControl).
		this.Controls.AddRange(new Control[] { this.pocsagWildcard, this.refreshSeconds, new Label { Text = "Intervall:", Dock = DockStyle.Top },
			this.editDatabases, this.databases, new Label { Text = "Datenbank:", Dock = DockStyle.Top } });
		this.editDatabases.Click += (s, e) => { this.controller.GetPluginHost().ShowEditDatabasesDialog(); this.LoadDatabases(this.SelectedId()); };
	}

	int SelectedId()
	{
		return (this.databases.SelectedItem as IBosMonDBConfiguration)?.Id ?? 0;
	}

	/// <summary>First entry: no database.</summary>
	void LoadDatabases(int selectedId)
	{
		this.databases.Items.Clear();
		this.databases.Items.Add("-");
		this.databases.SelectedIndex = 0;
		foreach (IBosMonDBConfiguration database in this.controller.GetPluginHost().GetDatabases() ?? new IBosMonDBConfiguration[0]) {
			int index = this.databases.Items.Add(database);
			if (database.Id == selectedId)
				this.databases.SelectedIndex = index;
		}
	}

	public void LoadSettings()
	{
		ConfigurationTemplate settings = this.controller.GetSettings();
		this.LoadDatabases(settings.DatabaseId);
		this.refreshSeconds.Value = Math.Max(0, Math.Min(86400, settings.TimeoutSeconds));
		this.pocsagWildcard.Checked = settings.PocsagAddEmptyWildcardRecords;
	}

	/// <summary>A refresh interval below 60 seconds turns the refresh off.</summary>
	public bool SaveSettings()
	{
		ConfigurationTemplate settings = this.controller.GetSettings();
		settings.TimeoutSeconds = this.refreshSeconds.Value < 60 ? 0 : (int)this.refreshSeconds.Value;
		settings.PocsagAddEmptyWildcardRecords = this.pocsagWildcard.Checked;
		if (settings.DatabaseId != this.SelectedId()) {
			this.controller.SetDescriptionsEnabled(false);
			settings.DatabaseId = this.SelectedId();
			this.controller.SetDescriptionsEnabled(true);
		}
		this.controller.RefreshDescriptions();
		return true;
	}
}
