/*
 * Edits a BosMonActionSettings object in place through a fixed-size modal WinForms dialog. The
 * constructor stores the settings object and builds the controls. On Load, UpdateEditControls
 * copies each setting into a checkbox or combo box and the modified flag is cleared. OK copies the
 * controls back through UpdateConfigFromControls and closes with DialogResult.OK, while Cancel
 * closes without writing anything. Helper pairs convert perspective IDs, window states and
 * interval seconds to combo indexes and back. Change handlers set the modified flag, enable combos
 * from their checkboxes, and keep the second interval combo at or below the first.
 */
using System;
using System.Windows.Forms;

using BosMon.Exceptions;
using BosMon.Gui;

/// <summary>
/// Dialog nastavení akce.
/// </summary>
internal sealed class SettingsDialog : Form
{
	/// <summary>
	/// Shared by the load and save paths; it is written only when OK is pressed.
	/// </summary>
	private BosMonActionSettings m_Config;
	/// <summary>
	/// Set by every change handler and cleared after Load, so that filling the controls from the
	/// settings does not count as an edit.
	/// </summary>
	private bool m_Modified;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.CheckBox rdbRegular;
	private System.Windows.Forms.Button btnOk;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.ComboBox cboRegularPerspective;
	private System.Windows.Forms.ComboBox cboRegularState;
	private System.Windows.Forms.CheckBox chkWithError;
	private System.Windows.Forms.CheckBox chkWithWarning;
	private System.Windows.Forms.ComboBox cboRegularInterval;
	private System.Windows.Forms.Label label5;
	private System.Windows.Forms.ComboBox cboNokPerspective;
	private System.Windows.Forms.ComboBox cboNokState;
	private System.Windows.Forms.CheckBox chkPrintSummaryAtEnd;
	private System.Windows.Forms.CheckBox chkPrintDemodulatedText;
	private System.Windows.Forms.CheckBox chkDeletedSummary;
	private System.Windows.Forms.ComboBox cboNokInterval7;
	private System.Windows.Forms.CheckBox chkWithoutErrorWarning;
	private System.Windows.Forms.CheckBox chkSeriesPreamble;
	private BosMon.Gui.BosMonSectionBox m_ConfigurationSectionNormalPages;
	private BosMon.Gui.BosMonSectionBox m_ConfigurationSectionErrorPages;

	/// <summary>
	/// Konstruktor.
	/// </summary>
	/// <param name="module">Poskytovatel akcí.</param>
	/// <param name="config">Nastavení akce.</param>
	public SettingsDialog(AlarmActionProvider module, BosMonActionSettings config)
	{
		// A null settings object is rejected before any controls are built, so later methods can
		// dereference it without checks.
		m_Config=config ?? throw new BosMonArgumentNullException("config");
		// Only builds the controls; they receive their values later, in the Load handler.
		InitializeComponent();
	}

	/// <summary>
	/// Naplní comboboxy perspektivami.
	/// </summary>
	/// <param name="cbo">Combobox k naplnění.</param>
	/// <param name="selectedPerspectiveID">ID vybrané perspektivy, která se má vybrat jako první.</param>
	private void FillPerspectives(ComboBox cbo, int selectedPerspectiveID)
	{
		// Stays -1 when no perspective matches the requested ID.
		int selectedItem=-1;
		using (new ComboBoxBeginEndUpdateHelper(cbo))
		{
			foreach (IPerspective perspective in BosMon.Instance.Host.GetPerspectives())
			{
				ComboBoxItem item=new ComboBoxItem(perspective.Title);
				item.Tag=perspective;

				// Items.Add returns the index of the new item, which is kept as the one to select.
				if (perspective.Id==selectedPerspectiveID)
					selectedItem=cbo.Items.Add(item);
				else
					cbo.Items.Add(item);
			}

			// A match at index 0, no match (-1), or a match further down (for example 2) all yield
			// a valid selection, index 0, 0 or 2; an empty perspective list leaves nothing
			// selected.
			if (cbo.Items.Count>0 && selectedItem<=0)
				cbo.SelectedIndex=0;
			else if (selectedItem>0)
				cbo.SelectedIndex=selectedItem;
		}
	}

