/*
 * Shows a live status view of one port's device: eight parameter rows in a two-column list, plus
 * battery and signal bars. The constructor builds the rows. HandleLoad fills them once and starts
 * the timer, and each tick calls UpdateDataExchangeInformation again, which reads Port.Device and
 * writes through SetItemValue and the two bar updaters. AddListViewItems fixes the row positions
 * and the update reads them back by index, so both methods must keep the same order. The buttons
 * open modal SDS and group dialogs for the same port.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;
using TetraUI.Gui;
using Strings = TetraUI.Gui.Strings;

internal sealed partial class DeviceInfoForm : Form
{

	public readonly ITetraPort Port;

	public DeviceInfoForm(ITetraPort tetraPort)
	{
		// A null port is rejected before any controls are built, because every update reads
		// Port.Device.
		if (tetraPort == null) {
			throw new BosMonArgumentNullException();
		}
		InitializeComponent();
		Port = tetraPort;
		// Rows start with empty values and are filled only once the form loads.
		AddListViewItems();
	}

	private void HandleLoad(System.Object sender, System.EventArgs e)
	{
		Text = Strings.MessageInfoDlg_Title + Port.SourceDescription;
		UpdateDataExchangeInformation();
		// Starts the periodic refresh; the designer's FormClosed handler turns it off again.
		m_Timer.Enabled = true;
	}

	/// <summary>
	/// The order of these rows defines the indexes UpdateDataExchangeInformation uses, from 0 for
	/// manufacturer to 7 for group assignments.
	/// </summary>
	private void AddListViewItems()
	{
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_Manufacturer,
			string.Empty
		}));
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_Model,
			string.Empty
		}));
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_SerialNumber,
			string.Empty
		}));
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_DeviceVersion,
			string.Empty
		}));
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_Issi,
			string.Empty
		}));
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_Opta,
			string.Empty
		}));
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_OperationMode,
			string.Empty
		}));
		m_ListView.Items.Add(new ListViewItem(new string[] {
			Strings.MessageInfoDlg_Header_GroupAssignments,
			string.Empty
		}));

	}

	private void UpdateDataExchangeInformation()
	{
		ListViewItem manufacturerItem = m_ListView.Items[0];
		string manufacturer = Port.Device.ManufacturerInformation?.ManufacturerInformation;
		SetItemValue(manufacturerItem, manufacturer);

		ListViewItem modelItem = m_ListView.Items[1];
		string modelId = Port.Device.ModelIdentification?.ModelName;
		SetItemValue(modelItem, modelId);

		ListViewItem serialItem = m_ListView.Items[2];
		string serialNumber = Port.Device.SerialNumber?.SerialNumber;
		SetItemValue(serialItem, serialNumber);

		ListViewItem deviceVersionItem = m_ListView.Items[3];
		string deviceVersion = Port.Device.DeviceVersion?.Version;
		SetItemValue(deviceVersionItem, deviceVersion);

		// Index 5 is the Opta row and 4 the Issi row, matching AddListViewItems. A missing device
		// record shows as the unknown text.
		SetItemValue(m_ListView.Items[5], Port.Device.OptaInformation?.Opta);
		SetItemValue(m_ListView.Items[4], Port.Device.DeviceItsi?.Issi);

		SetItemValue(m_ListView.Items[6], Port.Device.OperationMode?.Mode.ToString());
		SetItemValue(m_ListView.Items[7], GetTalkGroupInfo());

		UpdateBatteryLevel(Port.Device.BatteryStatus?.ChargeValue);
		UpdateSignalStrength(Port.Device.SignalStrength?.RssidBm);
	}

	private void HandleListContextMenuOpening(System.Object sender, System.ComponentModel.CancelEventArgs e)
	{
		// Cancelling here means the copy menu only opens over a selected row.
		if (m_ListView.SelectedItems.Count == 0) {
			e.Cancel = true;
		}
	}


	private void HandleTimerTick(System.Object sender, System.EventArgs e)
	{
		UpdateDataExchangeInformation();
	}

	private void HandleSendSdsClkck(System.Object sender, System.EventArgs e)
	{
		using SendSdsDlg formSendSds = new SendSdsDlg(Port, null);
		formSendSds.ShowDialog(BosMon.Instance.Host.GetMainFrm());
	}


	private void HandleCopySelectedItemToClipboard(System.Object sender, System.EventArgs e)
	{
		// Copies only the value column of a single selected row; an empty value is skipped without
		// a message.
		if (m_ListView.SelectedItems.Count == 1) {
			string copyText = m_ListView.SelectedItems[0].SubItems[1].Text;
			if (copyText.Length == 0) {
				return;
			}
			System.Windows.Forms.Clipboard.SetText(copyText);
			BosMonMessageBox.Show(Strings.MessageInfoDlg_Info_CopiedToClipboard);
		}
	}

	/// <summary>
	/// Maps dBm from the clamped range -111..-53 to 0..100 with integer division; for example -82
	/// gives (29 * 100) / 58 = 50.
	/// </summary>
	internal static int ToSignalPercent(int ldBm)
	{
		int ldBmValue = ldBm + 111;
		return ldBmValue * 100 / 58;
	}


	private void HandleManageCallFormShown(System.Object sender, System.EventArgs e)
	{
		using var groupSelectionForm = new GroupSelectionForm(Port);
		groupSelectionForm.ShowDialog();
	}

	internal static void SetItemValue(ListViewItem listViewItem, string value)
	{
		// Writes only when the text actually changes, so the one-second refresh does not rewrite
		// unchanged rows; null becomes the unknown text.
		if (value == null && listViewItem.SubItems[1].Text != BosMon.Strings.UnknownText) {
			listViewItem.SubItems[1].Text = BosMon.Strings.UnknownText;
		} else if (value != null && listViewItem.SubItems[1].Text != value) {
			listViewItem.SubItems[1].Text = value ?? BosMon.Strings.UnknownText;
		}
	}


	private void UpdateBatteryLevel(int? chargeValue)
	{
		// A null, zero or negative charge resets the bar to 0 and clears the tooltip; values above
		// 100 are capped, so 120 shows as 100.
		if (chargeValue.HasValue && chargeValue > 0) {
			if (chargeValue > 100) {
				chargeValue = 100;
			}
			// When the value is unchanged the tooltip is left as it was.
			if (m_BatteryStatusBar.Value == chargeValue.Value) {
				return;
			} else {
				m_BatteryStatusBar.Value = chargeValue.Value;
			}
			m_ToolTip.SetToolTip(this.m_BatteryStatusBar, string.Format(Strings.MessageInfoDlg_ChargeValueFormat, this.m_BatteryStatusBar.Value));
		} else {
			m_BatteryStatusBar.Value = 0;
			m_ToolTip.SetToolTip(this.m_BatteryStatusBar, string.Empty);
		}
	}

	private void UpdateSignalStrength(int? ldBm)
	{
		// Zero counts as no reading, like null. Readings are clamped to -111..-53 dBm before
		// conversion, so -120 shows as 0 and its tooltip shows -111.
		if (ldBm.HasValue && ldBm != 0) {
			if (ldBm < -111) ldBm = -111;
			if (ldBm > -53) ldBm = -53;
			int atPercentMarker = ToSignalPercent(ldBm.Value);
			if (atPercentMarker == this.m_SignalStrengthBar.Value) {
				return;
			} else {
				this.m_SignalStrengthBar.Value = atPercentMarker;
				m_ToolTip.SetToolTip(this.m_SignalStrengthBar, string.Format(Strings.MessageInfoDlg_SignalStrengthFormat, ldBm));
			}
		} else {
			this.m_SignalStrengthBar.Value = 0;
			m_ToolTip.SetToolTip(this.m_SignalStrengthBar, string.Empty);
		}
	}

	private string GetTalkGroupInfo()
	{
		// A null group list gives the unknown text, while an empty list joins to an empty string.
		var talkGroupsInfo = Port.Device.ActiveGroups;
		if (talkGroupsInfo != null) {
			return string.Join(Strings.MessageInfoDlg_GroupNameSeparator, talkGroupsInfo.Select(a => GssiDescriptionUtils.GetDisplayName(a.Gssi)));
		}
		return BosMon.Strings.UnknownText;
	}

}
