/*
 * Dialog that edits one AlarmSource: which device accounts it sends to, which address list index
 * it uses, whether it is enabled, and its description and title texts. On load it builds a checked
 * list of device accounts from the access manager, fills the address combo box from the host's
 * address lists, copies the remaining values into the controls and then clears a change flag.
 * Every edit handler sets that flag. OK writes all values back to the AlarmSource only when
 * validation passes and the flag is set, while Cancel only closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using BosMon;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Exceptions;
using BosMon.Gui;

internal sealed class DeviceAccountForm : Form {
	#region private members
	private AlarmSource transmission;
	/// <summary>
	/// True once any control has changed since loading or since the last write-back; while it is
	/// false, OK closes without touching the AlarmSource.
	/// </summary>
	private Boolean preventFormValidation;
	#region window appearance
	private IContainer components;
	private Button okButton;
	private Button cancelButton;
	private GroupBox gbTelegramDefinition;
	private GroupBox gbTransmission;
	private HelpPictureBox aliasHelpPicture;
	private TextBox aliasText;
	private Label label6;
	private Label label1;
	private TextBox contentText;
	private ComboBox addressComboBox;
	private Label addressLabel;
	private BosMonSectionCheckBox transmissionSection;
	private BosMonFilterListControl channelListControl;
	private ColumnHeader channelHead;
	#endregion
	#endregion

	#region constructor
	public DeviceAccountForm(EmailActionProvider provider, AlarmSource transmission) {
		this.transmission = transmission ?? throw new BosMonArgumentNullException(nameof(transmission));
		this.InitializeComponent();
	}
	#endregion

	#region private methods
	private void CheckAllChannels() {
		foreach(ListViewItem item in this.channelListControl.Items) {
			CheckChannel(item);
		}
	}
	/// <summary>
	/// The combo box index picks the address at the same position in each account's own list. With
	/// index 1 and an account that holds one address, the index is out of range, so the item reads
	/// as unavailable, as it also does for an inactive account. The Tag must hold an
	/// IDeviceAccountSettings, as SetDialogControlsToAlertTransmission sets it.
	/// </summary>
	private void CheckChannel(ListViewItem item) {
		IDeviceAccountSettings deviceAccount = (IDeviceAccountSettings)item.Tag;
		String address = ((this.addressComboBox.SelectedIndex >= 0) && (this.addressComboBox.SelectedIndex < deviceAccount.Addresses.Count)) ? deviceAccount.Addresses[this.addressComboBox.SelectedIndex] : String.Empty;
		if(String.IsNullOrEmpty(address) || (!deviceAccount.IsActive)) {
			item.Text = deviceAccount.Description + " - Kanal nicht verfügbar";
		} else {
			item.Text = deviceAccount.Description + " - Verfügbar für " + address;
		}
	}
	/// <summary>
	/// Replaces all sections with one PluginConfiguration per checked item, each built fresh with
	/// only that account's Id set; unchecked accounts drop out.
	/// </summary>
	private void UpdateTransmissionFromDialog() {
		transmission.SetSections(this.channelListControl.Items.Where(a => a.Checked).Select(a => {
			PluginConfiguration configuration = new PluginConfiguration();
			configuration.SetAccountId(((IDeviceAccountSettings)a.Tag).Id);
			return configuration;
		}).ToArray());
	}
	private void SetDialogControlsToAlertTransmission() {
		PluginConfiguration[] transmissions = transmission.GetSections();
		Int32[] supportedfilterIds = (transmissions != null) ? transmissions.Select(b => b.GetAccountId()).ToArray() : null;
		transmission.GetPriority();
		IAccessManager accessManager = AccessManager.GetInstance();
		// An account is checked only if a stored section names its Id, and with no sections none
		// is checked. Labels are set here before the combo box is filled, and they are refreshed
		// when FillAddressComboBox sets a valid SelectedIndex, which raises SelectedIndexChanged.
		channelListControl.Items = accessManager.Accounts.Get<IDeviceAccountSettings>().Select(account => {
			ListViewItem result = new ListViewItem();
			result.Checked = (supportedfilterIds != null) && supportedfilterIds.Contains(account.Id);
			result.Tag = account;
			CheckChannel(result);
			return result;
		}).ToArray();
	}
	private void FillAddressComboBox() {
		IAddressManager addressManager = Instance.Host.GetAddressManager();
		// The stored priority doubles as the combo box index; a value outside the list, such as -1
		// saved by OK with nothing selected, leaves no selection.
		Int32 currentSelectionIndex = transmission.GetPriority();
		using(ComboBoxBeginEndUpdateHelper autoUpdateHelper = new ComboBoxBeginEndUpdateHelper(this.addressComboBox)) {
			this.addressComboBox.Items.Clear();
			foreach(String item in addressManager.AddressListDescriptions) {
				this.addressComboBox.Items.Add(item);
			}
			if((currentSelectionIndex >= 0) && (currentSelectionIndex < this.addressComboBox.Items.Count)) {
				this.addressComboBox.SelectedIndex = currentSelectionIndex;
			} else {
				this.addressComboBox.Text = "Keine Adressen angegeben";
			}
		}
	}
	private Boolean ValidateDialog() {
		if(this.contentText.Text.Length == 0) {
			BosMonMessageBox.Show("Telefonnummer nicht angegeben!", Application.ProductName);
			return false;
		}
		if(this.aliasText.Text.Length == 0) {
			BosMonMessageBox.Show("Alias Name nicht angegeben!", Application.ProductName);
			return false;
		}
		// With nothing checked, only a "Yes" answer lets validation pass; "No" and "Cancel" both
		// keep the dialog open.
		if((this.channelListControl.Items.Count(a => a.Checked) == 0) && (BosMonMessageBox.Show("Keine Telefonnummer zum Senden ausgewählt! Fortfahren?", Application.ProductName, MessageBoxButtons.YesNoCancel) != DialogResult.Yes)) {
			// No destinations selected; abort
			return false;
		}
		return true;
	}
	#endregion

	#region private eventhandler	

	private void OnFormLoad(Object sender, EventArgs e) {
		this.SetDialogControlsToAlertTransmission();
		this.FillAddressComboBox();

		this.transmissionSection.Checked = this.transmission.Enabled;
		this.contentText.Text = this.transmission.GetDescription();
		this.aliasText.Text = this.transmission.GetTitle();


		// The flag is cleared only after every control is filled, because filling them raises the
		// change handlers that set it.
		this.preventFormValidation = false;

		if(!Instance.Host.GetRegistrationData().HasUserLicense) {
			// Show the order page.
			try {
				if(BosMonMessageBox.Show(Telegram_Transmit.Strings.UnregisteredUseMessage, Telegram_Transmit.Strings.UnregisteredUseCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK) {
					Process.Start(Telegram_Transmit.Strings.OrderUrl);
				}
			} finally {
				// Without a user license the dialog closes right after loading, whatever the answer to
				// the message box, also when the order page can't be opened.
				this.Close();
			}
		}
	}

	private void OnDialogChange(Object sender, EventArgs e) {
		this.preventFormValidation = true;
	}

	private void OnDialogOk(Object sender, EventArgs e) {
		if(!this.ValidateDialog()) {
			// The dialog contains invalid values; do not close the dialog
			return;
		}
		if(this.preventFormValidation == true) {
			this.UpdateTransmissionFromDialog();
			// Stores SelectedIndex as the priority, which is -1 when no address list is selected.
			this.transmission.SetPriority(this.addressComboBox.SelectedIndex);
			this.transmission.Enabled = this.transmissionSection.Checked;
			this.transmission.SetDescription(this.contentText.Text);
			this.transmission.SetTitle(this.aliasText.Text);
			this.preventFormValidation = false;
		}
		this.DialogResult = DialogResult.OK;
		this.Close();


	}

	private void OnDialogCancel(Object sender, EventArgs e) {
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}

	private void OnContentChange(Object sender, EventArgs e) {
		this.preventFormValidation = true;
	}

	private void OnSelectedAddressChange(Object sender, EventArgs e) {
		this.CheckAllChannels();
		this.preventFormValidation = true;
	}

	private void OnAliasChange(Object sender, EventArgs e) {
		this.preventFormValidation = true;
	}

	private void OnItemChecked(Object sender, ItemCheckedEventArgs e) {
		this.preventFormValidation = true;
	}
	#endregion

	#region windows genertated code
	protected override void Dispose(Boolean disposing) {
		if(disposing && (components != null))
			components.Dispose();

		base.Dispose(disposing);
	}

	/// <summary>
	/// Each editable control's change event is wired to a handler that sets the change flag, and
	/// the address combo box also relabels all channels when its selection changes.
	/// </summary>
	private void InitializeComponent() {
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.transmissionSection = new BosMonSectionCheckBox();
		this.gbTelegramDefinition = new GroupBox();
		this.channelListControl = new BosMonFilterListControl();
		this.channelHead = new ColumnHeader();
		this.addressComboBox = new ComboBox();
		this.addressLabel = new Label();
		this.gbTransmission = new GroupBox();
		this.aliasHelpPicture = new HelpPictureBox();
		this.aliasText = new TextBox();
		this.label6 = new Label();
		this.label1 = new Label();
		this.contentText = new TextBox();
		this.transmissionSection.ContentsPanel.SuspendLayout();
		this.transmissionSection.SuspendLayout();
		this.gbTelegramDefinition.SuspendLayout();
		this.gbTransmission.SuspendLayout();
		this.SuspendLayout();
		// 
		// okButton
		// 
		this.okButton.Location = new Point(234, 398);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(75, 23);
		this.okButton.TabIndex = 12;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += this.OnDialogOk;
		// 
		// cancelButton
		// 
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(316, 398);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(75, 23);
		this.cancelButton.TabIndex = 13;
		this.cancelButton.Text = "Abbrechen";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += this.OnDialogCancel;
		// 
		// transmissionSection
		// 
		this.transmissionSection.BackColor = SystemColors.Window;
		this.transmissionSection.BorderStyle = BorderStyle.FixedSingle;
		this.transmissionSection.Checked = false;
		// 
		// transmissionSection.ContentsPanel
		// 
		this.transmissionSection.ContentsPanel.Controls.Add(this.gbTelegramDefinition);
		this.transmissionSection.ContentsPanel.Controls.Add(this.gbTransmission);
		this.transmissionSection.ContentsPanel.Dock = DockStyle.Fill;
		this.transmissionSection.ContentsPanel.Enabled = true;
		this.transmissionSection.ContentsPanel.Location = new Point(0, 28);
		this.transmissionSection.ContentsPanel.Name = "transmissionSection";
		this.transmissionSection.ContentsPanel.Size = new Size(386, 359);
		this.transmissionSection.ContentsPanel.TabIndex = 3;
		this.transmissionSection.ContentsPanel.Visible = true;
		this.transmissionSection.Location = new Point(3, 3);
		this.transmissionSection.Name = "transmissionSection";
		this.transmissionSection.Size = new Size(388, 389);
		this.transmissionSection.TabIndex = 14;
		this.transmissionSection.Title = "Zugriff";
		this.transmissionSection.CheckedChanged += this.OnDialogChange;
		// 
		// gbTelegramDefinition
		// 
		this.gbTelegramDefinition.Controls.Add(this.channelListControl);
		this.gbTelegramDefinition.Controls.Add(this.addressComboBox);
		this.gbTelegramDefinition.Controls.Add(this.addressLabel);
		this.gbTelegramDefinition.Location = new Point(3, 3);
		this.gbTelegramDefinition.Name = "gbTelegramDefinition";
		this.gbTelegramDefinition.Size = new Size(380, 205);
		this.gbTelegramDefinition.TabIndex = 1;
		this.gbTelegramDefinition.TabStop = false;
		this.gbTelegramDefinition.Text = "Zugang von AlarmFax-Empfänger";
		// 
		// channelListControl
		// 
		this.channelListControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
					| AnchorStyles.Left)
					| AnchorStyles.Right)));
		this.channelListControl.CheckBoxes = true;
		this.channelListControl.Columns.AddRange(new ColumnHeader[] {
		this.channelHead});
		this.channelListControl.Items = new ListViewItem[0];
		this.channelListControl.Location = new Point(5, 46);
		this.channelListControl.Name = "channelListControl";
		this.channelListControl.ShowGroups = false;
		this.channelListControl.Size = new Size(370, 153);
		this.channelListControl.TabIndex = 9;
		this.channelListControl.ItemChecked += this.OnItemChecked;
		// 
		// channelHead
		// 
		this.channelHead.Width = 364;
		// 
		// addressComboBox
		// 
		this.addressComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.addressComboBox.FormattingEnabled = true;
		this.addressComboBox.Location = new Point(79, 19);
		this.addressComboBox.Name = "addressComboBox";
		this.addressComboBox.Size = new Size(295, 21);
		this.addressComboBox.TabIndex = 8;
		this.addressComboBox.SelectedIndexChanged += this.OnSelectedAddressChange;
		// 
		// addressLabel
		// 
		this.addressLabel.AutoSize = true;
		this.addressLabel.Location = new Point(6, 22);
		this.addressLabel.Name = "addressLabel";
		this.addressLabel.Size = new Size(60, 13);
		this.addressLabel.TabIndex = 7;
		this.addressLabel.Text = "Scanner ID:";
		// 
		// gbTransmission
		// 
		this.gbTransmission.Controls.Add(this.aliasHelpPicture);
		this.gbTransmission.Controls.Add(this.aliasText);
		this.gbTransmission.Controls.Add(this.label6);
		this.gbTransmission.Controls.Add(this.label1);
		this.gbTransmission.Controls.Add(this.contentText);
		this.gbTransmission.Location = new Point(3, 214);
		this.gbTransmission.Name = "gbTransmission";
		this.gbTransmission.Size = new Size(380, 144);
		this.gbTransmission.TabIndex = 6;
		this.gbTransmission.TabStop = false;
		this.gbTransmission.Text = "AlarmFax-Empfänger";
		// 
		// aliasHelpPicture
		// 
		this.aliasHelpPicture.Location = new Point(358, 20);
		this.aliasHelpPicture.Margin = new Padding(0);
		this.aliasHelpPicture.Name = "aliasHelpPicture";
		this.aliasHelpPicture.Size = new Size(16, 16);
		this.aliasHelpPicture.TabIndex = 9;
		// 
		// aliasText
		// 
		this.aliasText.Location = new Point(57, 17);
		this.aliasText.Name = "aliasText";
		this.aliasText.Size = new Size(298, 20);
		this.aliasText.TabIndex = 8;
		this.aliasText.TextChanged += this.OnAliasChange;
		// 
		// label6
		// 
		this.label6.AutoSize = true;
		this.label6.Location = new Point(6, 20);
		this.label6.Name = "label6";
		this.label6.Size = new Size(41, 13);
		this.label6.TabIndex = 7;
		this.label6.Text = "Alias Name:";
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new Point(8, 46);
		this.label1.Name = "label1";
		this.label1.Size = new Size(31, 13);
		this.label1.TabIndex = 10;
		this.label1.Text = "Nummer";
		// 
		// contentText
		// 
		this.contentText.Location = new Point(57, 43);
		this.contentText.Multiline = true;
		this.contentText.Name = "contentText";
		this.contentText.Size = new Size(318, 94);
		this.contentText.TabIndex = 11;
		this.contentText.TextChanged += this.OnContentChange;
		// 
		// BosMonSendTelegramWindow
		// 
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(394, 426);
		this.Controls.Add(this.transmissionSection);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.okButton);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "BosMonSendTelegramWindow";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = "AlarmFax  senden";
		this.Load += this.OnFormLoad;
		this.transmissionSection.ContentsPanel.ResumeLayout(false);
		this.transmissionSection.ResumeLayout(false);
		this.gbTelegramDefinition.ResumeLayout(false);
		this.gbTelegramDefinition.PerformLayout();
		this.gbTransmission.ResumeLayout(false);
		this.gbTransmission.PerformLayout();
		this.ResumeLayout(false);

	}
	#endregion

}