	/// <summary>
	/// Vybere ID perspektivy z combo boxu.
	/// </summary>
	/// <param name="cbo">Combobox.</param>
	/// <returns>ID perspektivy.</returns>
	private int GetPerspectiveIdFromCombo(ComboBox cbo)
	{
		// Returns -1 when nothing is selected, for example when the host reported no perspectives.
		if (cbo.SelectedItem is ComboBoxItem item)
			return ((IPerspective)item.Tag).Id;
		else return -1;
	}

	/// <summary>
	/// Naplní combobox stavem okna.
	/// </summary>
	/// <param name="cbo">Combobox k naplnění.</param>
	/// <param name="state">Stav okna.</param>
	private void FillWindowState(ComboBox cbo, ExtendedWindowState state)
	{
		// Indexes follow the item order minimized, normal, maximized, fullscreen; any other state
		// leaves the current selection unchanged.
		switch (state)
		{
			case ExtendedWindowState.Minimized:
				cbo.SelectedIndex=0;
				break;

			case ExtendedWindowState.Normal:
				cbo.SelectedIndex=1;
				break;

			case ExtendedWindowState.Maximized:
				cbo.SelectedIndex=2;
				break;

			case ExtendedWindowState.FullScreen:
				cbo.SelectedIndex=3;
				break;
		}
	}

	/// <summary>
	/// Vybere ze comboboxu stav okna.
	/// </summary>
	/// <param name="cbo">Combobox.</param>
	/// <returns>Stav okna.</returns>
	private ExtendedWindowState GetWindowStateFromCombo(ComboBox cbo)
	{
		switch (cbo.SelectedIndex)
		{
			case 0:
				return ExtendedWindowState.Minimized;

			case 1:
				return ExtendedWindowState.Normal;

			case 2:
				return ExtendedWindowState.Maximized;

			case 3:
				return ExtendedWindowState.FullScreen;
		}

		// An index of -1 (nothing selected) falls back to Maximized.
		return ExtendedWindowState.Maximized;
	}

	/// <summary>
	/// Naplní interval do combo boxu.
	/// </summary>
	/// <param name="cbo">Combobox.</param>
	/// <param name="seconds">Interval v sekundách.</param>
	private void FillInterval(ComboBox cbo, int seconds)
	{
		// 5 min
		if (seconds<=5*60)
		{
			cbo.SelectedIndex=0;
			return;
		}

		// 10 min
		if (seconds<=10*60)
		{
			cbo.SelectedIndex=1;
			return;
		}

		// 30 min
		if (seconds<=30*60)
		{
			cbo.SelectedIndex=2;
			return;
		}

		// 60 min
		if (seconds<=60*60)
		{
			cbo.SelectedIndex=3;
			return;
		}

		// Thresholds round up to the next choice, so 400 s selects index 1 and is saved back as
		// 600 s; anything above an hour selects index 4, which GetInterval reads as 7200 s.
		cbo.SelectedIndex=4;
	}

	/// <summary>
	/// Vybere interval z combo boxu.
	/// </summary>
	/// <param name="cbo">Combo box.</param>
	/// <returns>Interval v sekundách.</returns>
	private int GetInterval(ComboBox cbo)
	{
		// The inverse of FillInterval, so the two must be changed together; with no selection (-1)
		// it returns 300 s.
		switch (cbo.SelectedIndex)
		{
			case 0:
				return 5*60;

			case 1:
				return 10*60;

			case 2:
				return 30*60;

			case 3:
				return 60*60;

			case 4:
				return 2*60*60;
		}

		return 5*60;
	}

	/// <summary>
	/// Aktualizuje editační prvky podle konfigurace.
	/// </summary>
	private void UpdateEditControls()
	{
		// Each checkbox here must get the same setting that UpdateConfigFromControls writes from
		// it, or OK would move values between settings.
		rdbRegular.Checked=m_Config.GetCallEnabled();

		chkWithError.Checked=m_Config.GetSound();
		chkWithWarning.Checked=m_Config.GetEmailEnabled();
		chkWithoutErrorWarning.Checked=m_Config.GetFlash();
		chkDeletedSummary.Checked=m_Config.GetReminderEnabled();

		chkPrintSummaryAtEnd.Checked=m_Config.GetPopup();
		chkPrintDemodulatedText.Checked=m_Config.GetSmsEnabled();
		chkSeriesPreamble.Checked=m_Config.GetVibrate();

		// The perspective IDs are stored in the values read by GetSnoozeCount and GetRepeatCount.
		FillPerspectives(cboRegularPerspective, m_Config.GetSnoozeCount());
		FillPerspectives(cboNokPerspective, m_Config.GetRepeatCount());

		FillWindowState(cboRegularState, m_Config.GetMainWindowState());
		FillWindowState(cboNokState, m_Config.GetAlarmWindowState());

		// Setting these indexes fires the interval handlers, so a loaded escalation value above
		// the regular interval also raises the regular combo.
		FillInterval(cboRegularInterval, m_Config.GetInterval());
		FillInterval(cboNokInterval7, m_Config.GetEscalationSeconds());
	}

