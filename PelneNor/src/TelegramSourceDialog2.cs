/*
 * Edits one GroupedTelegramSource in a modal dialog. OnLoad copies the instance's name, enabled
 * flag, source slots, aggregate mode and grouping and alarm enabled flags into the controls.
 * Control events and the list and sub-dialog actions set isDirty. When isDirty is set, the OK
 * handler checks the grouping and alarm configurations only for the boxes that are checked, then
 * writes every setting back and returns OK; otherwise it returns Ignore. Each list item carries
 * its SourceEntry in Tag, and FindSource keeps source ids unique within the list. A confirmed
 * grouping or alarm sub-dialog sets sourceDirty, which lets OnFormClosing turn a later cancel into
 * OK unless forceApply is set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Gui;
using PelneNor.Gui;
using PelneNor.TelegramGrouping;
using PelneNor.RangeAlarm;

/// <summary>
/// Konfigurationsdialog für die Konfiguration einer galsaLix-Decoder-Instanz.
/// </summary>
internal sealed class TelegramSourceDialog2 : Form
{
	/// <summary>
	/// Die Decoder-Instanz, die konfiguriert werden soll.
	/// </summary>
	private GroupedTelegramSource instance;
	/// <summary>
	/// Merker für bisherige Änderungen.
	/// </summary>
	private bool isDirty;
	/// <summary>
	/// Merker für bereits übernommene Änderungen an Gruppierungs- oder Alarmeinstellungen.
	/// </summary>
	private bool sourceDirty;
	/// <summary>
	/// Merker für einen verpflichtenden "Änderungen übernehmen"-Klick.
	/// </summary>
	private bool forceApply;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.Button cancelButton;
	private CheckBox aggCheck;
	private Button aggConfigButton;
	private CheckBox alarmCheck;
	private Button rangeConfigButton;
	private BosMonListView inputList;
	private ColumnHeader columnHeader1;
	private Button removeButton;
	private Button newButton;
	private Button editButton;
	private ComboBox aggregateCombo;
	private Label label2;
	private TextBox nameBox;
	private Label label5;
	private BosMonSectionCheckBox inputBox;
	private BosMonSectionBox _demodInputBox;
	private BosMonSectionBox _aggInputBox;

	/// <summary>
	/// Initialisiert eine neue Instanz der TelegramSourceDialog2-Klasse.
	/// </summary>
	/// <param name="instance">Die galsaLix-Decoder-Instanz, die konfiguriert werden soll.</param>
	/// <param name="forceApply">Gibt an, ob Änderungen ausdrücklich übernommen werden müssen.</param>
	public TelegramSourceDialog2(GroupedTelegramSource instance, bool forceApply)
	{
		// The designer setup only creates controls and wires handlers, and nothing here reads the
		// instance yet; OnLoad does that later, so the instance only has to be set before the form
		// is shown.
		this.InitializeComponent();

		this.instance = instance;
		this.forceApply = forceApply;
	}

	/// <summary>
	/// Befüllt die Aggregationsquellen-Liste.
	/// </summary>
	private void FillSourceList()
	{
		// A null result leaves the list empty. Items are appended without clearing first, so this
		// only works as a one-time fill from OnLoad.
		SourceEntry[] sources = this.instance.GetSourceSlots();
		if (sources != null)
		{
			// Layout is suspended while items are added, and resumed in the finally block so an
			// exception from an entry cannot leave the list frozen.
			this.inputList.SuspendLayout();
			try
			{
				foreach (SourceEntry entry in sources)
				{
					ITelegramSource source = entry.GetSource();
					// An entry whose source cannot be resolved still gets a row with a fallback
					// text. It is kept, so SaveSources writes it back unchanged.
					ListViewItem item = new ListViewItem(source == null ? ResourceStrings.GetString(1302174141) : source.SourceDescription);
					item.Tag = entry;
					this.inputList.Items.Add(item);
				}
			}
			finally
			{
				this.inputList.ResumeLayout();
			}
		}
	}

	/// <summary>
	/// Überträgt die Liste mit den Aggregationsquellen in den
	/// Decoder.
	/// </summary>
	private void SaveSources()
	{
		// An empty list is stored as null rather than as an empty array, which matches how
		// FillSourceList treats a null result.
		if (this.inputList.Items.Count <= 0)
		{
			this.instance.SetSourceSlots(null);
		}
		else
		{
			// Slots are written in list order, so item i becomes slot i.
			SourceEntry[] sources = new SourceEntry[this.inputList.Items.Count];
			for (int i = 0; i < this.inputList.Items.Count; i++)
				sources[i] = (SourceEntry)this.inputList.Items[i].Tag;
			this.instance.SetSourceSlots(sources);
		}
	}

	/// <summary>
	/// Sucht einen Listeneintrag mit einer gegebenen Quellenkennung.
	/// </summary>
	/// <param name="deviceId">Die gesuchte Quellenkennung.</param>
	/// <param name="keepExcept">Ein Eintrag, der bei der Suche übergangen wird.</param>
	/// <returns>Der gefundene Eintrag oder <i>null</i>, falls kein
	/// solcher Eintrag gefunden wird.</returns>
	private SourceEntry FindSource(int deviceId, SourceEntry keepExcept)
	{
		SourceEntry result = null;

		foreach (ListViewItem item in this.inputList.Items)
		{
			SourceEntry source = (SourceEntry)item.Tag;
			// keepExcept is compared by reference, so the entry being edited is skipped. For
			// example, with ids 3 and 5 in the list, editing the id-3 entry and keeping 3 finds no
			// conflict, but changing it to 5 returns the other entry.
			if (source.GetSourceId() == deviceId && source != keepExcept)
			{
				result = source;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Stellt das Aggregationsmodus-Kombinationsfeld ein.
	/// </summary>
	private void ShowAggregateMode()
	{
		// Combo indices must match the order of the items in aggregateCombo: 0 is the first item
		// and 1 the second. Any other mode falls back to index 0.
		switch (this.instance.GetAggregateMode())
		{
			case GroupedTelegramSource.AGGREGATE_MODE.Aggregate:
				this.aggregateCombo.SelectedIndex = 0;
				break;
			case GroupedTelegramSource.AGGREGATE_MODE.Redundancy:
				this.aggregateCombo.SelectedIndex = 1;
				break;
			default:
				this.aggregateCombo.SelectedIndex = 0;
				break;
		}
	}

	/// <summary>
	/// Schreibt die Einstellung aus dem Kombinationsfeld in den Decoder.
	/// </summary>
	public void ApplyAggregateMode()
	{
		// Any index other than 0 or 1, such as -1 when nothing is selected, leaves the instance's
		// mode unchanged.
		switch (this.aggregateCombo.SelectedIndex)
		{
			case 0:
				this.instance.SetAggregateMode(GroupedTelegramSource.AGGREGATE_MODE.Aggregate);
				break;
			case 1:
				this.instance.SetAggregateMode(GroupedTelegramSource.AGGREGATE_MODE.Redundancy);
				break;
		}
	}

	/// <summary>
	/// Zeigt den Dialog für einen neuen Eintrag in der Aggregationsquellen-
	/// Liste an und fügt gegebenenfalls einen neuen Listeneintrag ein.
	/// </summary>
	/// <returns><i>true</i>, falls ein Listeneintrag eingefügt wurde, andernfalls
	/// <i>false</i>.</returns>
	private bool NewInput()
	{
		// The dialog is given newSource itself, and the loop below reads its id and inserts that
		// same object.
		SourceEntry newSource = new SourceEntry();
		using (SourceSelectionDialog dlg = new SourceSelectionDialog(this.instance, newSource))
		{
			// A duplicate id shows a message and reopens the dialog with the same entry. The
			// method returns false only when the user leaves the dialog without OK.
			while (dlg.ShowDialog() == DialogResult.OK)
			{
				if (this.FindSource(newSource.GetSourceId(), null) != null)
				{
					BosMonMessageBox.Show(ResourceStrings.GetString(1302174125), ResourceStrings.GetString(1302174637));
				}
				else
				{
					ITelegramSource source = newSource.GetSource();
					ListViewItem item = new ListViewItem(source == null ? ResourceStrings.GetString(1302174141) : source.SourceDescription);
					item.Tag = newSource;
					this.inputList.Items.Add(item);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Entfernt ausgewählte Einträge aus der Aggregationsquellen-Liste.
	/// </summary>
	/// <returns><i>true</i>, falls wenigstens ein Listeneintrag
	/// entfernt wurde, andernfalls <i>false</i>.</returns>
	private bool RemoveInput()
	{
		bool result = false;

		// Each pass removes the first selected item, which shrinks SelectedItems. This ends when
		// no selection is left and reports whether anything was removed.
		while (this.inputList.SelectedItems.Count > 0)
		{
			this.inputList.Items.Remove(this.inputList.SelectedItems[0]);
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Zeigt den Dialog für eine bestehende Eingangsquelle an.
	/// </summary>
	/// <returns><i>true</i>, falls die Eingangsquelle verändert wurde,
	/// andernfalls <i>false</i>.</returns>
	private bool EditInput()
	{
		// Editing only happens with exactly one selected row; otherwise the method returns false
		// without opening anything.
		if (this.inputList.SelectedItems.Count == 1)
		{
			ListViewItem item = this.inputList.SelectedItems[0];
			SourceEntry oldSource = (SourceEntry)item.Tag;
			// A clone goes to the dialog so that cancelling leaves the stored entry untouched. The
			// accepted entry is taken from GetFilterSettings.
			using (SourceSelectionDialog dlg = new SourceSelectionDialog(this.instance, (SourceEntry)oldSource.Clone()))
			{
				while (dlg.ShowDialog() == DialogResult.OK)
				{
					SourceEntry newSource = dlg.GetFilterSettings();
					if (this.FindSource(newSource.GetSourceId(), oldSource) != null)
					{
						BosMonMessageBox.Show(ResourceStrings.GetString(1302174125), ResourceStrings.GetString(1302174637));
					}
					else
					{
						// The item's Tag is replaced with the new entry rather than updating the
						// old one. The id check above passes oldSource so that keeping the same id
						// is allowed.
						item.Tag = newSource;
						ITelegramSource source = newSource.GetSource();
						item.Text = source == null ? ResourceStrings.GetString(1302174141) : source.SourceDescription;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Ereignis-Handler für den Hinzufügen-Button.
	/// </summary>
	/// <param name="sender">Das auslösende Steuerelement.</param>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	private void OnNew(object sender, EventArgs e)
	{
		// isDirty is set only when an entry was actually added, so opening and cancelling the
		// sub-dialog does not count as a change.
		if (this.NewInput())
			this.isDirty = true;
	}

	/// <summary>
	/// Ereignis-Handler für den Entfernen-Button.
	/// </summary>
	/// <param name="sender">Das auslösende Steuerelement.</param>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	private void OnRemove(object sender, EventArgs e)
	{
		if (this.RemoveInput())
			this.isDirty = true;
	}

	/// <summary>
	/// Ereignis-Handler für den Bearbeiten-Button.
	/// </summary>
	/// <param name="sender">Das auslösende Steuerelement.</param>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	private void OnEdit(object sender, EventArgs e)
	{
		if (this.EditInput())
			this.isDirty = true;
	}

	/// <summary>
	/// Ereignis-Handler für den Doppelklick-Event der Eingangsliste.
	/// </summary>
	/// <param name="sender">Das auslösende Steuerelement.</param>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	private void OnInputListDoubleClick(object sender, MouseEventArgs e)
	{
		if (this.EditInput())
			this.isDirty = true;
	}

	/// <summary>
	/// Ereignis-Handler für "Dialog wird geladen"-Event.
	/// </summary>
	/// <param name="sender">Das auslösende Steuerelement.</param>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	private void OnLoad(object sender, EventArgs e)
	{
		// Setting these control values can fire TextChanged and CheckedChanged, which set isDirty.
		// Setting the check boxes also enables their Bearbeiten buttons.
		this.nameBox.Text = this.instance.GetSourceName();
		this.FillSourceList();
		this.ShowAggregateMode();
		this.inputBox.Checked = this.instance.IsSourceEnabled;
		this.aggCheck.Checked = this.instance.GetGroupingConfiguration().Enabled;
		this.alarmCheck.Checked = this.instance.GetRangeAlarmConfiguration().Enabled;
		// This reset must come last, after all controls are filled, so that loading alone does not
		// count as an edit and OK returns Ignore.
		this.isDirty = false;
	}

	/// <summary>
	/// Ereignis-Handler für Abbrechen-Button.
	/// </summary>
	/// <param name="sender">Das auslösende Steuerelement.</param>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	private void OnCancel(object sender, EventArgs e)
	{
		// Closing passes through OnFormClosing, which may still change this Cancel result to OK.
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}

	/// <summary>
	/// Schließt den Dialog und wertet ihn als bestätigt, wenn Einstellungen bereits
	/// in einem Unterdialog übernommen wurden.
	/// </summary>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		// Gruppierungs- oder Alarmeinstellungen wurden bereits übernommen und eine
		// ausdrückliche Übernahme ist nicht verlangt - trotz Abbruch als bestätigt werten
		if (this.sourceDirty && !this.forceApply && this.DialogResult == DialogResult.Cancel)
		{
			// Example: the user confirms the grouping sub-dialog, then clicks Abbrechen while
			// forceApply is false, and the caller receives OK. Name, enabled flag, mode and
			// sources are written back only by the OK handler, so they stay unchanged in this
			// case.
			this.DialogResult = DialogResult.OK;
		}

		// Von hier aus normal weitermachen
		base.OnFormClosing (e);
	}

	/// <summary>
	/// Ereignis-Handler für den Bearbeiten-Button der Aggregierungseinstellungen.
	/// </summary>
	/// <param name="sender">Auslösendes Objekt.</param>
	/// <param name="e">Zusatzinformationen zu diesem Ereignisaufruf.</param>
	private void OnAggConfig(object sender, EventArgs e)
	{
		// The sub-dialog receives the instance's own grouping configuration object. Only an OK
		// result marks both flags; sourceDirty is what OnFormClosing checks.
		using(TelegramGroupingDlg dlg = new TelegramGroupingDlg(this.instance.GetGroupingConfiguration()))
		{
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				this.isDirty = true;
				this.sourceDirty = true;
			}
		}
	}

	/// <summary>
	/// Ereignis-Handler für den Bearbeiten-Button der Wertebereichsalarmierungseinstellungen.
	/// </summary>
	/// <param name="sender">Auslösendes Objekt.</param>
	/// <param name="e">Zusatzinformationen zu diesem Ereignisaufruf.</param>
	private void OnAlarmConfig(object sender, EventArgs e)
	{
		// Same pattern as OnAggConfig, here for the instance's range alarm configuration.
		using(RangeAlarmDlg dlg = new RangeAlarmDlg(this.instance.GetRangeAlarmConfiguration()))
		{
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				this.isDirty = true;
				this.sourceDirty = true;
			}
		}
	}

	/// <summary>
	/// Ereignis-Handler für CheckedChanged-Event, falls ein Teil der Konfiguration geändert wurde.
	/// </summary>
	/// <param name="sender">Das auslösende Steuerelement.</param>
	/// <param name="e">Zusatzinformationen zum Ereignis.</param>
	private void OnConfigChange(object sender, System.EventArgs e)
	{
		// Toggling the section check box only marks a change. The new state is written by the OK
		// handler through SetSourceEnabled.
		this.isDirty = true;
	}

	/// <summary>
	///Ereignis-Handler für TextChanged-Event, falls der Name der Instanz geändert wurde.
	/// </summary>
	/// <param name="sender">Auslösendes Objekt.</param>
	/// <param name="e">Zusatzinformationen zu diesem Ereignisaufruf.</param>
	private void OnNameTextChange(object sender, System.EventArgs e)
	{
		this.isDirty = true;
	}

	/// <summary>
	/// Ereignis-Handler für SelectedIndexChanged-Event, falls der Aggregationsmodus geändert wurde.
	/// </summary>
	/// <param name="sender">Auslösendes Objekt.</param>
	/// <param name="e">Zusatzinformationen zu diesem Ereignisaufruf.</param>
	private void OnAggregateModeChange(object sender, System.EventArgs e)
	{
		this.isDirty = true;
	}

	/// <summary>
	/// Bereinigt nicht mehr benutzte Ressourcen.
	/// </summary>
	/// <param name="disposing"><i>true</i>, wenn verwaltete Ressourcen bereinigt werden sollen.</param>
	protected override void Dispose(bool disposing)
	{
		// Managed resources are released only when disposing is true. base.Dispose then releases
		// the form and its controls.
		if(disposing)
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#region Vom Windows Form-Designer generierter Code

	/// <summary>
	/// Benötigte Methode für die Designerunterstützung. Der Inhalt der Methode darf nicht
	/// mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
		this.buttonOK = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.aggCheck = new System.Windows.Forms.CheckBox();
		this.aggConfigButton = new System.Windows.Forms.Button();
		this.alarmCheck = new System.Windows.Forms.CheckBox();
		this.rangeConfigButton = new System.Windows.Forms.Button();
		this.inputList = new BosMon.Gui.BosMonListView();
		this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
		this.removeButton = new System.Windows.Forms.Button();
		this.newButton = new System.Windows.Forms.Button();
		this.editButton = new System.Windows.Forms.Button();
		this.aggregateCombo = new System.Windows.Forms.ComboBox();
		this.label2 = new System.Windows.Forms.Label();
		this.nameBox = new System.Windows.Forms.TextBox();
		this.label5 = new System.Windows.Forms.Label();
		this.inputBox = new BosMon.Gui.BosMonSectionCheckBox();
		this._demodInputBox = new BosMon.Gui.BosMonSectionBox();
		this._aggInputBox = new BosMon.Gui.BosMonSectionBox();
		this.inputBox.ContentsPanel.SuspendLayout();
		this.inputBox.SuspendLayout();
		this._demodInputBox.ContentsPanel.SuspendLayout();
		this._demodInputBox.SuspendLayout();
		this._aggInputBox.ContentsPanel.SuspendLayout();
		this._aggInputBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// buttonOK
		// 
		this.buttonOK.Location = new System.Drawing.Point(235, 388);
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Size = new System.Drawing.Size(75, 23);
		this.buttonOK.TabIndex = 0;
		this.buttonOK.Text = "OK";
		this.buttonOK.UseVisualStyleBackColor = true;
		this.buttonOK.Click += new System.EventHandler(delegate(object sender, System.EventArgs e) {
			if(this.nameBox.Text.Length == 0)
			{
				// Name benötigt
				BosMonMessageBox.Show(ResourceStrings.GetString(1302173771), ResourceStrings.GetString(1302174637));
				return;
			}
			if(this.isDirty)
			{
				string message;
				// Gruppierungs- und Alarmdefinitionen vor der Übernahme prüfen
				if(this.aggCheck.Checked && !TelegramGroupingManager.CheckConfiguration(this.instance.GetGroupingConfiguration(), out message))
				{
					BosMonMessageBox.Show(message, ResourceStrings.GetString(1302173793));
					return;
				}
				if(this.alarmCheck.Checked && !RangeAlarmManager.CheckConfiguration(this.instance.GetRangeAlarmConfiguration(), out message))
				{
					BosMonMessageBox.Show(message, ResourceStrings.GetString(1302173754));
					return;
				}
				// Konfiguration übernehmen
				this.instance.SetSourceName(this.nameBox.Text);
				this.instance.SetSourceEnabled(this.inputBox.Checked);
				this.ApplyAggregateMode();
				this.SaveSources();
				this.instance.GetRangeAlarmConfiguration().Enabled = this.alarmCheck.Checked;
				this.instance.GetGroupingConfiguration().Enabled = this.aggCheck.Checked;
				this.DialogResult = DialogResult.OK;
				return;
			}
			this.DialogResult = DialogResult.Ignore;
		});
		// 
		// cancelButton
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(316, 388);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 1;
		this.cancelButton.Text = "Abbrechen";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new System.EventHandler(this.OnCancel);
		// 
		// aggCheck
		// 
		this.aggCheck.AutoSize = true;
		this.aggCheck.Location = new System.Drawing.Point(3, 11);
		this.aggCheck.Name = "aggCheck";
		this.aggCheck.Size = new System.Drawing.Size(162, 19);
		this.aggCheck.TabIndex = 22;
		this.aggCheck.Text = "Telegramme in bestimmten Kanälen nur einmal ausgeben";
		this.aggCheck.UseVisualStyleBackColor = true;
		this.aggCheck.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e) {
			this.isDirty = true;
			this.aggConfigButton.Enabled = this.aggCheck.Checked;
		});
		// 
		// aggConfigButton
		// 
		this.aggConfigButton.Enabled = false;
		this.aggConfigButton.Location = new System.Drawing.Point(293, 8);
		this.aggConfigButton.Name = "aggConfigButton";
		this.aggConfigButton.Size = new System.Drawing.Size(78, 23);
		this.aggConfigButton.TabIndex = 24;
		this.aggConfigButton.Text = "Bearbeiten";
		this.aggConfigButton.UseVisualStyleBackColor = true;
		this.aggConfigButton.Click += new System.EventHandler(this.OnAggConfig);
		// 
		// alarmCheck
		// 
		this.alarmCheck.AutoSize = true;
		this.alarmCheck.Location = new System.Drawing.Point(3, 40);
		this.alarmCheck.Name = "alarmCheck";
		this.alarmCheck.Size = new System.Drawing.Size(173, 19);
		this.alarmCheck.TabIndex = 23;
		this.alarmCheck.Text = "Wertebereichsalarmierung für Telegramme";
		this.alarmCheck.UseVisualStyleBackColor = true;
		this.alarmCheck.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e) {
			this.isDirty = true;
			this.rangeConfigButton.Enabled = this.alarmCheck.Checked;
		});			
		// 
		// rangeConfigButton
		// 
		this.rangeConfigButton.Enabled = false;
		this.rangeConfigButton.Location = new System.Drawing.Point(293, 37);
		this.rangeConfigButton.Name = "rangeConfigButton";
		this.rangeConfigButton.Size = new System.Drawing.Size(78, 23);
		this.rangeConfigButton.TabIndex = 25;
		this.rangeConfigButton.Text = "Bearbeiten";
		this.rangeConfigButton.UseVisualStyleBackColor = true;
		this.rangeConfigButton.Click += new System.EventHandler(this.OnAlarmConfig);
		// 
		// inputList
		// 
		this.inputList.AutoSizeLastColumn = true;
		this.inputList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					this.columnHeader1});
		this.inputList.DoubleClickActivation = false;
		this.inputList.ForbidEmptySelection = true;
		this.inputList.FullRowSelect = true;
		this.inputList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.inputList.HideSelection = false;
		this.inputList.Location = new System.Drawing.Point(3, 8);
		this.inputList.MultiSelect = false;
		this.inputList.Name = "inputList";
		this.inputList.Size = new System.Drawing.Size(377, 92);
		this.inputList.TabIndex = 12;
		this.inputList.UseCompatibleStateImageBehavior = false;
		this.inputList.View = System.Windows.Forms.View.Details;
		this.inputList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnInputListDoubleClick);
		// 
		// columnHeader1
		// 
		this.columnHeader1.Width = 371;
		// 
		// removeButton
		// 
		this.removeButton.Image = ImageResources.GetBitmap06();
		this.removeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.removeButton.Location = new System.Drawing.Point(292, 106);
		this.removeButton.Name = "removeButton";
		this.removeButton.Size = new System.Drawing.Size(88, 23);
		this.removeButton.TabIndex = 11;
		this.removeButton.Text = "Entfernen";
		this.removeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.removeButton.UseVisualStyleBackColor = true;
		this.removeButton.Click += new System.EventHandler(this.OnRemove);
		// 
		// newButton
		// 
		this.newButton.Image = ImageResources.GetBitmap01();
		this.newButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.newButton.Location = new System.Drawing.Point(68, 106);
		this.newButton.Name = "newButton";
		this.newButton.Size = new System.Drawing.Size(106, 23);
		this.newButton.TabIndex = 7;
		this.newButton.Text = "Hinzufügen";
		this.newButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.newButton.UseVisualStyleBackColor = true;
		this.newButton.Click += new System.EventHandler(this.OnNew);
		// 
		// editButton
		// 
		this.editButton.Image = ImageResources.GetBitmap07();
		this.editButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.editButton.Location = new System.Drawing.Point(180, 106);
		this.editButton.Name = "editButton";
		this.editButton.Size = new System.Drawing.Size(106, 23);
		this.editButton.TabIndex = 10;
		this.editButton.Text = "Bearbeiten";
		this.editButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
		this.editButton.UseVisualStyleBackColor = true;
		this.editButton.Click += new System.EventHandler(this.OnEdit);
		// 
		// aggregateCombo
		// 
		this.aggregateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.aggregateCombo.FormattingEnabled = true;
		this.aggregateCombo.Items.AddRange(new object[] {
															"Mehrere Telegramme gleichen Inhalts zusammenfassen",
															"Auf Eingangsdatenstrom eingehendes Telegramm als ungültig markieren"});
		this.aggregateCombo.Location = new System.Drawing.Point(62, 36);
		this.aggregateCombo.Name = "aggregateCombo";
		this.aggregateCombo.Size = new System.Drawing.Size(152, 21);
		this.aggregateCombo.TabIndex = 3;
		this.aggregateCombo.SelectedIndexChanged += new System.EventHandler(this.OnAggregateModeChange);
		// 
		// label2
		// 
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(8, 39);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(48, 15);
		this.label2.TabIndex = 2;
		this.label2.Text = "Modus:";
		// 
		// nameBox
		// 
		this.nameBox.Location = new System.Drawing.Point(62, 10);
		this.nameBox.Name = "nameBox";
		this.nameBox.Size = new System.Drawing.Size(152, 20);
		this.nameBox.TabIndex = 1;
		this.nameBox.TextChanged += new System.EventHandler(this.OnNameTextChange);
		// 
		// label5
		// 
		this.label5.AutoSize = true;
		this.label5.Location = new System.Drawing.Point(12, 13);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(44, 15);
		this.label5.TabIndex = 0;
		this.label5.Text = "Name:";
		// 
		// inputBox
		// 
		this.inputBox.BackColor = System.Drawing.SystemColors.Window;
		this.inputBox.BorderStyle = BorderStyle.FixedSingle;
		this.inputBox.Checked = false;
		this.inputBox.ContentsPanel.Controls.Add(this._aggInputBox);
		this.inputBox.ContentsPanel.Controls.Add(this.label5);
		this.inputBox.ContentsPanel.Controls.Add(this._demodInputBox);
		this.inputBox.ContentsPanel.Controls.Add(this.aggregateCombo);
		this.inputBox.ContentsPanel.Controls.Add(this.nameBox);
		this.inputBox.ContentsPanel.Controls.Add(this.label2);
		this.inputBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.inputBox.ContentsPanel.Enabled = true;
		this.inputBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.inputBox.ContentsPanel.Name = "ContentsPanel";
		this.inputBox.ContentsPanel.Size = new System.Drawing.Size(386, 349);
		this.inputBox.ContentsPanel.TabIndex = 3;
		this.inputBox.ContentsPanel.Visible = true;
		this.inputBox.Location = new System.Drawing.Point(3, 3);
		this.inputBox.Name = "inputBox";
		this.inputBox.Size = new System.Drawing.Size(388, 379);
		this.inputBox.TabIndex = 32;
		this.inputBox.Title = "Eingangsdatenstrom";
		this.inputBox.CheckedChanged += new System.EventHandler(this.OnConfigChange);			
		// 
		// _demodInputBox
		// 
		this._demodInputBox.ContentsPanel.Controls.Add(this.newButton);
		this._demodInputBox.ContentsPanel.Controls.Add(this.inputList);
		this._demodInputBox.ContentsPanel.Controls.Add(this.editButton);
		this._demodInputBox.ContentsPanel.Controls.Add(this.removeButton);
		this._demodInputBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._demodInputBox.ContentsPanel.Enabled = true;
		this._demodInputBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this._demodInputBox.ContentsPanel.Name = "ContentsPanel";
		this._demodInputBox.ContentsPanel.Size = new System.Drawing.Size(380, 134);
		this._demodInputBox.ContentsPanel.TabIndex = 3;
		this._demodInputBox.ContentsPanel.Visible = true;
		this._demodInputBox.Location = new System.Drawing.Point(3, 72);
		this._demodInputBox.Name = "_demodInputBox";
		this._demodInputBox.Size = new System.Drawing.Size(380, 162);
		this._demodInputBox.TabIndex = 33;
		this._demodInputBox.Title = "Dekodierung";
		// 
		// _aggInputBox
		// 
		this._aggInputBox.ContentsPanel.Controls.Add(this.aggCheck);
		this._aggInputBox.ContentsPanel.Controls.Add(this.alarmCheck);
		this._aggInputBox.ContentsPanel.Controls.Add(this.aggConfigButton);
		this._aggInputBox.ContentsPanel.Controls.Add(this.rangeConfigButton);
		this._aggInputBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._aggInputBox.ContentsPanel.Enabled = true;
		this._aggInputBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this._aggInputBox.ContentsPanel.Name = "ContentsPanel";
		this._aggInputBox.ContentsPanel.Size = new System.Drawing.Size(380, 68);
		this._aggInputBox.ContentsPanel.TabIndex = 3;
		this._aggInputBox.ContentsPanel.Visible = true;
		this._aggInputBox.Location = new System.Drawing.Point(3, 250);
		this._aggInputBox.Name = "_aggInputBox";
		this._aggInputBox.Size = new System.Drawing.Size(380, 96);
		this._aggInputBox.TabIndex = 34;
		this._aggInputBox.Title = "Telegrammfilterung/-auswertung";
		// 
		// TelegramSourceDialog2
		// 
		this.AcceptButton = this.buttonOK;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(395, 420);
		this.Controls.Add(this.inputBox);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.buttonOK);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ConfigurationDlg";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Konfigurationsdialog";
		this.Load += new System.EventHandler(this.OnLoad);
		this.inputBox.ContentsPanel.ResumeLayout(false);
		this.inputBox.ContentsPanel.PerformLayout();
		this.inputBox.ResumeLayout(false);
		this._demodInputBox.ContentsPanel.ResumeLayout(false);
		this._demodInputBox.ResumeLayout(false);
		this._aggInputBox.ContentsPanel.ResumeLayout(false);
		this._aggInputBox.ContentsPanel.PerformLayout();
		this._aggInputBox.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	#endregion
}
