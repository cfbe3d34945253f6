/*
 * Edits one PocsagWaveDecoder item in a modal form. EH_Load copies the item's values into the
 * controls. Every change handler sets sldValueChanged. On OK, EH_BtnOk checks that a wave source
 * is selected, that the source and baud rate are not already used by another item, and that any
 * enabled grouping or range alarm configuration is valid. It then writes the controls back through
 * UpdateDemodWaveParameters and returns OK, or returns Ignore if nothing changed. While the item
 * is active, a one-second timer refreshes the signal level and counters. The sub-dialogs edit the
 * item's configuration objects directly and record this in doDispFixedThreshold, which EH_Closing
 * uses to decide the dialog result.
 */
using System;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Gui;
using BosMon.Exceptions;
using PelneNor.Gui;
using PelneNor.TelegramGrouping;
using PelneNor.RangeAlarm;

/// <summary>
/// Dialog zum Konfigurieren eines einzelnen Items
/// </summary>
internal sealed partial class WaveSourceSettingsDialog : Form
{
	// Referenz auf das Plugin
	private WaveDemodController demodWave;

	// Referenz auf das Item
	private PocsagWaveDecoder demodWaveItem;

	// gibt an, ob im Dialog Einstellungen geändert wurden
	private bool sldValueChanged;

	// gibt an, ob in einem Unterdialog Einstellungen übernommen wurden
	private bool doDispFixedThreshold;

	/// <summary>
	/// Taken from the constructor's asReference argument; while true, EH_Closing keeps whatever
	/// DialogResult was set instead of turning Cancel into OK.
	/// </summary>
	private bool mustReturnValue;

	private PelneNor.TelegramGrouping.TelegramGroupingConfiguration telegramGroupingConfiguration;
	private PelneNor.RangeAlarm.RangeAlarmConfiguration rangeAlarmConfiguration;

	/// <summary>
	/// Owns tmrUpdate, because the designer creates the timer with this container, so Dispose
	/// releases the timer with it.
	/// </summary>
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TextBox txtThreshold;
	private System.Windows.Forms.TrackBar sldThreshold;
	private System.Windows.Forms.Label lblSensitivity;
	private System.Windows.Forms.CheckBox chkErrorCorrection;
	private System.Windows.Forms.ComboBox cboMessageFunction;
	private System.Windows.Forms.Label lblMessageFunction;
	private System.Windows.Forms.Button btnOk;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.ComboBox cboWaveSource;
	private System.Windows.Forms.Label lblWaveSource;
	private System.Windows.Forms.ComboBox cboBaudRate;
	private System.Windows.Forms.Label lblBaudRate;
	private System.Windows.Forms.Button btnSldUp;
	private System.Windows.Forms.Button btnReset;
	private System.Windows.Forms.Button btnTest;
	private System.Windows.Forms.Button btnSldDown;
	private System.Windows.Forms.Panel pnlFixedThreshold;
	private System.Windows.Forms.CheckBox chkFixedThreshold;
	private System.Windows.Forms.Label lblCurrentValue;
	private System.Windows.Forms.Label lblCurrentValueCaption;
	/// <summary>
	/// Ticks every 1000 ms into EH_RefreshValues; EH_Load starts it only for an active item, and
	/// EH_Closing stops it.
	/// </summary>
	private System.Windows.Forms.Timer tmrUpdate;
	private System.Windows.Forms.CheckBox chkTelegramGrouping;
	private System.Windows.Forms.CheckBox chkRangeAlarm;
	private System.Windows.Forms.Button btnTelegramGroupingConfigure;
	private System.Windows.Forms.Button btnRangeAlarmConfigure;
	private System.Windows.Forms.CheckBox chkRawCharacters;
	private System.Windows.Forms.Label lblErrorCountCaption;
	private System.Windows.Forms.Label lblSuccessCountCaption;
	private System.Windows.Forms.Label lblErrorCount;
	private System.Windows.Forms.Label lblSuccessCount;
	private BosMonSectionBox pnlServeWaveSource;
	private BosMonSectionBox pnlMasseurements;
	private System.Windows.Forms.GroupBox groupBox1;
	private System.Windows.Forms.GroupBox groupBox2;

	/// <summary>
	/// Erstellt eine neue Instanz.
	/// </summary>
	/// <param name="demodWave">Das Plugin, von dem diese Instanz angefordert wurde.</param>
	/// <param name="demodWaveItem">Das Item, auf welches sich die Konfiguration bezieht.</param>
	/// <param name="asReference">Wenn <c>true</c> gesetzt ist, wird das Ergebnis beim Schließen nicht
	/// auf OK umgestellt.</param>
	public WaveSourceSettingsDialog(WaveDemodController demodWave, PocsagWaveDecoder demodWaveItem, bool asReference)
	{
		// Both references are used by every handler, so they are required up front.
		if(demodWave == null || demodWaveItem == null)
			throw new BosMonArgumentNullException();

		// Creates the controls and attaches the handlers; the Load handler, which reads the item,
		// only runs when the form is shown, after the fields below have been assigned.
		InitializeComponent();

		this.demodWaveItem = demodWaveItem;
		mustReturnValue = asReference;
		// These are the item's own configuration objects, used to fill the check boxes on load.
		telegramGroupingConfiguration = demodWaveItem.GetGroupingConfiguration();
		rangeAlarmConfiguration = demodWaveItem.GetRangeAlarmConfiguration();

		this.demodWave = demodWave;
	}

	/// <summary>
	/// Liefert das konfigurierte Item.
	/// </summary>
	/// <returns>Das Item, auf das sich dieser Dialog bezieht.</returns>
	public PocsagWaveDecoder GetConfiguration()
	{
		// Returns the same instance given to the constructor; UpdateDemodWaveParameters and the
		// sub-dialogs change it in place, so the caller already holds the edited object.
		return demodWaveItem;
	}