	/// <summary>
	/// Provede kontrolu před tím, než je dalogové okno uzavřeno.
	/// </summary>
	/// <returns>true, pokud je vše v pořádku.</returns>
	private bool CheckBeforeClose()
	{
		// Always returns true, so OK never stops here.
		return true;
	}

	/// <summary>
	/// Aktualizuje konfiguraci z editačních prvků.
	/// </summary>
	private void UpdateConfigFromControls()
	{
		m_Config.SetCallEnabled(rdbRegular.Checked);

		m_Config.SetSound(chkWithError.Checked);
		m_Config.SetEmailEnabled(chkWithWarning.Checked);
		m_Config.SetFlash(chkWithoutErrorWarning.Checked);
		m_Config.SetReminderEnabled(chkDeletedSummary.Checked);

		m_Config.SetPopup(chkPrintSummaryAtEnd.Checked);
		m_Config.SetSmsEnabled(chkPrintDemodulatedText.Checked);
		m_Config.SetVibrate(chkSeriesPreamble.Checked);

		m_Config.SetSnoozeCount(GetPerspectiveIdFromCombo(cboRegularPerspective));
		m_Config.SetRepeatCount(GetPerspectiveIdFromCombo(cboNokPerspective));

		m_Config.SetMainWindowState(GetWindowStateFromCombo(cboRegularState));
		m_Config.SetAlarmWindowState(GetWindowStateFromCombo(cboNokState));

		m_Config.SetInterval(GetInterval(cboRegularInterval));
		m_Config.SetEscalationSeconds(GetInterval(cboNokInterval7));
	}

	private void OnbtnOk_Click(object sender, EventArgs e)
	{
		// A false result keeps the dialog open and leaves the settings untouched.
		if (!CheckBeforeClose())
			return;

		UpdateConfigFromControls();

		DialogResult=DialogResult.OK;
		Close();
	}

	private void OnbtnCancel_Click(object sender, EventArgs e)
	{
		// Nothing is copied back, so the settings keep their values from before the dialog opened.
		DialogResult=DialogResult.Cancel;
		Close();
	}

	private void OnrdbSignal_CheckedChanged(object sender, EventArgs e)
	{
		m_Modified=true;
	}

	private void OnchkWithError_CheckedChanged(object sender, EventArgs e)
	{
		// The state combo can be edited only while its checkbox is checked.
		cboRegularState.Enabled=chkWithError.Checked;
		m_Modified=true;
	}

	private void OnchkPrintSummaryAtEnd_CheckedChanged(object sender, EventArgs e)
	{
		cboNokState.Enabled=chkPrintSummaryAtEnd.Checked;
		m_Modified=true;
	}

	private void OnchkPrintDemodulatedText_CheckedChanged(object sender, EventArgs e)
	{
		cboNokPerspective.Enabled=chkPrintDemodulatedText.Checked;
		m_Modified=true;
	}

	private void OncboRegularState_SelectedIndexChanged(object sender, EventArgs e)
	{
		m_Modified=true;
	}

	private void OncboDefaultPerspective_SelectedIndexChanged(object sender, EventArgs e)
	{
		m_Modified=true;
	}

	private void OncboRegularInterval_SelectedIndexChanged(object sender, EventArgs e)
	{
		int interval=GetInterval(cboRegularInterval);
		int interval1=GetInterval(cboNokInterval7);
		// Keeps the second interval at or below this one; if the second combo has no selection, it
		// reads as 300 s, which never exceeds any choice.
		if (interval1>interval)
			FillInterval(cboNokInterval7, interval);

		m_Modified=true;
	}

	private void OncboScanningState_SelectedIndexChanged(object sender, EventArgs e)
	{
		m_Modified=true;
	}

