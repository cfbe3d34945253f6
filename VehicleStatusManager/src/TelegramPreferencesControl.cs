/*
 * Connects a preferences page to the stored monitor settings. LoadSettings fills the controls from
 * MonitorSettings and the service's databases, telegram sources and status descriptions, then
 * clears isDirty. Every change handler, including the anonymous ones wired up in
 * InitializeComponent, only sets isDirty. SaveSettings writes the controls back only while isDirty
 * is set, then makes the service reload. Interval items are plain text, converted to and from
 * milliseconds by FormatInterval and ParseInterval.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Gui;

// ReSharper disable NotResolvedInText


internal sealed partial class TelegramPreferencesControl : UserControl, IPreferencesUserControl
{
	/// <summary>
	/// Required: the constructor throws BosMonArgumentNullException when it is null, before any
	/// control exists.
	/// </summary>
	private readonly VehicleStatusService service;
	/// <summary>
	/// Read once in the constructor; every load and save below goes through this same object.
	/// </summary>
	private readonly MonitorSettings settings;

	/// <summary>
	/// Set by every change handler and cleared at the end of LoadSettings and of a successful
	/// SaveSettings; SaveSettings writes nothing while it is false.
	/// </summary>
	private bool isDirty;
	private readonly HelpLink helpLink = HelpLink.CreateFromIdentifier("VehicleStatusManager.Options.Help", "VehicleStatusManager.Options", @"http://help.example/w/VehicleStatusManagerOptions");

	internal TelegramPreferencesControl(VehicleStatusService vehicleStatusManagerPlugin)
	{
		service = vehicleStatusManagerPlugin ?? throw new BosMonArgumentNullException("vehicleStatusManagerPlugin");
		settings = service.GetConfigStore();

		InitializeComponent();
	}

	public HelpLink HelpLink
	{
		get { return helpLink; }
	}

	/// <summary>
	/// Rebuilds the database list and selects the entry whose Id matches the stored database id;
	/// with no match nothing is selected.
	/// </summary>
	private void LoadDatabases()
	{
		int selectedIndex = -1;
		var databases = service.GetPluginHost().GetDatabases();

		var databaseId = settings.GetDatabaseId();

		databaseComboBox.BeginUpdate();
		try
		{
			databaseComboBox.Items.Clear();

			foreach (var database in databases)
			{
				if (database.Id == databaseId)
					selectedIndex = databaseComboBox.Items.Add(database);
				else
					databaseComboBox.Items.Add(database);
			}
		}
		finally
		{
			databaseComboBox.EndUpdate();
		}

		// Selecting here raises SelectedIndexChanged, which sets isDirty; callers deal with that
		// afterwards.
		if (selectedIndex >= 0)
			databaseComboBox.SelectedIndex = selectedIndex;
	}

	/// <summary>
	/// Fills the bus source list from the telegram processor's sources, selecting the stored source
	/// or, failing that, the first one; then loads the bus switch and request mode.
	/// </summary>
	private void LoadBusCommunication()
	{
		bool found = false;

		busSourceComboBox.BeginUpdate();

		try
		{
			busSourceComboBox.Items.Clear();

			foreach (var telegramSource in service.GetTelegramProcessor().Sources)
			{
				var item = new Wrapper(telegramSource.SourceDescription) { Tag = telegramSource };

				var itemIndex = busSourceComboBox.Items.Add(item);

				if (telegramSource.Id != settings.GetBusSourceId())
					continue;

				found = true;
				busSourceComboBox.SelectedIndex = itemIndex;
			}

			// Example: stored id 7 with sources 3 and 5 selects source 3 at index 0; an empty list
			// stays unselected.
			if (!found && busSourceComboBox.Items.Count > 0)
				busSourceComboBox.SelectedIndex = 0;
		}
		finally
		{
			busSourceComboBox.EndUpdate();
		}

		busCommunicationSection.Checked = settings.GetBusCommunication();

		// Maps each mode to its item index ("Request Status" 0, "Broadcast" 1, "Don't Request" 2);
		// any other mode leaves the selection unchanged.
		switch (settings.GetMode())
		{
			case MonitorSettings.NotifyMode.NoRequest:
				statusTelegramModeComboBox.SelectedIndex = 2;
				break;
			case MonitorSettings.NotifyMode.RequestStatus:
				statusTelegramModeComboBox.SelectedIndex = 0;
				break;
			case MonitorSettings.NotifyMode.Broadcast:
				statusTelegramModeComboBox.SelectedIndex = 1;
				break;
		}
	}

	/// <summary>
	/// Setting SelectedIndex, Checked and Text here raises the change handlers, so isDirty is set
	/// during loading and cleared at the end.
	/// </summary>
	public void LoadSettings()
	{
		LoadDatabases();
		LoadSourceFilter();
		LoadBusCommunication();

		var statusDescriptions = AddTelegramDescriptions.AddTelegramDescriptionsPlugin.GetStatusDescriptions(false);

		using (new ComboBoxBeginEndUpdateHelper(secondaryStatusComboBox))
		using (new ComboBoxBeginEndUpdateHelper(primaryStatusComboBox))
		using (new ListBoxBeginEndUpdateHelper(priorityStatusListBox))
		using (new ListBoxBeginEndUpdateHelper(excludedStatusListBox))
		using (new ListBoxBeginEndUpdateHelper(allowedStatusListBox))
		using (new ListBoxBeginEndUpdateHelper(blockedStatusListBox))
		{
			primaryStatusComboBox.Items.Clear();
			secondaryStatusComboBox.Items.Clear();
			priorityStatusListBox.Items.Clear();
			excludedStatusListBox.Items.Clear();
			allowedStatusListBox.Items.Clear();
			blockedStatusListBox.Items.Clear();

			// Train statuses fill the priority and allowed lists and the primary combo; vehicle
			// statuses fill the excluded and blocked lists and the secondary combo; descriptions
			// with any other direction are skipped.
			foreach (var statusDescription in statusDescriptions)
			{
				var status = StatusTelegram.StatusFromString(statusDescription.Address);

				if (statusDescription.Direction == StatusDescription.DIRECTION.TRAIN_STATUS)
				{
					// A null stored array leaves every item unchecked.
					priorityStatusListBox.Items.Add(statusDescription.Address, settings.GetKeepStatusesFromVehicle() != null && Array.IndexOf(settings.GetKeepStatusesFromVehicle(), status) >= 0);
					allowedStatusListBox.Items.Add(statusDescription.Address, settings.GetIgnoreStatusesFromVehicle() != null && Array.IndexOf(settings.GetIgnoreStatusesFromVehicle(), status) >= 0);
					var i = primaryStatusComboBox.Items.Add(statusDescription.Address);

					if (settings.GetDefaultStatusFromVehicle() == status)
						primaryStatusComboBox.SelectedIndex = i;
				}
				else if (statusDescription.Direction == StatusDescription.DIRECTION.VEHICLE_STATUS)
				{
					excludedStatusListBox.Items.Add(statusDescription.Address, settings.GetKeepStatusesToVehicle() != null && Array.IndexOf(settings.GetKeepStatusesToVehicle(), status) >= 0);
					blockedStatusListBox.Items.Add(statusDescription.Address, settings.GetIgnoreStatusesToVehicle() != null && Array.IndexOf(settings.GetIgnoreStatusesToVehicle(), status) >= 0);
					var i = secondaryStatusComboBox.Items.Add(statusDescription.Address);

					if (settings.GetDefaultStatusToVehicle() == status)
						secondaryStatusComboBox.SelectedIndex = i;
				}
			}
		}

		vehicleStatusSection.Checked = settings.GetResetEnabled();
		// A stored interval that formats to text matching none of the items, such as 7200000
		// giving "2 hour", matches no item.
		intervalComboBox.Text = FormatInterval(settings.GetResetIntervalMs());

		isDirty = false;
	}

	/// <summary>
	/// Always returns true; an empty primary or secondary status throws instead, after the database
	/// id has already been written.
	/// </summary>
	public bool SaveSettings()
	{
		if (isDirty)
		{
			if (databaseComboBox.SelectedItem != null)
				settings.SetDatabaseId(((IBosMonDBConfiguration)databaseComboBox.SelectedItem).Id);
			else
				settings.SetDatabaseId(null);

			if (String.IsNullOrEmpty(primaryStatusComboBox.Text) || String.IsNullOrEmpty(secondaryStatusComboBox.Text))
				throw new BosMonFormatException("error.incomplete_data");

			settings.SetDefaultStatusFromVehicle(StatusTelegram.StatusFromString(primaryStatusComboBox.Text));
			settings.SetDefaultStatusToVehicle(StatusTelegram.StatusFromString(secondaryStatusComboBox.Text));
			settings.SetResetEnabled(vehicleStatusSection.Checked);
			// No interval selected (a stored one that is none of the items) keeps the stored one.
			if (intervalComboBox.SelectedIndex >= 0)
				settings.SetResetIntervalMs(ParseInterval(intervalComboBox.Text));

			// Checked items are address strings, converted back to status values in list order;
			// nothing checked stores an empty array.
			settings.SetKeepStatusesToVehicle(excludedStatusListBox.CheckedItems.Cast<string>().Select(a => StatusTelegram.StatusFromString(a)).ToArray());
			settings.SetKeepStatusesFromVehicle(priorityStatusListBox.CheckedItems.Cast<string>().Select(a => StatusTelegram.StatusFromString(a)).ToArray());

			settings.SetIgnoreStatusesFromVehicle(allowedStatusListBox.CheckedItems.Cast<string>().Select(a => StatusTelegram.StatusFromString(a)).ToArray());
			settings.SetIgnoreStatusesToVehicle(blockedStatusListBox.CheckedItems.Cast<string>().Select(a => StatusTelegram.StatusFromString(a)).ToArray());

			SaveSourceFilter();
			SaveBusCommunication();

			// Runs only after all settings are written, so the service reloads the complete new
			// configuration.
			service.Reload();

			isDirty = false;
		}

		return true;
	}

	public void ResetState()
	{
	}

	/// <summary>
	/// Checks each source whose Id appears in the stored source ids; a null id array leaves all
	/// unchecked.
	/// </summary>
	private void LoadSourceFilter()
	{
		sourceFilterListBox.BeginUpdate();

		try
		{
			sourceFilterListBox.Items.Clear();

			foreach (var telegramSource in service.GetTelegramProcessor().Sources)
			{
				var item = new Wrapper(telegramSource.SourceDescription) { Tag = telegramSource };

				int itemIndex = sourceFilterListBox.Items.Add(item);

				if (settings.GetSourceIds() == null)
					continue;

				foreach (int telegramSourceTypeId in settings.GetSourceIds())
				{
					if (telegramSourceTypeId == telegramSource.Id)
						sourceFilterListBox.SetItemChecked(itemIndex, true);
				}
			}
		}
		finally
		{
			sourceFilterListBox.EndUpdate();
		}
	}

	/// <summary>
	/// Leaves the stored bus source unchanged when nothing is selected, and the mode unchanged when
	/// no mode index is selected.
	/// </summary>
	private void SaveBusCommunication()
	{
		settings.SetBusCommunication(busCommunicationSection.Checked);

		if (busSourceComboBox.SelectedItem != null)
		{
			Wrapper item = (Wrapper)busSourceComboBox.SelectedItem;
			settings.SetBusSourceId(((ITelegramSource)item.Tag).Id);
		}

		switch (statusTelegramModeComboBox.SelectedIndex)
		{
			case 0:
				settings.SetMode(MonitorSettings.NotifyMode.RequestStatus);
				break;
			case 1:
				settings.SetMode(MonitorSettings.NotifyMode.Broadcast);
				break;
			case 2:
				settings.SetMode(MonitorSettings.NotifyMode.NoRequest);
				break;
		}
	}

	/// <summary>
	/// Stores the Ids of the checked sources in list order; nothing checked stores an empty array,
	/// not null.
	/// </summary>
	private void SaveSourceFilter()
	{
		var newTelegramSourceTypes = new int[sourceFilterListBox.CheckedItems.Count];
		int nextAppendPosition = 0;

		foreach (var selectedItem in sourceFilterListBox.CheckedItems)
		{
			var telegramSource = (ITelegramSource)((Wrapper)selectedItem).Tag;
			newTelegramSourceTypes[nextAppendPosition++] = telegramSource.Id;
		}

		settings.SetSourceIds(newTelegramSourceTypes);
	}

	private void OnDefaultForAllChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	/// <summary>
	/// LoadDatabases sets isDirty through the selection event, so the earlier flag is restored
	/// unless the selected database id actually changed; -1 stands for no selection on either side.
	/// </summary>
	private void OnManageDatabasesClick(object sender, EventArgs e)
	{
		bool dirty = isDirty;

		int oldDatabaseId = -1;
		int newDatabaseId = -1;

		if (databaseComboBox.SelectedItem != null)
			oldDatabaseId = ((IBosMonDBConfiguration)databaseComboBox.SelectedItem).Id;

		service.GetPluginHost().ShowEditDatabasesDialog();

		LoadDatabases();

		if (databaseComboBox.SelectedItem != null)
			newDatabaseId = ((IBosMonDBConfiguration)databaseComboBox.SelectedItem).Id;

		if (newDatabaseId != oldDatabaseId)
			isDirty = true;
		else
			isDirty = dirty;
	}

	private void OnDatabaseChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	private void OnSecondaryStatusChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	/// <summary>
	/// Writes straight to the settings and resets the status loader at once, without waiting for
	/// SaveSettings.
	/// </summary>
	private void OnResetClick(object sender, EventArgs e)
	{
		isDirty = true;
		settings.SetResetIntervalMs(1);
		service.GetStatusLoader().Reset();
	}

	private void OnBusSourceChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	private void OnSourceFilterItemCheck(object sender, ItemCheckEventArgs itemCheckEventArgs)
	{
		isDirty = true;
	}

	/// <summary>
	/// Takes milliseconds, truncates to whole minutes, and shows whole hours in hours, in the form of
	/// the interval box's items. For example, 3600000 gives "1 hour" and 900000 gives "15 minutes".
	/// Values under one minute, including 0, give "0 hour".
	/// </summary>
	private string FormatInterval(int a)
	{
		a /= 60000;

		if (a % 60 == 0)
			return (a / 60) + " hour";
		return a + " minutes";
	}

	/// <summary>
	/// Strips the unit suffix after lowercasing and multiplies the remaining number. Example: "10
	/// minutes" gives 10 × 60000 = 600000, and "1 Hour" gives 1 × 3600000 = 3600000.
	/// </summary>
	private int ParseInterval(string a)
	{
		int factor = 0;
		a = a.ToLower();

		if (a.EndsWith(" minutes"))
		{
			a = a.Substring(0, a.Length - 8);
			factor = 60000;
		}
		else if (a.EndsWith(" minute"))
		{
			a = a.Substring(0, a.Length - 7);
			factor = 60000;
		}
		else if (a.EndsWith(" hour(s)"))
		{
			a = a.Substring(0, a.Length - 8);
			factor = 3600000;
		}
		else if (a.EndsWith(" hour"))
		{
			a = a.Substring(0, a.Length - 5);
			factor = 3600000;
		}
		else
			throw new Exception("wrong unit");

		return Int32.Parse(a) * factor;
	}

	/// <summary>
	/// When an item is selected, its text is parsed, so text ParseInterval cannot read throws as
	/// focus leaves the box.
	/// </summary>
	private void OnIntervalLeave(object sender, EventArgs e)
	{
		if (intervalComboBox.SelectedIndex >= 0)
			ParseInterval(intervalComboBox.Text);
	}

	private void OnIntervalTextChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	private void OnIntervalChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	private void OnVehicleStatusCheckedChanged(object sender, EventArgs e)
	{
		isDirty = true;
	}

	private void OnAllowedStatusItemCheck(object sender, ItemCheckEventArgs itemCheckEventArgs)
	{
		isDirty = true;
	}

	private void OnBlockedStatusItemCheck(object sender, ItemCheckEventArgs itemCheckEventArgs)
	{
		isDirty = true;
	}
}