	// setzt die Config
	private void UpdateDemodWaveParameters()
	{
		// SetDuration and GetDuration carry the Id of the selected wave source;
		// CheckForDoubleConfig compares other items against the same value.
		demodWaveItem.SetDuration(WaveSourceComboHelper.GetSelectedWaveSource(cboWaveSource).Id);
		// The combo indexes used below follow the order of the designer's item lists and must stay
		// in step with SetMessageFunctionIndex, SetBaudRateIndex and CheckForDoubleConfig; an
		// index of -1 matches no branch and leaves the stored value unchanged.
		demodWaveItem.SetErrorCorrection(chkErrorCorrection.Checked);

		// Funktion
		if(cboMessageFunction.SelectedIndex == 0)
			demodWaveItem.SetMessageFunction(PocsagWaveDecoder.MessageFunction.Numeric);
		else if(cboMessageFunction.SelectedIndex == 1)
			demodWaveItem.SetMessageFunction(PocsagWaveDecoder.MessageFunction.Alpha);
		else if(cboMessageFunction.SelectedIndex == 2)
			demodWaveItem.SetMessageFunction(PocsagWaveDecoder.MessageFunction.Auto);

		// Baudrate
		if(cboBaudRate.SelectedIndex == 2)
			demodWaveItem.SetBaudRate(PocsagWaveDecoder.BaudRate.Baud2400);
		else if(cboBaudRate.SelectedIndex == 1)
			demodWaveItem.SetBaudRate(PocsagWaveDecoder.BaudRate.Baud1200);
		else if(cboBaudRate.SelectedIndex == 0)
			demodWaveItem.SetBaudRate(PocsagWaveDecoder.BaudRate.Baud512);

		// The trackbar works in a range of -100..100 around an offset of 1000, so the stored
		// threshold runs from 900 to 1100; a trackbar value of 25 is stored as 1025. txtThreshold
		// is read-only, so its text only changes through DispFixedThresold.
		demodWaveItem.SetSignalThreshold(Int32.Parse(txtThreshold.Text) + 1000);
		// These go through the item's getters, so they set Enabled on the same objects the
		// sub-dialogs edited rather than on copies.
		demodWaveItem.GetGroupingConfiguration().Enabled = chkTelegramGrouping.Checked;
		demodWaveItem.GetRangeAlarmConfiguration().Enabled = chkRangeAlarm.Checked;
		// The check box means a fixed threshold, so the squelch is enabled exactly when it is
		// cleared.
		demodWaveItem.SetSquelchEnabled(!chkFixedThreshold.Checked);
		demodWaveItem.SetRawCharacters(chkRawCharacters.Checked);
	}

	// prüft, ob schon ein Item mit der gleichen Wavesource und der gleichen
	// Baudrate unterwegs ist
	private void CheckForDoubleConfig()
	{
		PocsagWaveDecoder item;

		IWaveSource waveSource = WaveSourceComboHelper.GetSelectedWaveSource(cboWaveSource);

		// Every other PocsagWaveDecoder in the registry is compared; the edited item is skipped by
		// reference, so re-applying its own unchanged source and rate is not reported as a
		// duplicate.
		foreach(SourceConfiguration i in demodWave.GetSourceRegistry().GetSources())
		{
			item = i as PocsagWaveDecoder;
			if(item == null || item == demodWaveItem)
				continue;

			// wenn gleiche Wavesource?
			if(i.GetDuration() == waveSource.Id)
			{
				// The rate being applied comes from the combo index, not from the edited item's
				// stored rate. Example: another item on the same source stored with Baud1200 while
				// index 1 is selected throws the second message, and the exception leaves EH_BtnOk
				// before anything is written.
				if(cboBaudRate.SelectedIndex == 0 && item.GetBaudRate() == PocsagWaveDecoder.BaudRate.Baud512)
					throw new BosMonException(ResourceStrings.GetString(1302175183));
				if(cboBaudRate.SelectedIndex == 1 && item.GetBaudRate() == PocsagWaveDecoder.BaudRate.Baud1200)
					throw new BosMonException(ResourceStrings.GetString(1302175110));
				if(cboBaudRate.SelectedIndex == 2 && item.GetBaudRate() == PocsagWaveDecoder.BaudRate.Baud2400)
					throw new BosMonException(ResourceStrings.GetString(1302174832));
			}
		}
	}

	// setzt den Index auf die aktuelle Baudrate
	private void SetBaudRateIndex()
	{
		// Called from EH_Load; any rate other than the three listed stops the load with an
		// internal exception instead of leaving the combo empty. SetMessageFunctionIndex works the
		// same way for the three functions.
		if(demodWaveItem.GetBaudRate() == PocsagWaveDecoder.BaudRate.Baud512)
			cboBaudRate.SelectedIndex = 0;
		else if(demodWaveItem.GetBaudRate() == PocsagWaveDecoder.BaudRate.Baud1200)
			cboBaudRate.SelectedIndex = 1;
		else if(demodWaveItem.GetBaudRate() == PocsagWaveDecoder.BaudRate.Baud2400)
			cboBaudRate.SelectedIndex = 2;
		else
			throw new BosMonInternalException(ResourceStrings.GetString(1302174960));
	}

	// setzt den Index auf die aktuelle Funktion
	private void SetMessageFunctionIndex()
	{
		if(demodWaveItem.GetMessageFunction() == PocsagWaveDecoder.MessageFunction.Numeric)
			cboMessageFunction.SelectedIndex = 0;
		else if(demodWaveItem.GetMessageFunction() == PocsagWaveDecoder.MessageFunction.Alpha)
			cboMessageFunction.SelectedIndex = 1;
		else if(demodWaveItem.GetMessageFunction() == PocsagWaveDecoder.MessageFunction.Auto)
			cboMessageFunction.SelectedIndex = 2;
		else
			throw new BosMonInternalException(ResourceStrings.GetString(1302174875));
	}

	#region EventHandler