	private void OncboNokInterval7_SelectedIndexChanged(object sender, EventArgs e)
	{
		int interval=GetInterval(cboNokInterval7);
		// For example, regular at 600 s and this combo moved to 3600 s sets regular to index 3.
		// Regular's own handler then sees equal values and stops, so the two handlers do not
		// recurse.
		if (interval>GetInterval(cboRegularInterval))
			FillInterval(cboRegularInterval, interval);

		m_Modified=true;
	}

	private void OnchkWithWarning_CheckedChanged(object sender, EventArgs e)
	{
		cboRegularPerspective.Enabled=chkWithWarning.Checked;
		m_Modified=true;
	}

	private void OncboExportPerspective_SelectedIndexChanged(object sender, EventArgs e)
	{
		m_Modified=true;
	}

	private void OnConfigurationForm_Load(object sender, EventArgs e)
	{
		UpdateEditControls();
		// Must follow UpdateEditControls, whose control updates fire the handlers that set the
		// flag.
		m_Modified=false;
	}

	protected override void Dispose(bool disposing)
	{
		// Designer components are released only on explicit disposal, not from a finalizer.
		if (disposing && (components!=null))
			components.Dispose();
		base.Dispose(disposing);
	}

	/// <summary>
	/// Inicializace komponent
	/// </summary>
	private void InitializeComponent()
	{
		rdbRegular = new System.Windows.Forms.CheckBox();
		chkWithoutErrorWarning = new System.Windows.Forms.CheckBox();
		cboNokInterval7 = new System.Windows.Forms.ComboBox();
		cboRegularPerspective = new System.Windows.Forms.ComboBox();
		cboRegularState = new System.Windows.Forms.ComboBox();
		chkWithError = new System.Windows.Forms.CheckBox();
		chkWithWarning = new System.Windows.Forms.CheckBox();
		btnOk = new System.Windows.Forms.Button();
		btnCancel = new System.Windows.Forms.Button();
		chkSeriesPreamble = new System.Windows.Forms.CheckBox();
		cboRegularInterval = new System.Windows.Forms.ComboBox();
		label5 = new System.Windows.Forms.Label();
		cboNokPerspective = new System.Windows.Forms.ComboBox();
		cboNokState = new System.Windows.Forms.ComboBox();
		chkPrintSummaryAtEnd = new System.Windows.Forms.CheckBox();
		chkPrintDemodulatedText = new System.Windows.Forms.CheckBox();
		chkDeletedSummary = new System.Windows.Forms.CheckBox();
		m_ConfigurationSectionNormalPages = new BosMon.Gui.BosMonSectionBox();
		m_ConfigurationSectionErrorPages = new BosMon.Gui.BosMonSectionBox();
		m_ConfigurationSectionNormalPages.ContentsPanel.SuspendLayout();
		m_ConfigurationSectionNormalPages.SuspendLayout();
		m_ConfigurationSectionErrorPages.ContentsPanel.SuspendLayout();
		m_ConfigurationSectionErrorPages.SuspendLayout();
		SuspendLayout();
		// 
		// rdbRegular
		// 
		rdbRegular.AutoSize = true;
		rdbRegular.Location = new System.Drawing.Point(3, 8);
		rdbRegular.Name = "rdbRegular";
		rdbRegular.Size = new System.Drawing.Size(220, 19);
		rdbRegular.TabIndex = 50;
		rdbRegular.Text = "periodicky podle počtu";
		rdbRegular.UseVisualStyleBackColor = true;
		rdbRegular.CheckedChanged += OnrdbSignal_CheckedChanged;
		// 
		// chkWithoutErrorWarning
		// 
		chkWithoutErrorWarning.AutoSize = true;
		chkWithoutErrorWarning.Location = new System.Drawing.Point(3, 86);
		chkWithoutErrorWarning.Name = "chkWithoutErrorWarning";
		chkWithoutErrorWarning.Size = new System.Drawing.Size(199, 19);
		chkWithoutErrorWarning.TabIndex = 56;
		chkWithoutErrorWarning.Text = "bez chyby nebo upozornění";
		chkWithoutErrorWarning.UseVisualStyleBackColor = true;
		// 
		// cboNokInterval7
		// 
		cboNokInterval7.DropDownStyle = ComboBoxStyle.DropDownList;
		cboNokInterval7.FormattingEnabled = true;
		cboNokInterval7.Items.AddRange(new object[] { "\"2 s\"", "\"4 s\"", "\"6 s\"", "\"8 s", "\"10 s\"" });
		cboNokInterval7.Location = new System.Drawing.Point(226, 6);
		cboNokInterval7.Name = "cboNokInterval7";
		cboNokInterval7.Size = new System.Drawing.Size(131, 21);
		cboNokInterval7.TabIndex = 55;
		cboNokInterval7.SelectedIndexChanged += OncboNokInterval7_SelectedIndexChanged;
		// 
		// cboRegularPerspective
		// 
		cboRegularPerspective.DropDownStyle = ComboBoxStyle.DropDownList;
		cboRegularPerspective.Enabled = false;
		cboRegularPerspective.FormattingEnabled = true;
		cboRegularPerspective.Location = new System.Drawing.Point(226, 60);
		cboRegularPerspective.Name = "cboRegularPerspective";
		cboRegularPerspective.Size = new System.Drawing.Size(168, 21);
		cboRegularPerspective.TabIndex = 54;
		cboRegularPerspective.SelectedIndexChanged += OncboDefaultPerspective_SelectedIndexChanged;
		// 
		// cboRegularState
		// 
		cboRegularState.DropDownStyle = ComboBoxStyle.DropDownList;
		cboRegularState.Enabled = false;
		cboRegularState.FormattingEnabled = true;
		cboRegularState.Items.AddRange(new object[] { "minimized", "normal", "maximized", "fullscreen" });
		cboRegularState.Location = new System.Drawing.Point(226, 33);
		cboRegularState.Name = "cboRegularState";
		cboRegularState.Size = new System.Drawing.Size(168, 21);
		cboRegularState.TabIndex = 53;
		cboRegularState.SelectedIndexChanged += OncboRegularState_SelectedIndexChanged;
		// 
		// chkWithError
		// 
		chkWithError.AutoSize = true;
		chkWithError.Location = new System.Drawing.Point(3, 34);
		chkWithError.Name = "chkWithError";
		chkWithError.Size = new System.Drawing.Size(122, 19);
		chkWithError.TabIndex = 52;
		chkWithError.Text = "s chybami";
		chkWithError.UseVisualStyleBackColor = true;
		chkWithError.CheckedChanged += OnchkWithError_CheckedChanged;
		// 
		// chkWithWarning
		// 
		chkWithWarning.AutoSize = true;
		chkWithWarning.Location = new System.Drawing.Point(3, 61);
		chkWithWarning.Name = "chkWithWarning";
		chkWithWarning.Size = new System.Drawing.Size(150, 19);
		chkWithWarning.TabIndex = 51;
		chkWithWarning.Text = "s upozorněním";
		chkWithWarning.UseVisualStyleBackColor = true;
		chkWithWarning.CheckedChanged += OnchkWithWarning_CheckedChanged;
		// 
		// btnOk
		// 
		btnOk.Location = new System.Drawing.Point(280, 347);
		btnOk.Name = "btnOk";
		btnOk.Size = new System.Drawing.Size(75, 23);
		btnOk.TabIndex = 48;
		btnOk.Text = "OK";
		btnOk.UseVisualStyleBackColor = true;
		btnOk.Click += OnbtnOk_Click;
		// 
		// btnCancel
		// 
		btnCancel.DialogResult = DialogResult.Cancel;
		btnCancel.Location = new System.Drawing.Point(361, 347);
		btnCancel.Name = "btnCancel";
		btnCancel.Size = new System.Drawing.Size(75, 23);
		btnCancel.TabIndex = 49;
		btnCancel.Text = "Zavřít";
		btnCancel.UseVisualStyleBackColor = true;
		btnCancel.Click += OnbtnCancel_Click;
		// 
		// chkSeriesPreamble
		// 
		chkSeriesPreamble.AutoSize = true;
		chkSeriesPreamble.Location = new System.Drawing.Point(3, 118);
		chkSeriesPreamble.Name = "chkSeriesPreamble";
		chkSeriesPreamble.Size = new System.Drawing.Size(235, 19);
		chkSeriesPreamble.TabIndex = 57;
		chkSeriesPreamble.Text = "tisknout předěl série";
		chkSeriesPreamble.UseVisualStyleBackColor = true;
		// 
		// cboRegularInterval
		// 
		cboRegularInterval.DropDownStyle = ComboBoxStyle.DropDownList;
		cboRegularInterval.FormattingEnabled = true;
		cboRegularInterval.Items.AddRange(new object[] { "\"2 s\"", "\"4 s\"", "\"6 s\"", "\"8 s", "\"10 s\"" });
		cboRegularInterval.Location = new System.Drawing.Point(226, 7);
		cboRegularInterval.Name = "cboRegularInterval";
		cboRegularInterval.Size = new System.Drawing.Size(121, 21);
		cboRegularInterval.TabIndex = 61;
		cboRegularInterval.SelectedIndexChanged += OncboRegularInterval_SelectedIndexChanged;
		// 
		// label5
		// 
		label5.AutoSize = true;
		label5.Location = new System.Drawing.Point(0, 10);
		label5.Name = "label5";
		label5.Size = new System.Drawing.Size(39, 15);
		label5.TabIndex = 60;
		label5.Text = "Interval";
		// 
		// cboNokPerspective
		// 
		cboNokPerspective.DropDownStyle = ComboBoxStyle.DropDownList;
		cboNokPerspective.Enabled = false;
		cboNokPerspective.FormattingEnabled = true;
		cboNokPerspective.Location = new System.Drawing.Point(226, 93);
		cboNokPerspective.Name = "cboNokPerspective";
		cboNokPerspective.Size = new System.Drawing.Size(168, 21);
		cboNokPerspective.TabIndex = 59;
		cboNokPerspective.SelectedIndexChanged += OncboExportPerspective_SelectedIndexChanged;
		// 
		// cboNokState
		// 
		cboNokState.DropDownStyle = ComboBoxStyle.DropDownList;
		cboNokState.Enabled = false;
		cboNokState.FormattingEnabled = true;
		cboNokState.Items.AddRange(new object[] { "minimized", "normal", "maximized", "fullscreen" });
		cboNokState.Location = new System.Drawing.Point(226, 64);
		cboNokState.Name = "cboNokState";
		cboNokState.Size = new System.Drawing.Size(168, 21);
		cboNokState.TabIndex = 58;
		cboNokState.SelectedIndexChanged += OncboScanningState_SelectedIndexChanged;
		// 
		// chkPrintSummaryAtEnd
		// 
		chkPrintSummaryAtEnd.AutoSize = true;
		chkPrintSummaryAtEnd.Location = new System.Drawing.Point(3, 66);
		chkPrintSummaryAtEnd.Name = "chkPrintSummaryAtEnd";
		chkPrintSummaryAtEnd.Size = new System.Drawing.Size(122, 19);
		chkPrintSummaryAtEnd.TabIndex = 57;
		chkPrintSummaryAtEnd.Text = "s chybami";
		chkPrintSummaryAtEnd.UseVisualStyleBackColor = true;
		chkPrintSummaryAtEnd.CheckedChanged += OnchkPrintSummaryAtEnd_CheckedChanged;
		// 
		// chkPrintDemodulatedText
		// 
		chkPrintDemodulatedText.AutoSize = true;
		chkPrintDemodulatedText.Location = new System.Drawing.Point(3, 93);
		chkPrintDemodulatedText.Name = "chkPrintDemodulatedText";
		chkPrintDemodulatedText.Size = new System.Drawing.Size(150, 19);
		chkPrintDemodulatedText.TabIndex = 56;
		chkPrintDemodulatedText.Text = "s upozorněním";
		chkPrintDemodulatedText.UseVisualStyleBackColor = true;
		chkPrintDemodulatedText.CheckedChanged += OnchkPrintDemodulatedText_CheckedChanged;
		// 
		// chkDeletedSummary
		// 
		chkDeletedSummary.AutoSize = true;
		chkDeletedSummary.Location = new System.Drawing.Point(3, 41);
		chkDeletedSummary.Name = "chkDeletedSummary";
		chkDeletedSummary.Size = new System.Drawing.Size(186, 19);
		chkDeletedSummary.TabIndex = 55;
		chkDeletedSummary.Text = "tisknout vyřazené pro neshody";
		chkDeletedSummary.UseVisualStyleBackColor = true;
		// 
		// m_ConfigurationSectionNormalPages
		// 
		m_ConfigurationSectionNormalPages.BackColor = System.Drawing.SystemColors.Window;
		m_ConfigurationSectionNormalPages.BorderStyle = BorderStyle.FixedSingle;
		m_ConfigurationSectionNormalPages.ContentsPanel.Controls.Add(chkWithoutErrorWarning);
		m_ConfigurationSectionNormalPages.ContentsPanel.Controls.Add(chkWithWarning);
		m_ConfigurationSectionNormalPages.ContentsPanel.Controls.Add(cboNokInterval7);
		m_ConfigurationSectionNormalPages.ContentsPanel.Controls.Add(rdbRegular);
		m_ConfigurationSectionNormalPages.ContentsPanel.Controls.Add(cboRegularPerspective);
		m_ConfigurationSectionNormalPages.ContentsPanel.Controls.Add(chkWithError);
		m_ConfigurationSectionNormalPages.ContentsPanel.Controls.Add(cboRegularState);
		m_ConfigurationSectionNormalPages.ContentsPanel.Dock = DockStyle.Fill;
		m_ConfigurationSectionNormalPages.ContentsPanel.Enabled = true;
		m_ConfigurationSectionNormalPages.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		m_ConfigurationSectionNormalPages.ContentsPanel.Name = "m_ConfigurationSectionPanel";
		m_ConfigurationSectionNormalPages.ContentsPanel.Size = new System.Drawing.Size(431, 117);
		m_ConfigurationSectionNormalPages.ContentsPanel.TabIndex = 3;
		m_ConfigurationSectionNormalPages.ContentsPanel.Visible = true;
		m_ConfigurationSectionNormalPages.Location = new System.Drawing.Point(3, 3);
		m_ConfigurationSectionNormalPages.Name = "m_ConfigurationSectionNormalPages";
		m_ConfigurationSectionNormalPages.Size = new System.Drawing.Size(433, 147);
		m_ConfigurationSectionNormalPages.TabIndex = 53;
		m_ConfigurationSectionNormalPages.Title = "zrcadlový - kontrolní prezentace";
		// 
		// m_ConfigurationSectionErrorPages
		// 
		m_ConfigurationSectionErrorPages.BackColor = System.Drawing.SystemColors.Window;
		m_ConfigurationSectionErrorPages.BorderStyle = BorderStyle.FixedSingle;
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(chkSeriesPreamble);
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(cboRegularInterval);
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(chkDeletedSummary);
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(label5);
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(chkPrintDemodulatedText);
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(cboNokPerspective);
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(chkPrintSummaryAtEnd);
		m_ConfigurationSectionErrorPages.ContentsPanel.Controls.Add(cboNokState);
		m_ConfigurationSectionErrorPages.ContentsPanel.Dock = DockStyle.Fill;
		m_ConfigurationSectionErrorPages.ContentsPanel.Enabled = true;
		m_ConfigurationSectionErrorPages.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		m_ConfigurationSectionErrorPages.ContentsPanel.Name = "m_ConfigurationSectionPanel";
		m_ConfigurationSectionErrorPages.ContentsPanel.Size = new System.Drawing.Size(431, 155);
		m_ConfigurationSectionErrorPages.ContentsPanel.TabIndex = 3;
		m_ConfigurationSectionErrorPages.ContentsPanel.Visible = true;
		m_ConfigurationSectionErrorPages.Location = new System.Drawing.Point(3, 156);
		m_ConfigurationSectionErrorPages.Name = "m_ConfigurationSectionErrorPages";
		m_ConfigurationSectionErrorPages.Size = new System.Drawing.Size(433, 185);
		m_ConfigurationSectionErrorPages.TabIndex = 54;
		m_ConfigurationSectionErrorPages.Title = "nezrcadlový - výpis chyb";
		// 
		// SettingsDialog
		// 
		AcceptButton = btnOk;
		AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = btnCancel;
		ClientSize = new System.Drawing.Size(440, 378);
		Controls.Add(m_ConfigurationSectionErrorPages);
		Controls.Add(m_ConfigurationSectionNormalPages);
		Controls.Add(btnOk);
		Controls.Add(btnCancel);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "AutoPrintConfigurationForm";
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = "Konfigurace autotisku";
		Load += OnConfigurationForm_Load;
		m_ConfigurationSectionNormalPages.ContentsPanel.ResumeLayout(false);
		m_ConfigurationSectionNormalPages.ContentsPanel.PerformLayout();
		m_ConfigurationSectionNormalPages.ResumeLayout(false);
		m_ConfigurationSectionErrorPages.ContentsPanel.ResumeLayout(false);
		m_ConfigurationSectionErrorPages.ContentsPanel.PerformLayout();
		m_ConfigurationSectionErrorPages.ResumeLayout(false);
		ResumeLayout(false);
	}
}
