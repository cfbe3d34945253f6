/*
 * Edits one NotifyActionSettings object through a dialog. OnDialogLoad copies the stored values
 * into the controls and then clears the modified flag. Every change handler sets that flag again,
 * and OnOkClick validates and writes all values back only when the flag is set. Accounts come from
 * one of two sources, chosen by radio buttons that show one of two overlapping panels. The device
 * source is an explicit list whose rows keep their account object in Tag. The tag source is a
 * read-only list of accounts matching the chosen tags. The selected address list index decides
 * which address each row shows.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BosMon;
using BosMon.Gui;
using BosMon.Exceptions;
using BosMon.UserManagement;

internal sealed partial class DeviceSettingsDialog : Form
{
	private readonly PushProviderHost host;
	/// <summary>
	/// The object being edited; it is written only in OnOkClick, and only when modified is true.
	/// </summary>
	private readonly NotifyActionSettings settings;
	private readonly TagsControlConnector tagsConnector;
	/// <summary>
	/// Set by every change handler; OnDialogLoad resets it after filling the controls, because
	/// filling them raises those same handlers.
	/// </summary>
	private bool modified;
	private string labelToolTip = string.Empty;
	public DeviceSettingsDialog(PushProviderHost host, NotifyActionSettings settings)
	{
		// Both arguments are checked before InitializeComponent, so a null argument fails before
		// any control is built.
		if (settings == null) throw new BosMonArgumentNullException("pushSettings");
		this.settings = settings;
		if (host == null) throw new BosMonArgumentNullException("par");
		this.host = host;
		InitializeComponent();
		// The designer places devicesPanel on the form itself; moving it into the group box at
		// tagsPanel's location makes the two panels overlap, so the radio buttons switch between
		// them by visibility alone.
		accountsGroupBox.Controls.Add(devicesPanel);
		devicesPanel.Location = tagsPanel.Location;
		tagsConnector = new TagsControlConnector(tagsControl);
		tagsConnector.TagsAdded += OnTagsChanged;
		tagsConnector.TagsRemoved += OnTagsChanged;
	}
	private void OnTagsChanged(object sender, TagsControlEventArgs e)
	{
		FillTagAccounts();
		modified = true;
	}
	private void OnDialogLoad(object sender, EventArgs e)
	{
		FillTemplates();
		FillAddressLists();
		FillDeviceAccounts();
		LoadTags();
		labelToolTip = toolTip.GetToolTip(labelTextBox);
		labelTextBox.Text = settings.GetLabel();
		commentTextBox.Text = settings.GetComment();
		enableCheckBox.Checked = settings.Enabled;
		if (settings.GetAccountSelectionMode() == NotifyActionSettings.AccountSelectionMode.Devices) devicesRadioButton.Checked = true;
		else tagsRadioButton.Checked = true;
		modified = false;
		if (!Instance.Host.GetRegistrationData().HasUserLicense)
		{
			try
			{
				if (BosMonMessageBox.Show("No license has been found for using the push function. Push function is available in LORVENEX Explorer.\nDownload LORVENEX Explorer now?", "No license found", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
				{
					System.Diagnostics.Process.Start("http://help.vendor.example/explorer/ExplorerUserGuide.html#Push");
				}
			}
			finally
			{
				// The dialog closes without a license even when the user declines the download or
				// the page can't be opened.
				this.Close();
			}
		}
	}
	/// <summary>
	/// Fills a two-column row: the description, then the account's address at the index chosen in
	/// addressComboBox. For example, with index 2 selected and an account holding two addresses,
	/// the index is out of range and the address cell is left empty. A null account shows "- none
	/// -".
	/// </summary>
	private void UpdateAccountItem(ListViewItem item, IDeviceAccountSettings account)
	{
		if (item.SubItems.Count < 2)
		{
			item.SubItems.Add(string.Empty);
		}
		if (account == null)
		{
			item.SubItems[0].Text = "- none -";
			item.SubItems[1].Text = string.Empty;
			return;
		}
		item.SubItems[0].Text = account.Description;
		item.SubItems[1].Text = addressComboBox.SelectedIndex >= 0 && addressComboBox.SelectedIndex < account.Addresses.Count ? account.Addresses[addressComboBox.SelectedIndex] : string.Empty;
	}
	/// <summary>
	/// Rebuilds the tag list from scratch. When no tags are chosen (null or empty), the list stays
	/// empty rather than showing every account. These rows get no Tag, so nothing reads them back
	/// on save.
	/// </summary>
	private void FillTagAccounts()
	{
		AccountFilter filter = new AccountFilter();
		IAccessManager accessManager = Instance.Host.GetAccessManager();
		filter.Tags = tagsConnector.Tags;
		using (ListViewBeginEndUpdateHelper updateHelper = tagAccountsListView.BeginEndUpdateHelper())
		{
			tagAccountsListView.Items.Clear();
			if (filter.Tags != null && filter.Tags.Length != 0)
			{
				foreach (IDeviceAccountSettings account in accessManager.Accounts.Get<IDeviceAccountSettings>().Where(filter.IsMatch))
				{
					ListViewItem item = new ListViewItem(new string[] { string.Empty, string.Empty });
					UpdateAccountItem(item, account);
					tagAccountsListView.Items.Add(item);
				}
			}
		}
	}
	private void FillDeviceAccounts()
	{
		IDeviceAccountSettings[] accounts = settings.GetDeviceAccounts();
		using (ListViewBeginEndUpdateHelper updateHelper = new ListViewBeginEndUpdateHelper(deviceAccountsListView))
		{
			deviceAccountsListView.Items.Clear();
			if (accounts != null)
			{
				foreach (IDeviceAccountSettings account in accounts)
				{
					// Null entries in the stored array are skipped, so saving later drops them.
					if (account != null)
					{
						ListViewItem item = new ListViewItem(new string[] { string.Empty, string.Empty });
						// The account object kept in Tag is the source for StoreDeviceAccounts,
						// GetDeviceAccountIds and RefreshDeviceAccounts.
						item.Tag = account;
						UpdateAccountItem(item, account);
						deviceAccountsListView.Items.Add(item);
					}
				}
			}
		}
	}
	private void StoreDeviceAccounts()
	{
		// Saves the accounts in the order the rows appear in the list.
		settings.SetDeviceAccounts(deviceAccountsListView.Items.Cast<ListViewItem>().Select(item => (IDeviceAccountSettings)item.Tag).ToArray());
	}
	private int[] GetDeviceAccountIds()
	{
		return deviceAccountsListView.Items.Cast<ListViewItem>().Select(item => ((IDeviceAccountSettings)item.Tag).Id).ToArray();
	}
	/// <summary>
	/// Redraws the existing rows without rebuilding them, so their order and selection are kept.
	/// </summary>
	private void RefreshDeviceAccounts()
	{
		foreach (ListViewItem item in deviceAccountsListView.Items)
		{
			UpdateAccountItem(item, (IDeviceAccountSettings)item.Tag);
		}
	}
	private void FillTemplates()
	{
		int selectedIndex = -1;
		using (ComboBoxBeginEndUpdateHelper updateHelper = new ComboBoxBeginEndUpdateHelper(templateComboBox))
		{
			templateComboBox.Items.Clear();
			if (host.GetStore().GetActions() != null)
			{
				foreach (ConfigurationTemplate template in host.GetStore().GetActions())
				{
					int index = templateComboBox.Items.Add(template);
					// The template whose uid equals the stored target id is selected; if several
					// match, the last one added wins.
					if (template.GetUid() == settings.GetTargetId())
					{
						selectedIndex = index;
					}
				}
			}
			if (selectedIndex >= 0)
			{
				templateComboBox.SelectedIndex = selectedIndex;
				return;
			}
			// With no match, no item is selected and a table string is shown as text instead.
			templateComboBox.Text = StringTable.Get(-1768224595);
		}
	}
	private void FillAddressLists()
	{
		int addressIndex = settings.GetAddressIndex();
		IAddressManager addressManager = Instance.Host.GetAddressManager();
		using (ComboBoxBeginEndUpdateHelper comboBoxBeginEndUpdateHelper = new ComboBoxBeginEndUpdateHelper(addressComboBox))
		{
			addressComboBox.Items.Clear();
			foreach (string description in addressManager.AddressListDescriptions)
			{
				addressComboBox.Items.Add(description);
			}
			// A stored index outside the current list leaves nothing selected. The same
			// out-of-range rule then leaves every address cell empty in UpdateAccountItem.
			if (addressIndex >= 0 && addressIndex < addressComboBox.Items.Count)
			{
				addressComboBox.SelectedIndex = addressIndex;
				return;
			}
			addressComboBox.Text = StringTable.Get(-1768224694);
		}
	}
	private bool ValidateInput()
	{
		if (this.labelTextBox.Text.Length == 0)
		{
			BosMonMessageBox.Show("Site name cannot be empty", StringTable.Get(-1768225383));
			return false;
		}
		// A template is required only when at least one exists, so an empty template store still
		// lets the user save.
		if (this.templateComboBox.SelectedIndex < 0 && this.templateComboBox.Items.Count > 0)
		{
			BosMonMessageBox.Show("Please select PC with MAG/SP collector for account settings", StringTable.Get(-1768225383));
			return false;
		}
		if (devicesRadioButton.Checked && this.deviceAccountsListView.Items.Count == 0 || tagsRadioButton.Checked && this.tagsControl.Items.Count == 0)
		{
			// Only an explicit Yes continues with the save; No and Cancel both return to the
			// dialog.
			if (BosMonMessageBox.Show("Device list or tag list is empty.\nDo you want to save the settings?", "Nothing selected", MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
			{
				return false;
			}
		}
		return true;
	}
	private void OnAddClick(object sender, EventArgs e)
	{
		DeviceAccountDialog dialog = new DeviceAccountDialog(null, GetDeviceAccountIds());
		// Any result other than Cancel adds the returned account.
		if (dialog.ShowDialog() != DialogResult.Cancel)
		{
			ListViewItem item = new ListViewItem(new string[] { string.Empty, string.Empty });
			item.Tag = dialog.GetAccount();
			UpdateAccountItem(item, dialog.GetAccount());
			deviceAccountsListView.Items.Add(item);
			this.modified = true;
		}
	}
	private void OnEditClick(object sender, EventArgs e)
	{
		if (this.deviceAccountsListView.SelectedItems.Count == 0)
		{
			return;
		}
		ListViewItem item = this.deviceAccountsListView.SelectedItems[0];
		IDeviceAccountSettings account = (IDeviceAccountSettings)item.Tag;
		DeviceAccountDialog dialog = new DeviceAccountDialog(account, GetDeviceAccountIds());
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			// The row is refreshed from the same account object that was passed to the dialog, so
			// it shows whatever changes were made to that object.
			UpdateAccountItem(item, account);
			this.modified = true;
		}
	}
	private void OnRemoveClick(object sender, EventArgs e)
	{
		if (this.deviceAccountsListView.SelectedItems.Count == 0)
		{
			return;
		}
		// The flag is set only after the user confirms with Yes.
		if (BosMonMessageBox.Show("Do you want to delete permanently the selected item(s)?", "Confirm Delete Device(s)", MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
		{
			foreach (ListViewItem listViewItem in this.deviceAccountsListView.SelectedItems)
			{
				this.deviceAccountsListView.Items.Remove(listViewItem);
				this.modified = true;
			}
		}
	}
	private void OnDeviceAccountsSelectionChanged(object sender, EventArgs e)
	{
		// Edit works on a single row and Remove works on one or more rows; the button states
		// follow this rule.
		if (this.deviceAccountsListView.SelectedItems.Count == 0)
		{
			this.removeButton.Enabled = (this.editButton.Enabled = false);
			return;
		}
		if (this.deviceAccountsListView.SelectedItems.Count == 1)
		{
			this.removeButton.Enabled = (this.editButton.Enabled = true);
			return;
		}
		if (this.deviceAccountsListView.SelectedItems.Count > 1)
		{
			this.removeButton.Enabled = true;
			this.editButton.Enabled = false;
		}
	}
	private void OnOkClick(object sender, EventArgs e)
	{
		if (!this.ValidateInput())
		{
			return;
		}
		// When nothing changed, the settings are left untouched but the dialog still closes with
		// OK. When something changed, both the device list and the tags are saved whichever mode
		// is selected.
		if (this.modified)
		{
			this.StoreDeviceAccounts();
			this.settings.SetLabel(this.labelTextBox.Text);
			this.settings.SetTagAccounts(this.tagsConnector.Tags);
			this.settings.SetComment(this.commentTextBox.Text);
			this.settings.Enabled = this.enableCheckBox.Checked;
			this.settings.SetAddressIndex(this.addressComboBox.SelectedIndex);
			// -1 is stored when no template is selected.
			this.settings.SetTargetId(this.templateComboBox.SelectedIndex >= 0 ? ((ConfigurationTemplate)this.templateComboBox.SelectedItem).GetUid() : -1);
			this.settings.SetAccountSelectionMode(this.tagsRadioButton.Checked ? NotifyActionSettings.AccountSelectionMode.Tags : NotifyActionSettings.AccountSelectionMode.Devices);
			this.modified = false;
		}
		base.DialogResult = DialogResult.OK;
		base.Close();
	}
	private void OnCancelClick(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
		base.Close();
	}
	private void OnTemplateChanged(object sender, EventArgs e)
	{
		this.modified = true;
	}
	private void OnLabelChanged(object sender, EventArgs e)
	{
		this.modified = true;
	}
	private void OnLabelHelpClick(object sender, EventArgs e)
	{
		// Shows the text box's tooltip on demand for 15000 ms, that is 15 seconds.
		this.toolTip.Show(this.toolTip.GetToolTip(this.labelTextBox), this.labelTextBox, 15000);
	}
	private void OnCommentChanged(object sender, EventArgs e)
	{
		this.modified = true;
	}
	private void OnAddressListChanged(object sender, EventArgs e)
	{
		// Both lists show an address cell that depends on the selected address index, so both are
		// redrawn.
		this.RefreshDeviceAccounts();
		this.FillTagAccounts();
		this.modified = true;
	}
	private void OnTagsRadioCheckedChanged(object sender, EventArgs e)
	{
		this.tagsPanel.Visible = this.tagsRadioButton.Checked;
		this.modified = true;
	}
	private void OnEditTagsClick(object sender, EventArgs e)
	{
		EditTagsDlg editTagsDlg = new EditTagsDlg();
		// A null tag set is passed on as null.
		editTagsDlg.Tags = this.tagsConnector.Tags?.Cast<AccountTag>().ToArray();
		if (editTagsDlg.ShowDialog() == DialogResult.OK)
		{
			// Nothing here sets modified directly; the flag changes only through OnTagsChanged
			// when the connector raises TagsAdded or TagsRemoved.
			this.tagsConnector.Tags = editTagsDlg.Tags;
		}
	}
	private void OnEnabledChanged(object sender, EventArgs e)
	{
		this.modified = true;
	}
	private sealed partial class AccountFilter
	{
		/// <summary>
		/// Filled from the connector in FillTagAccounts just before filtering.
		/// </summary>
		public IAccountTag[] Tags;
	}
}