	private void EH_Load(object sender, EventArgs e)
	{
		// The helper receives the available sources together with the item's stored source Id from
		// GetDuration, which is the value UpdateDemodWaveParameters writes back with SetDuration.
		WaveSourceComboHelper.FillWaveSources(cboWaveSource, demodWave.GetWaveEventProcessor().WaveSources, demodWaveItem.GetDuration());
		// Setting SelectedIndex here and below fires the change handlers; the final line of
		// EH_Load undoes their effect on sldValueChanged.
		SetBaudRateIndex();

		// falls der Threshold außer Bereich liegt, wird die Trackbar auf den Grenzwert gesetzt
		int sldValue = demodWaveItem.GetSignalThreshold() - 1000;
		// A stored threshold outside 900..1100 is clamped onto the trackbar, e.g. 1250 shows as
		// 100. The clamped value differs from the stored one, so the dialog starts out as changed
		// and OK writes the clamped value back.
		bool error = (sldValue < this.sldThreshold.Minimum || sldValue > this.sldThreshold.Maximum);

		// Clamping is needed because the trackbar rejects values outside its range. Example: a
		// stored 880 gives -120, Max(-120, -100) is -100 and Min(-100, 100) stays -100, so the
		// trackbar shows -100 and error is true.
		DispFixedThresold(Math.Min(Math.Max(sldValue, this.sldThreshold.Minimum), this.sldThreshold.Maximum));

		SetMessageFunctionIndex();
		chkErrorCorrection.Checked = demodWaveItem.GetErrorCorrection();
		chkTelegramGrouping.Checked	= telegramGroupingConfiguration.Enabled;
		chkRangeAlarm.Checked		= rangeAlarmConfiguration.Enabled;
		chkRawCharacters.Checked = demodWaveItem.GetRawCharacters();
		lblSuccessCount.Text = demodWaveItem.GetSuccessCount().ToString();
		lblErrorCount.Text = demodWaveItem.GetErrorCount().ToString();
		// A checked box means the squelch is off. When this changes the state,
		// EH_FixedThresholdChanged also enables or disables the threshold panel; when the value
		// stays false, the designer's disabled panel remains.
		chkFixedThreshold.Checked = !demodWaveItem.GetSquelchEnabled();

		// The signal level is only read, and the one-second refresh only started, while the item
		// is active.
		if(demodWaveItem.IsActive())
		{
			// Uses the same resource format string as EH_RefreshValues, so the first value and the
			// refreshed values look alike.
			lblCurrentValue.Text = demodWaveItem.ReadSignalLevel().ToString(ResourceStrings.GetString(1302174908));
			tmrUpdate.Start();
		}

		// This must stay the last step of loading. Setting the combo indexes, check boxes and
		// threshold text above fires the change handlers, which all set sldValueChanged; this line
		// overwrites that so only a clamped threshold counts as a change.
		sldValueChanged = error;
	}

	// Cancel-Button
	private void EH_BtnNo(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
		Close();
	}

	// Trackbar bewegt
	/// <summary>Shows a threshold offset (-100..100 around 1000) on the trackbar and in the read-only text box.</summary>
	private void DispFixedThresold(int value)
	{
		// TrackBar.Value throws ArgumentOutOfRangeException outside -100..100, so every caller
		// must pass a value already in range, as EH_Load does by clamping and EH_Scroll does by
		// reading the trackbar itself.
		sldThreshold.Value = value;
		// Setting the text fires EH_ThresholdValueChanged; UpdateDemodWaveParameters later parses
		// this text, so it must always hold the plain integer written here.
		txtThreshold.Text = value.ToString();
	}

	/// <summary>
	/// Raised only by user movement of the trackbar, not by the programmatic Value assignment in
	/// DispFixedThresold.
	/// </summary>
	private void EH_Scroll(object sender, EventArgs e)
	{
		sldValueChanged = true;
		DispFixedThresold(sldThreshold.Value);
	}

	// Reset-Button
	private void EH_BtnReset(object sender, EventArgs e)
	{
	}

	// OK-Button
	private void EH_BtnOk(object sender, EventArgs e)
	{
		// At least one wave source must be selected, because UpdateDemodWaveParameters and
		// CheckForDoubleConfig read the selected source.
		if(cboWaveSource.SelectedIndex < 0)
			throw new System.Exception(ResourceStrings.GetString(1302175419));

		// Runs before the change check, so a duplicate source and rate blocks OK even when nothing
		// was edited.
		CheckForDoubleConfig();

		// Without any change, OK leaves the item untouched and returns Ignore, so the caller can
		// tell "nothing to apply" apart from OK and Cancel.
		if(sldValueChanged)
		{
			string message;
			// The grouping and range alarm configurations are only checked when their check box is
			// on; a disabled, incomplete configuration does not block OK.
			if(chkTelegramGrouping.Checked && !TelegramGroupingManager.CheckConfiguration(demodWaveItem.GetGroupingConfiguration(), out message))
			{
				// The manager's message is appended to the resource text, so the user sees why the
				// enabled grouping configuration was rejected.
				throw new System.Exception(ResourceStrings.GetString(1302174889) + message);
			}

			string errorMessage;
			if(chkRangeAlarm.Checked && !RangeAlarmManager.CheckConfiguration(demodWaveItem.GetRangeAlarmConfiguration(), out errorMessage))
			{
				throw new System.Exception(ResourceStrings.GetString(1302168394) + errorMessage);
			}

			// Validation has to come first: an exception above leaves the item as it was and the
			// dialog open, because DialogResult is only set after these checks pass.
			UpdateDemodWaveParameters();
			DialogResult = DialogResult.OK;
		}
		else
			DialogResult = DialogResult.Ignore;
	}

	private void EH_BtnSldDown(object sender, EventArgs e)
	{
	}

	private void EH_BtnSldUp(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Also fires for every DispFixedThresold call, including the one in EH_Load, so the threshold
	/// text alone keeps the flag set until EH_Load overwrites it.
	/// </summary>
	private void EH_ThresholdValueChanged(object sender, EventArgs e)
	{
		sldValueChanged = true;
	}

	// einzelne Werte geändert
	private void EH_SettingChanged(object sender, EventArgs e)
	{
		// Wired to the error correction check box; like the other change handlers below, it only
		// marks the dialog as changed and leaves the item alone until OK.
		sldValueChanged = true;
	}

	private void EH_MessageFunctionChanged(object sender, EventArgs e)
	{
		sldValueChanged = true;
	}

	private void EH_TelegramGroupingChanged(object sender, EventArgs e)
	{
		sldValueChanged = true;
		// The configure button is usable only while its check box is on. When EH_Load checks the
		// box, this enables the button; when the box stays unchecked, no event fires and the
		// designer's disabled state remains.
		btnTelegramGroupingConfigure.Enabled = chkTelegramGrouping.Checked;
	}

	private void EH_RangeAlarmChanged(object sender, EventArgs e)
	{
		sldValueChanged = true;
		btnRangeAlarmConfigure.Enabled = chkRangeAlarm.Checked;
	}

	// Config für das Telegram-Grouping
	private void EH_BtnTelegramGroupingConfiguration(object sender, EventArgs e)
	{
		// The dialog is given the item's own configuration object, so OK in the sub-dialog changes
		// the item at once, before this dialog's OK.
		using(TelegramGroupingDlg dlg = new TelegramGroupingDlg(demodWaveItem.GetGroupingConfiguration()))
		{
			// Only OK in the sub-dialog counts. Both flags are set, so this dialog's OK applies
			// the settings and closing by Cancel still reports OK.
			if(dlg.ShowDialog() == DialogResult.OK)
				sldValueChanged = doDispFixedThreshold = true;
		}
	}

	// Config für den RangeAlarm
	private void EH_BtnRangeAlarmConfiguration(object sender, EventArgs e)
	{
		using(RangeAlarmDlg dlg = new RangeAlarmDlg(demodWaveItem.GetRangeAlarmConfiguration()))
		{
			if(dlg.ShowDialog() == DialogResult.OK)
				sldValueChanged = doDispFixedThreshold = true;
		}
	}

	private void EH_SevereSettingChanged(object sender, System.EventArgs e)
	{
		sldValueChanged = true;
	}

	private void EH_BaudRateChanged(object sender, System.EventArgs e)
	{
		sldValueChanged = true;
	}

	// Alle Werte neu einlesen
	private void EH_RefreshValues(object sender, EventArgs e)
	{
		// Errors during a refresh tick are swallowed so that a failing read does not raise an
		// error once every second; the labels just keep their last values.
		try
		{
			// Any of these reads can fail; the catch below keeps the previous label texts.
			lblCurrentValue.Text = demodWaveItem.ReadSignalLevel().ToString(ResourceStrings.GetString(1302174908));
			lblSuccessCount.Text = demodWaveItem.GetSuccessCount().ToString();
			lblErrorCount.Text = demodWaveItem.GetErrorCount().ToString();
		}
		catch(System.Exception) {}
	}

	private void EH_FixedThresholdChanged(object sender, EventArgs e)
	{
		sldValueChanged = true;
		// The trackbar and text box can only be used while a fixed threshold is selected.
		pnlFixedThreshold.Enabled = chkFixedThreshold.Checked;
	}

	private void EH_Closing(object sender, FormClosingEventArgs e)
	{
		try
		{
			// Stopping a timer that was never started, as for an inactive item, has no effect; any
			// failure is shown instead of blocking the close.
			tmrUpdate.Stop();
		}
		catch(System.Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}

		// The sub-dialogs edit the item's grouping and range alarm configurations directly, so
		// those edits have already taken effect. Unless the caller asked for the result to be left
		// alone, closing by Cancel is turned into OK to report that the item was changed.
		if(doDispFixedThreshold && !mustReturnValue &&
			DialogResult == DialogResult.Cancel)
			DialogResult = DialogResult.OK;
	}

	private void EH_WaveSourceChanged(object sender, EventArgs e)
	{
		sldValueChanged = true;
	}

	private void EH_BtnTest(object sender, System.EventArgs e)
	{
	}

	#endregion

	#region Dispose
	/// <summary>
	/// Bereinigt alle verwendeten Ressourcen.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		// Only the components container is released here, which also disposes tmrUpdate; the
		// controls themselves are handled by the base Form.
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Vom Windows Form Designer generierter Code
	/// <summary>
	/// Erforderliche Methode für die Designerunterstützung. 
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.pnlFixedThreshold = new System.Windows.Forms.Panel();
		this.lblSensitivity = new System.Windows.Forms.Label();
		this.txtThreshold = new System.Windows.Forms.TextBox();
		this.sldThreshold = new System.Windows.Forms.TrackBar();
		this.chkFixedThreshold = new System.Windows.Forms.CheckBox();
		this.btnSldDown = new System.Windows.Forms.Button();
		this.btnSldUp = new System.Windows.Forms.Button();
		this.cboMessageFunction = new System.Windows.Forms.ComboBox();
		this.cboBaudRate = new System.Windows.Forms.ComboBox();
		this.lblBaudRate = new System.Windows.Forms.Label();
		this.lblMessageFunction = new System.Windows.Forms.Label();
		this.chkErrorCorrection = new System.Windows.Forms.CheckBox();
		this.lblCurrentValue = new System.Windows.Forms.Label();
		this.lblCurrentValueCaption = new System.Windows.Forms.Label();
		this.btnOk = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.lblWaveSource = new System.Windows.Forms.Label();
		this.cboWaveSource = new System.Windows.Forms.ComboBox();
		this.btnReset = new System.Windows.Forms.Button();
		this.btnTest = new System.Windows.Forms.Button();
		this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
		this.chkTelegramGrouping = new System.Windows.Forms.CheckBox();
		this.chkRangeAlarm = new System.Windows.Forms.CheckBox();
		this.btnTelegramGroupingConfigure = new System.Windows.Forms.Button();
		this.btnRangeAlarmConfigure = new System.Windows.Forms.Button();
		this.chkRawCharacters = new System.Windows.Forms.CheckBox();
		this.lblErrorCountCaption = new System.Windows.Forms.Label();
		this.lblSuccessCountCaption = new System.Windows.Forms.Label();
		this.lblErrorCount = new System.Windows.Forms.Label();
		this.lblSuccessCount = new System.Windows.Forms.Label();
		this.pnlServeWaveSource = new BosMon.Gui.BosMonSectionBox();
		this.groupBox1 = new System.Windows.Forms.GroupBox();
		this.groupBox2 = new System.Windows.Forms.GroupBox();
		this.pnlMasseurements = new BosMon.Gui.BosMonSectionBox();
		this.pnlFixedThreshold.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.sldThreshold)).BeginInit();
		this.pnlServeWaveSource.ContentsPanel.SuspendLayout();
		this.pnlServeWaveSource.SuspendLayout();
		this.groupBox1.SuspendLayout();
		this.groupBox2.SuspendLayout();
		this.pnlMasseurements.ContentsPanel.SuspendLayout();
		this.pnlMasseurements.SuspendLayout();
		this.SuspendLayout();
		// 
		// pnlFixedThreshold
		// 
		this.pnlFixedThreshold.Controls.Add(this.lblSensitivity);
		this.pnlFixedThreshold.Controls.Add(this.txtThreshold);
		this.pnlFixedThreshold.Controls.Add(this.sldThreshold);
		this.pnlFixedThreshold.Enabled = false;
		this.pnlFixedThreshold.Location = new System.Drawing.Point(25, 138);
		this.pnlFixedThreshold.Name = ResourceStrings.GetString(1302168416);
		this.pnlFixedThreshold.Size = new System.Drawing.Size(346, 49);
		this.pnlFixedThreshold.TabIndex = 22;
		// 
		// lblSensitivity
		// 
		this.lblSensitivity.AutoSize = true;
		this.lblSensitivity.Location = new System.Drawing.Point(3, 15);
		this.lblSensitivity.Name = ResourceStrings.GetString(1302174421);
		this.lblSensitivity.Size = new System.Drawing.Size(93, 13);
		this.lblSensitivity.TabIndex = 10;
		this.lblSensitivity.Text = ResourceStrings.GetString(1302168333);
		// 
		// txtThreshold
		// 
		this.txtThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.txtThreshold.Location = new System.Drawing.Point(301, 12);
		this.txtThreshold.Name = ResourceStrings.GetString(1302168373);
		this.txtThreshold.ReadOnly = true;
		this.txtThreshold.Size = new System.Drawing.Size(40, 20);
		this.txtThreshold.TabIndex = 12;
		this.txtThreshold.TextChanged += new System.EventHandler(this.EH_ThresholdValueChanged);
		// 
		// sldThreshold
		// 
		this.sldThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.sldThreshold.Location = new System.Drawing.Point(95, 2);
		this.sldThreshold.Maximum = 100;
		this.sldThreshold.Minimum = -100;
		this.sldThreshold.Name = ResourceStrings.GetString(1302168357);
		this.sldThreshold.Size = new System.Drawing.Size(200, 45);
		this.sldThreshold.TabIndex = 11;
		this.sldThreshold.TickFrequency = 20;
		this.sldThreshold.TickStyle = System.Windows.Forms.TickStyle.Both;
		this.sldThreshold.Scroll += new System.EventHandler(this.EH_Scroll);
		// 
		// chkFixedThreshold
		// 
		this.chkFixedThreshold.AutoSize = true;
		this.chkFixedThreshold.Location = new System.Drawing.Point(8, 113);
		this.chkFixedThreshold.Name = ResourceStrings.GetString(1302168521);
		this.chkFixedThreshold.Size = new System.Drawing.Size(161, 17);
		this.chkFixedThreshold.TabIndex = 20;
		this.chkFixedThreshold.Text = ResourceStrings.GetString(1302168574);
		this.chkFixedThreshold.UseVisualStyleBackColor = true;
		this.chkFixedThreshold.CheckedChanged += new System.EventHandler(this.EH_FixedThresholdChanged);
		// 
		// btnSldDown
		// 
		this.btnSldDown.Location = new System.Drawing.Point(300, 18);
		this.btnSldDown.Name = ResourceStrings.GetString(1302168467);
		this.btnSldDown.Size = new System.Drawing.Size(20, 23);
		this.btnSldDown.TabIndex = 19;
		this.btnSldDown.Text = ResourceStrings.GetString(1302168510);
		this.btnSldDown.UseVisualStyleBackColor = true;
		this.btnSldDown.Visible = false;
		this.btnSldDown.Click += new System.EventHandler(this.EH_BtnSldDown);
		// 
		// btnSldUp
		// 
		this.btnSldUp.Location = new System.Drawing.Point(300, 48);
		this.btnSldUp.Name = ResourceStrings.GetString(1302168502);
		this.btnSldUp.Size = new System.Drawing.Size(20, 23);
		this.btnSldUp.TabIndex = 18;
		this.btnSldUp.Text = ResourceStrings.GetString(1302168510);
		this.btnSldUp.UseVisualStyleBackColor = true;
		this.btnSldUp.Visible = false;
		this.btnSldUp.Click += new System.EventHandler(this.EH_BtnSldUp);
		// 
		// cboMessageFunction
		// 
		this.cboMessageFunction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cboMessageFunction.FormattingEnabled = true;
		this.cboMessageFunction.Items.AddRange(new object[] {
            ResourceStrings.GetString(1302168155),
            ResourceStrings.GetString(1302168148),
            ResourceStrings.GetString(1302168143)});
		this.cboMessageFunction.Location = new System.Drawing.Point(145, 50);
		this.cboMessageFunction.Name = ResourceStrings.GetString(1302168184);
		this.cboMessageFunction.Size = new System.Drawing.Size(149, 21);
		this.cboMessageFunction.TabIndex = 8;
		this.cboMessageFunction.SelectedIndexChanged += new System.EventHandler(this.EH_MessageFunctionChanged);
		// 
		// cboBaudRate
		// 
		this.cboBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cboBaudRate.FormattingEnabled = true;
		this.cboBaudRate.Items.AddRange(new object[] {
            ResourceStrings.GetString(1302168174),
            ResourceStrings.GetString(1302168088),
            ResourceStrings.GetString(1302168085)});
		this.cboBaudRate.Location = new System.Drawing.Point(145, 18);
		this.cboBaudRate.Name = ResourceStrings.GetString(1302168078);
		this.cboBaudRate.Size = new System.Drawing.Size(149, 21);
		this.cboBaudRate.TabIndex = 6;
		this.cboBaudRate.SelectedIndexChanged += new System.EventHandler(this.EH_BaudRateChanged);
		// 
		// lblBaudRate
		// 
		this.lblBaudRate.AutoSize = true;
		this.lblBaudRate.Location = new System.Drawing.Point(78, 23);
		this.lblBaudRate.Name = ResourceStrings.GetString(1302174026);
		this.lblBaudRate.Size = new System.Drawing.Size(53, 13);
		this.lblBaudRate.TabIndex = 5;
		this.lblBaudRate.Text = ResourceStrings.GetString(1302168114);
		// 
		// lblMessageFunction
		// 
		this.lblMessageFunction.AutoSize = true;
		this.lblMessageFunction.Location = new System.Drawing.Point(5, 53);
		this.lblMessageFunction.Name = ResourceStrings.GetString(1302174218);
		this.lblMessageFunction.Size = new System.Drawing.Size(116, 13);
		this.lblMessageFunction.TabIndex = 7;
		this.lblMessageFunction.Text = ResourceStrings.GetString(1302168098);
		// 
		// chkErrorCorrection
		// 
		this.chkErrorCorrection.AutoSize = true;
		this.chkErrorCorrection.Location = new System.Drawing.Point(8, 88);
		this.chkErrorCorrection.Name = ResourceStrings.GetString(1302168256);
		this.chkErrorCorrection.Size = new System.Drawing.Size(175, 17);
		this.chkErrorCorrection.TabIndex = 9;
		this.chkErrorCorrection.Text = ResourceStrings.GetString(1302168303);
		this.chkErrorCorrection.UseVisualStyleBackColor = true;
		this.chkErrorCorrection.CheckedChanged += new System.EventHandler(this.EH_SettingChanged);
		// 
		// lblCurrentValue
		// 
		this.lblCurrentValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lblCurrentValue.Location = new System.Drawing.Point(231, 7);
		this.lblCurrentValue.Name = ResourceStrings.GetString(1302168195);
		this.lblCurrentValue.Size = new System.Drawing.Size(61, 21);
		this.lblCurrentValue.TabIndex = 24;
		this.lblCurrentValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// lblCurrentValueCaption
		// 
		this.lblCurrentValueCaption.AutoSize = true;
		this.lblCurrentValueCaption.Location = new System.Drawing.Point(119, 11);
		this.lblCurrentValueCaption.Name = ResourceStrings.GetString(1302168247);
		this.lblCurrentValueCaption.Size = new System.Drawing.Size(94, 13);
		this.lblCurrentValueCaption.TabIndex = 23;
		this.lblCurrentValueCaption.Text = ResourceStrings.GetString(1302168226);
		// 
		// btnOk
		// 
		this.btnOk.Location = new System.Drawing.Point(236, 528);
		this.btnOk.Name = ResourceStrings.GetString(1302174363);
		this.btnOk.Size = new System.Drawing.Size(75, 23);
		this.btnOk.TabIndex = 20;
		this.btnOk.Text = ResourceStrings.GetString(1302174359);
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new System.EventHandler(this.EH_BtnOk);
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(317, 528);
		this.btnCancel.Name = ResourceStrings.GetString(1302174350);
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 21;
		this.btnCancel.Text = ResourceStrings.GetString(1302174398);
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.EH_BtnNo);
		// 
		// lblWaveSource
		// 
		this.lblWaveSource.AutoSize = true;
		this.lblWaveSource.Location = new System.Drawing.Point(3, 17);
		this.lblWaveSource.Name = ResourceStrings.GetString(1302174449);
		this.lblWaveSource.Size = new System.Drawing.Size(69, 13);
		this.lblWaveSource.TabIndex = 2;
		this.lblWaveSource.Text = ResourceStrings.GetString(1302175059);
		// 
		// cboWaveSource
		// 
		this.cboWaveSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cboWaveSource.FormattingEnabled = true;
		this.cboWaveSource.Location = new System.Drawing.Point(85, 14);
		this.cboWaveSource.Name = ResourceStrings.GetString(1302175045);
		this.cboWaveSource.Size = new System.Drawing.Size(161, 21);
		this.cboWaveSource.TabIndex = 3;
		this.cboWaveSource.SelectedIndexChanged += new System.EventHandler(this.EH_WaveSourceChanged);
		// 
		// btnReset
		// 
		this.btnReset.Location = new System.Drawing.Point(177, 528);
		this.btnReset.Name = ResourceStrings.GetString(1302167885);
		this.btnReset.Size = new System.Drawing.Size(53, 23);
		this.btnReset.TabIndex = 17;
		this.btnReset.Text = ResourceStrings.GetString(1302167922);
		this.btnReset.UseVisualStyleBackColor = true;
		this.btnReset.Visible = false;
		this.btnReset.Click += new System.EventHandler(this.EH_BtnReset);
		// 
		// btnTest
		// 
		this.btnTest.Location = new System.Drawing.Point(118, 528);
		this.btnTest.Name = ResourceStrings.GetString(1302167916);
		this.btnTest.Size = new System.Drawing.Size(53, 23);
		this.btnTest.TabIndex = 12;
		this.btnTest.Text = ResourceStrings.GetString(1302167816);
		this.btnTest.UseVisualStyleBackColor = true;
		this.btnTest.Visible = false;
		this.btnTest.Click += new System.EventHandler(this.EH_BtnTest);
		// 
		// tmrUpdate
		// 
		this.tmrUpdate.Interval = 1000;
		this.tmrUpdate.Tick += new System.EventHandler(this.EH_RefreshValues);
		// 
		// chkTelegramGrouping
		// 
		this.chkTelegramGrouping.AutoSize = true;
		this.chkTelegramGrouping.Location = new System.Drawing.Point(8, 44);
		this.chkTelegramGrouping.Name = ResourceStrings.GetString(1302167810);
		this.chkTelegramGrouping.Size = new System.Drawing.Size(140, 17);
		this.chkTelegramGrouping.TabIndex = 22;
		this.chkTelegramGrouping.Text = ResourceStrings.GetString(1302173937);
		this.chkTelegramGrouping.UseVisualStyleBackColor = true;
		this.chkTelegramGrouping.CheckedChanged += new System.EventHandler(this.EH_TelegramGroupingChanged);
		// 
		// chkRangeAlarm
		// 
		this.chkRangeAlarm.AutoSize = true;
		this.chkRangeAlarm.Location = new System.Drawing.Point(8, 69);
		this.chkRangeAlarm.Name = ResourceStrings.GetString(1302173867);
		this.chkRangeAlarm.Size = new System.Drawing.Size(149, 17);
		this.chkRangeAlarm.TabIndex = 23;
		this.chkRangeAlarm.Text = ResourceStrings.GetString(1302175568);
		this.chkRangeAlarm.UseVisualStyleBackColor = true;
		this.chkRangeAlarm.CheckedChanged += new System.EventHandler(this.EH_RangeAlarmChanged);
		// 
		// btnTelegramGroupingConfigure
		// 
		this.btnTelegramGroupingConfigure.Enabled = false;
		this.btnTelegramGroupingConfigure.Location = new System.Drawing.Point(219, 40);
		this.btnTelegramGroupingConfigure.Name = ResourceStrings.GetString(1302175603);
		this.btnTelegramGroupingConfigure.Size = new System.Drawing.Size(78, 23);
		this.btnTelegramGroupingConfigure.TabIndex = 24;
		this.btnTelegramGroupingConfigure.Text = ResourceStrings.GetString(1302173831);
		this.btnTelegramGroupingConfigure.UseVisualStyleBackColor = true;
		this.btnTelegramGroupingConfigure.Click += new System.EventHandler(this.EH_BtnTelegramGroupingConfiguration);
		// 
		// btnRangeAlarmConfigure
		// 
		this.btnRangeAlarmConfigure.Enabled = false;
		this.btnRangeAlarmConfigure.Location = new System.Drawing.Point(219, 65);
		this.btnRangeAlarmConfigure.Name = ResourceStrings.GetString(1302173855);
		this.btnRangeAlarmConfigure.Size = new System.Drawing.Size(78, 23);
		this.btnRangeAlarmConfigure.TabIndex = 25;
		this.btnRangeAlarmConfigure.Text = ResourceStrings.GetString(1302173831);
		this.btnRangeAlarmConfigure.UseVisualStyleBackColor = true;
		this.btnRangeAlarmConfigure.Click += new System.EventHandler(this.EH_BtnRangeAlarmConfiguration);
		// 
		// chkRawCharacters
		// 
		this.chkRawCharacters.AutoSize = true;
		this.chkRawCharacters.Location = new System.Drawing.Point(8, 19);
		this.chkRawCharacters.Name = ResourceStrings.GetString(1302167851);
		this.chkRawCharacters.Size = new System.Drawing.Size(230, 17);
		this.chkRawCharacters.TabIndex = 26;
		this.chkRawCharacters.Text = ResourceStrings.GetString(1302168011);
		this.chkRawCharacters.UseVisualStyleBackColor = true;
		this.chkRawCharacters.CheckedChanged += new System.EventHandler(this.EH_SevereSettingChanged);
		// 
		// lblErrorCountCaption
		// 
		this.lblErrorCountCaption.AutoSize = true;
		this.lblErrorCountCaption.Location = new System.Drawing.Point(3, 62);
		this.lblErrorCountCaption.Name = ResourceStrings.GetString(1302167964);
		this.lblErrorCountCaption.Size = new System.Drawing.Size(189, 13);
		this.lblErrorCountCaption.TabIndex = 30;
		this.lblErrorCountCaption.Text = ResourceStrings.GetString(1302167947);
		// 
		// lblSuccessCountCaption
		// 
		this.lblSuccessCountCaption.AutoSize = true;
		this.lblSuccessCountCaption.Location = new System.Drawing.Point(38, 40);
		this.lblSuccessCountCaption.Name = ResourceStrings.GetString(1302167973);
		this.lblSuccessCountCaption.Size = new System.Drawing.Size(160, 13);
		this.lblSuccessCountCaption.TabIndex = 29;
		this.lblSuccessCountCaption.Text = ResourceStrings.GetString(1302167632);
		// 
		// lblErrorCount
		// 
		this.lblErrorCount.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lblErrorCount.Location = new System.Drawing.Point(231, 62);
		this.lblErrorCount.Name = ResourceStrings.GetString(1302167668);
		this.lblErrorCount.Size = new System.Drawing.Size(61, 21);
		this.lblErrorCount.TabIndex = 27;
		this.lblErrorCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// lblSuccessCount
		// 
		this.lblSuccessCount.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lblSuccessCount.Location = new System.Drawing.Point(231, 36);
		this.lblSuccessCount.Name = ResourceStrings.GetString(1302167575);
		this.lblSuccessCount.Size = new System.Drawing.Size(61, 21);
		this.lblSuccessCount.TabIndex = 26;
		this.lblSuccessCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// pnlServeWaveSource
		// 
		this.pnlServeWaveSource.BackColor = System.Drawing.SystemColors.Window;
		this.pnlServeWaveSource.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		// 
		// pnlServeWaveSource.ContentsPanel
		// 
		this.pnlServeWaveSource.ContentsPanel.Controls.Add(this.groupBox1);
		this.pnlServeWaveSource.ContentsPanel.Controls.Add(this.groupBox2);
		this.pnlServeWaveSource.ContentsPanel.Controls.Add(this.lblWaveSource);
		this.pnlServeWaveSource.ContentsPanel.Controls.Add(this.cboWaveSource);
		this.pnlServeWaveSource.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnlServeWaveSource.ContentsPanel.Enabled = true;
		this.pnlServeWaveSource.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.pnlServeWaveSource.ContentsPanel.Name = ResourceStrings.GetString(1302174015);
		this.pnlServeWaveSource.ContentsPanel.Size = new System.Drawing.Size(386, 364);
		this.pnlServeWaveSource.ContentsPanel.TabIndex = 3;
		this.pnlServeWaveSource.ContentsPanel.Visible = true;
		this.pnlServeWaveSource.Location = new System.Drawing.Point(3, 3);
		this.pnlServeWaveSource.Name = ResourceStrings.GetString(1302173984);
		this.pnlServeWaveSource.Size = new System.Drawing.Size(388, 394);
		this.pnlServeWaveSource.TabIndex = 28;
		this.pnlServeWaveSource.Title = ResourceStrings.GetString(1302174166);
		// 
		// groupBox1
		// 
		this.groupBox1.Controls.Add(this.chkRawCharacters);
		this.groupBox1.Controls.Add(this.chkTelegramGrouping);
		this.groupBox1.Controls.Add(this.chkRangeAlarm);
		this.groupBox1.Controls.Add(this.btnTelegramGroupingConfigure);
		this.groupBox1.Controls.Add(this.btnRangeAlarmConfigure);
		this.groupBox1.Location = new System.Drawing.Point(6, 259);
		this.groupBox1.Name = ResourceStrings.GetString(1302167604);
		this.groupBox1.Size = new System.Drawing.Size(377, 100);
		this.groupBox1.TabIndex = 33;
		this.groupBox1.TabStop = false;
		this.groupBox1.Text = ResourceStrings.GetString(1302175275);
		// 
		// groupBox2
		// 
		this.groupBox2.Controls.Add(this.pnlFixedThreshold);
		this.groupBox2.Controls.Add(this.lblBaudRate);
		this.groupBox2.Controls.Add(this.lblMessageFunction);
		this.groupBox2.Controls.Add(this.cboBaudRate);
		this.groupBox2.Controls.Add(this.btnSldUp);
		this.groupBox2.Controls.Add(this.btnSldDown);
		this.groupBox2.Controls.Add(this.chkFixedThreshold);
		this.groupBox2.Controls.Add(this.cboMessageFunction);
		this.groupBox2.Controls.Add(this.chkErrorCorrection);
		this.groupBox2.Location = new System.Drawing.Point(6, 52);
		this.groupBox2.Name = ResourceStrings.GetString(1302167588);
		this.groupBox2.Size = new System.Drawing.Size(377, 200);
		this.groupBox2.TabIndex = 32;
		this.groupBox2.TabStop = false;
		this.groupBox2.Text = ResourceStrings.GetString(1302167764);
		// 
		// pnlMasseurements
		// 
		this.pnlMasseurements.BackColor = System.Drawing.SystemColors.Window;
		this.pnlMasseurements.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		// 
		// pnlMasseurements.ContentsPanel
		// 
		this.pnlMasseurements.ContentsPanel.Controls.Add(this.lblErrorCountCaption);
		this.pnlMasseurements.ContentsPanel.Controls.Add(this.lblCurrentValueCaption);
		this.pnlMasseurements.ContentsPanel.Controls.Add(this.lblSuccessCountCaption);
		this.pnlMasseurements.ContentsPanel.Controls.Add(this.lblCurrentValue);
		this.pnlMasseurements.ContentsPanel.Controls.Add(this.lblErrorCount);
		this.pnlMasseurements.ContentsPanel.Controls.Add(this.lblSuccessCount);
		this.pnlMasseurements.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnlMasseurements.ContentsPanel.Enabled = true;
		this.pnlMasseurements.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.pnlMasseurements.ContentsPanel.Name = ResourceStrings.GetString(1302174015);
		this.pnlMasseurements.ContentsPanel.Size = new System.Drawing.Size(386, 90);
		this.pnlMasseurements.ContentsPanel.TabIndex = 3;
		this.pnlMasseurements.ContentsPanel.Visible = true;
		this.pnlMasseurements.Location = new System.Drawing.Point(4, 402);
		this.pnlMasseurements.Name = ResourceStrings.GetString(1302167807);
		this.pnlMasseurements.Size = new System.Drawing.Size(388, 120);
		this.pnlMasseurements.TabIndex = 31;
		this.pnlMasseurements.Title = ResourceStrings.GetString(1302167781);
		// 
		// WaveSourceSettingsDialog
		// 
		this.AcceptButton = this.btnOk;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(394, 563);
		this.Controls.Add(this.pnlMasseurements);
		this.Controls.Add(this.pnlServeWaveSource);
		this.Controls.Add(this.btnReset);
		this.Controls.Add(this.btnTest);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnOk);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = ResourceStrings.GetString(1302167689);
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = ResourceStrings.GetString(1302167733);
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EH_Closing);
		this.Load += new System.EventHandler(this.EH_Load);
		this.pnlFixedThreshold.ResumeLayout(false);
		this.pnlFixedThreshold.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.sldThreshold)).EndInit();
		this.pnlServeWaveSource.ContentsPanel.ResumeLayout(false);
		this.pnlServeWaveSource.ContentsPanel.PerformLayout();
		this.pnlServeWaveSource.ResumeLayout(false);
		this.groupBox1.ResumeLayout(false);
		this.groupBox1.PerformLayout();
		this.groupBox2.ResumeLayout(false);
		this.groupBox2.PerformLayout();
		this.pnlMasseurements.ContentsPanel.ResumeLayout(false);
		this.pnlMasseurements.ContentsPanel.PerformLayout();
		this.pnlMasseurements.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion
}
