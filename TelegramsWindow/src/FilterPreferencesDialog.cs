/*
 * Edits a MainFormConfiguration through a paged settings dialog with five pages: general options,
 * telegram sources, column order, primary filters, and colored secondary filters. Nothing is read
 * from the configuration in the constructor; the Load handler OnDialogInit fills every page from
 * it. The OK handler validates and writes back in a fixed order (general settings, sources,
 * columns, secondary filters), then closes. Each secondary filter is shown as a ColoredItem
 * wrapping a FilterItem, and its colors are kept in a DataGridViewCellStyle stored in the
 * FilterItem's Tag. Column order is stored as each StationConfiguration's primary value, and
 * OrderComparer sorts by that value when the list is loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Data.Processors;
using HttpPages;
using BosMon.Data;

// main dialog
internal sealed partial class FilterPreferencesDialog : BosMon.BosMonPreferencesDialog2
{
	// controls
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// Controls of the "Farben" page: the owner-drawn secondary filter list, its two color combos
	/// and its move, add, edit and remove buttons.
	/// </summary>
	private Panel panel1;
	private ListBox listBoxActiveFilters;
	private KnownColorComboBox comboForeground;
	private KnownColorComboBox comboBackground;
	private Label label7;
	private Label label8;
	private Button buttonFilterSettingsRemove;
	private Button buttonFilterSettingsAdd;
	private Button buttonFilterSettingsEdit;
	private Button buttonFilterEntryBottom;
	private Button buttonFilterEntryTop;
	private Label labelFilterCoarseDescr;
	// Konfiguration des Hauptfensters
	private readonly MainFormConfiguration MyTelegramForm;

	// gewählter Registerkarten-Titel (optional)
	private string _selectedCaption;

	// Schrift für die Anzeige des Schriftnamens
	private Font _fontAnzeige;

	/// <summary>
	/// Controls of the "Allgemein" page, hosted in panelMain.
	/// </summary>
	private Panel panelMain;
	private BosMon.Gui.BosMonSectionBox groupCaptions;
	private TextBox editCaption;
	private CheckBox checkboxAutodetectMode;
	private TextBox editTime;
	private Label labelTime;
	private Button buttonFont;
	private Label labelHint;
	private CheckBox checkBoxShowTime;
	private Label labelFontName;
	private Label labelFontSize;
	private Label label4;
	private CheckBox checkboxHideNames;
	private CheckBox checkboxHideCaption;
	private Label label1;
	private CheckBox checkboxShowType;
	private ComboBox comboTimestampType;
	private Label label2;
	private TextBox editWindowTitle;
	private Label label3;
	/// <summary>
	/// "Filter" page; editFilterEx edits the primary filter list.
	/// </summary>
	private Panel panelFilters;
	private Label label5;
	private TelegramFilter.Gui.EditFilterListControl2 editFilterEx;
	/// <summary>
	/// "Quellen" page: the available telegram sources and the two display options.
	/// </summary>
	private Panel panelDataSources;
	private Button btnDown;
	private CheckedListBox lstSources;
	private Button btnUp;
	/// <summary>
	/// "Anzeige" page: the ordered, checkable column list with up and down buttons.
	/// </summary>
	private Panel panelInterface;
	private BosMon.Gui.BosMonSectionBox groupSources;
	private CheckBox checkboxAllSources;
	private CheckBox checkboxShowOnlySelected;
	private BosMon.Gui.BosMonSectionBox groupFilter;
	private CheckedListBox lstSourcesAvailable;
	private Panel panelSourcesNone;
	private Label lblNoSourcesAvailable;
	private CheckBox cbShowListColumns;

	// constructor
	public FilterPreferencesDialog(MainFormConfiguration parent, string selectedCaption = null)
	{
		// Checked before any field is set, so a dialog never exists without a configuration to
		// edit.
		if (parent == null)
			throw new BosMonArgumentNullException("parent");

		MyTelegramForm = parent;
		_selectedCaption = selectedCaption;
		// Must run before SetItems, because the page list refers to panels that
		// InitializeComponent creates.
		InitializeComponent();
		// Releases _fontAnzeige, the label font that UpdateFontNameLabel creates and replaces.
		this.Disposed += new EventHandler(OnDispose);

		// Seitenliste initialisieren
		BosMon.Gui.HelpLink help = BosMon.Gui.HelpLink.CreateFromIdentifier("TelegramWindow_Kap2_1", "TelegramWindow", "Einstellungen");
		// Registers five pages, each paired with its panel, and all sharing one help link;
		// OnDialogInit can later pick one of them by caption.
		SetItems(new PreferencesItem[] {
			new PreferencesItem("Allgemein", ImageResources.GetBitmap2(), panelMain, help),
			new PreferencesItem("Quellen", ImageResources.GetBitmap9(), panelDataSources, help),
			new PreferencesItem("Anzeige", ImageResources.GetBitmap8(), panelInterface, help),
			new PreferencesItem("Filter", ImageResources.GetBitmap7(), panelFilters, help),
			new PreferencesItem("Farben", ImageResources.GetBitmap6(), panel1, help),
		});
	}

	// update dialog from parameters
	private void UpdateGui()
	{
		// Program config
		editWindowTitle.Text = MyTelegramForm.WindowTitle;
		// Each checkbox here is read from the same getter whose setter GatherSettings uses for it,
		// so a load followed by a save gives back the same values.
		checkBoxShowTime.Checked = MyTelegramForm.GetUseCustomFont();
		checkboxHideNames.Checked = MyTelegramForm.GetAutoRefresh();
		checkboxShowType.Checked = MyTelegramForm.GetShowTimestamps();
		checkboxAutodetectMode.Checked = MyTelegramForm.GetPrintHeader();
		cbShowListColumns.Checked = MyTelegramForm.GetShowFilteredOnly();
		labelFontName.Text = MyTelegramForm.GetPrintFont().FontFamily.Name;
		UpdateFontNameLabel();
		labelFontSize.Text = MyTelegramForm.GetPrintFont().Size.ToString();
		// The combo offers only three entries, so any stored mode at index 3 or higher falls back
		// to entry 0; a stored mode of 5, for example, shows as "Eingang".
		if ((int)MyTelegramForm.GetDisplayMode() < comboTimestampType.Items.Count)
			comboTimestampType.SelectedIndex = (int)MyTelegramForm.GetDisplayMode();
		else
			comboTimestampType.SelectedIndex = 0;
		// Sets editTime.Enabled through the CheckedChanged handler in InitializeComponent.
		checkboxHideCaption.Checked = MyTelegramForm.GetPrintFooter();
		// The stored count is divided by 60 with integer division, so 300 shows as "5" and 90
		// shows as "1".
		editTime.Text = (MyTelegramForm.GetMaxTelegramCount() / 60).ToString();
	}

	// get parameters from dialog
	private void GatherSettings()
	{
		// check parameters
		if (!Misc.IsUrlPartValid(editWindowTitle.Text))
			throw new BosMonException("Dem Titel der Anwendung enthaltene Zeichen sind für die Anzeige in einer Fensterüberschrift ungeeignet.");
		// Both checks in this method run before anything is written, so a thrown exception leaves
		// the configuration as this method found it, and OkButtonClicked stops before any later
		// step.
		if (checkboxHideCaption.Checked)
		{
			int displayTimeout;
			// TryParse rejects text that is not an integer, and the < 1 test rejects 0 and
			// negative values; "5" passes and is stored as 300.
			if (!int.TryParse(editTime.Text, out displayTimeout) || displayTimeout < 1)
				throw new BosMonArgumentException("Die Dauer der Hervorhebung muss eine positive ganze Zahl sein.");
			MyTelegramForm.SetMaxTelegramCount(displayTimeout * 60);
			MyTelegramForm.SetPrintFooter(true);
		}
		else
		{
			// When the option is off, only the flag is cleared, and the stored count keeps its
			// last value.
			MyTelegramForm.SetPrintFooter(false);
		}

		// write back config
		MyTelegramForm.WindowTitle = editWindowTitle.Text;
		MyTelegramForm.SetUseCustomFont(checkBoxShowTime.Checked);
		MyTelegramForm.SetAutoRefresh(checkboxHideNames.Checked);
		MyTelegramForm.SetShowTimestamps(checkboxShowType.Checked);
		MyTelegramForm.SetPrintHeader(checkboxAutodetectMode.Checked);
		MyTelegramForm.SetShowFilteredOnly(cbShowListColumns.Checked);
		// The enum's default value (zero) is passed along with the combo index as the second
		// argument.
		MyTelegramForm.SetDisplayMode(MainFormConfiguration.ToDisplayMode(comboTimestampType.SelectedIndex, default(MainFormConfiguration.DisplayMode)));
	}

	// update filter control
	private void UpdateFilterGui()
	{
		// Only this assignment ties the filter page to the configuration; UpdateFilter writes back
		// just the secondary filters.
		editFilterEx.FilterList = MyTelegramForm.GetPrimaryFilters();
	}

	// read from dialog controls and update filter settings
	private void UpdateFilter()
	{
		TelegramFilter.Filter.FilterItem item;

		// The stored list is emptied and refilled from the list box, so after OK its order is
		// exactly the displayed order.
		var list = MyTelegramForm.GetSecondaryFilters();
		list.Clear();

		if (listBoxActiveFilters.Items.Count > 0)
		{
			foreach (ColoredItem anItem in listBoxActiveFilters.Items)
			{
				// Entries whose Value is not a FilterItem are skipped and so are left out of the
				// saved list.
				item = anItem.Value as TelegramFilter.Filter.FilterItem;
				if (item == null)
					continue;

				// The colors are kept in the FilterItem's Tag; a style is created on first save,
				// and UpdateColumnFilters reads it back.
				var descr = item.Tag as DataGridViewCellStyle;
				if (descr == null)
				{
					descr = new DataGridViewCellStyle();
					item.Tag = descr;
				}

				descr.BackColor = anItem.GetBackgroundColor();
				descr.ForeColor = anItem.GetForegroundColor();

				list.Add(item);
			}
		}

		// Runs after the list has been rebuilt, so the rebuilt list is what gets saved.
		MyTelegramForm.SaveFilterSettings();
	}

	/// <summary>
	/// Fills the color combos before the filter list, because selecting item 0 below fires the
	/// SelectedIndexChanged handler from InitializeComponent, which sets both combos' SelectedIndex
	/// from the item's colors.
	/// </summary>
	private void UpdateColumnFilters()
	{
		comboForeground.Items.Clear();
		comboBackground.Items.Clear();
		comboForeground.LoadColors(KnownColorTable.ColorIndex);
		comboBackground.LoadColors(KnownColorTable.ColorIndex);
		listBoxActiveFilters.BeginUpdate();
		listBoxActiveFilters.Items.Clear();

		if (MyTelegramForm.GetSecondaryFilters().Count > 0)
		{
			foreach (TelegramFilter.Filter.FilterItem filterItem in MyTelegramForm.GetSecondaryFilters())
			{
				// A filter with no stored cell style keeps the colors that ColoredItem gives it by
				// default.
				ColoredItem item = new ColoredItem(filterItem.ToString());

				var cellstyle = filterItem.Tag as DataGridViewCellStyle;
				if (cellstyle != null)
				{
					item.SetForegroundColor(cellstyle.ForeColor);
					item.SetBackgroundColor(cellstyle.BackColor);
				}

				// The FilterItem goes with its entry, so UpdateFilter and the edit dialog can get
				// it back.
				item.Value = filterItem;
				listBoxActiveFilters.Items.Add(item);
			}
		}

		listBoxActiveFilters.EndUpdate();
		// Selecting the first entry also runs UpdateEvent through the selection handler, so the
		// buttons and combos match the list.
		if (listBoxActiveFilters.Items.Count > 0)
			listBoxActiveFilters.SelectedIndex = 0;
	}

	// columns
	private void UpdateColumns()
	{
		// Pairs each ColumnDefs caption with the channel view at the same index, so both arrays
		// are expected to line up.
		lstSources.BeginUpdate();
		for (int index = 0; index < TelegramsForm.ColumnDefs.Length; index++)
		{
			LabeledValue item = new LabeledValue(TelegramsForm.ColumnDefs[index].Caption);
			item.Value = MyTelegramForm.GetChannelViews()[index];
			lstSources.Items.Add(item);
		}

		// nach gespeicherter Reihenfolge sortieren
		ArrayList.Adapter(lstSources.Items).Sort(new OrderComparer());
		// Check marks are set only after sorting, so each mark is tied to the column's final
		// position; for stored positions 2, 0, 1 on columns A, B, C, the list reads B, C, A.
		for (int index = 0; index < lstSources.Items.Count; index++)
		{
			LabeledValue item = (LabeledValue)lstSources.Items[index];
			lstSources.SetItemChecked(index, ((StationConfiguration)item.Value).IsEnabled());
		}
		lstSources.EndUpdate();

		// The caption edit box holds the configuration's date format, and UpdateColumnsOnOk writes
		// it back.
		editCaption.Text = MyTelegramForm.GetDateFormat();
	}

	// read column order and visibility from dialog
	private void UpdateColumnsOnOk()
	{
		// Writes each column's list position back as its primary value, so the next sort by
		// OrderComparer gives the same order.
		for (int index = 0; index < lstSources.Items.Count; index++)
		{
			StationConfiguration column = (StationConfiguration)((LabeledValue)lstSources.Items[index]).Value;
			column.SetPrimaryValue(index);
			column.SetEnabled(lstSources.GetItemChecked(index));
		}

		MyTelegramForm.SetDateFormat(editCaption.Text);
	}

	// sources
	private void UpdateSources()
	{
		// Reads the sources currently known to the telegram event processor, not sources stored in
		// the configuration.
		ITelegramEventProcessor proc = BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TelegramWindow");
		if (proc.Sources.Count > 0)
		{
			lstSourcesAvailable.Visible = true;
			panelSourcesNone.Visible = false;

			// Suchen & Fügen der vorhandenen Quellen
			lstSourcesAvailable.BeginUpdate();
			try {
				foreach (ITelegramSource record in proc.Sources)
				{
					LabeledValue item = new LabeledValue(record.SourceDescription);
					// Objektdaten merken
					item.Value = record;

					// The item is added first so that its index is known when its check mark is
					// set.
					int index = lstSourcesAvailable.Items.Add(item);

					// With no stored page numbers, every source starts unchecked.
					if (MyTelegramForm.GetPageNumbers() == null) continue;
					// Suchen der ID in den gespeicherten Einstellungen
					foreach (int id in MyTelegramForm.GetPageNumbers())
						if (id == record.Id)
							lstSourcesAvailable.SetItemChecked(index, true);
				}
			}
			finally {
				// EndUpdate runs even if adding items throws, so the list still repaints.
				lstSourcesAvailable.EndUpdate();
			}
		}
		else
		{
			lstSourcesAvailable.Visible = false;
			panelSourcesNone.Visible = true;
		}

		// Einstellungen setzen
		checkboxAllSources.Checked = MyTelegramForm.GetWrapLines();
		// The checkbox shows the inverse of the stored flag, and UpdateSourcesOnOk inverts it
		// again.
		checkboxShowOnlySelected.Checked = !MyTelegramForm.GetHasSavedLayout();
	}

	// read data from dialog and set attributes
	private void UpdateSourcesOnOk()
	{
		MyTelegramForm.SetHasSavedLayout(!checkboxShowOnlySelected.Checked);
		MyTelegramForm.SetWrapLines(checkboxAllSources.Checked);

		// Auslesen der ausgewählten Quellen
		int[] items = new int[lstSourcesAvailable.CheckedItems.Count];
		// The IDs follow list order; with no sources the list stays empty, so an empty array is
		// stored.
		for (int index = 0; index < lstSourcesAvailable.CheckedItems.Count; index++)
		{
			LabeledValue item = lstSourcesAvailable.CheckedItems[index] as LabeledValue;
			ITelegramSource rec;
			// The check mark is tested first so that a null item does not reach the cast.
			if (item == null || (rec = item.Value as ITelegramSource) == null)
			{
				throw new BosMon.Exceptions.BosMonInternalException("Falsches Datensatzobjekt in der Liste");
			}
			items[index] = rec.Id;
		}
		// Zuweisen der IDs an die Konfiguration
		MyTelegramForm.SetPageNumbers(items);
	}

	// update gui
	private void UpdateEvent()
	{
		// With no selection, every control that acts on a selected filter is disabled.
		if (listBoxActiveFilters.Items.Count == 0 || listBoxActiveFilters.SelectedIndex < 0)
		{
			buttonFilterSettingsRemove.Enabled = false;
			buttonFilterSettingsEdit.Enabled = false;
			buttonFilterEntryTop.Enabled = false;
			buttonFilterEntryBottom.Enabled = false;
			comboForeground.Enabled = false;
			comboBackground.Enabled = false;
			return;
		}

		buttonFilterSettingsRemove.Enabled = true;
		buttonFilterSettingsEdit.Enabled = true;
		comboForeground.Enabled = true;
		comboBackground.Enabled = true;

		// With 3 entries and index 0 selected, only "down" is enabled; with index 2 selected, only
		// "up" is enabled.
		buttonFilterEntryTop.Enabled = listBoxActiveFilters.SelectedIndex > 0;
		buttonFilterEntryBottom.Enabled = listBoxActiveFilters.SelectedIndex < listBoxActiveFilters.Items.Count - 1;
	}

	// column selection changed
	private void LstSourcesSelectedIndexChanged(object sender, EventArgs e)
	{
		// Enables up and down for the column list: up is off at the top, down is off at the
		// bottom.
		if (lstSources.SelectedIndex == 0)
		{
			btnUp.Enabled = false;
			btnDown.Enabled = true;
			return;
		}

		if (lstSources.SelectedIndex == lstSources.Items.Count - 1)
		{
			btnUp.Enabled = true;
			btnDown.Enabled = false;
			return;
		}

		btnUp.Enabled = true;
		btnDown.Enabled = true;
	}

	// move column up
	private void BtnUpClick(object sender, EventArgs e)
	{
		// Swaps the selected column with the one above it; the check states are swapped as a
		// separate step, so each mark moves with its column.
		object item = lstSources.Items[lstSources.SelectedIndex - 1];
		lstSources.Items[lstSources.SelectedIndex - 1] = lstSources.Items[lstSources.SelectedIndex];
		lstSources.Items[lstSources.SelectedIndex] = item;
		bool isChecked = lstSources.GetItemChecked(lstSources.SelectedIndex - 1);
		lstSources.SetItemChecked(lstSources.SelectedIndex - 1, lstSources.GetItemChecked(lstSources.SelectedIndex));
		lstSources.SetItemChecked(lstSources.SelectedIndex, isChecked);
		// Moving the selection fires LstSourcesSelectedIndexChanged, which resets the up and down
		// buttons.
		lstSources.SelectedIndex -= 1;
	}

	// move column down
	private void BtnDownClick(object sender, EventArgs e)
	{
		// Mirror of BtnUpClick, using the entry below.
		object item = lstSources.Items[lstSources.SelectedIndex + 1];
		lstSources.Items[lstSources.SelectedIndex + 1] = lstSources.Items[lstSources.SelectedIndex];
		lstSources.Items[lstSources.SelectedIndex] = item;
		bool isChecked = lstSources.GetItemChecked(lstSources.SelectedIndex + 1);
		lstSources.SetItemChecked(lstSources.SelectedIndex + 1, lstSources.GetItemChecked(lstSources.SelectedIndex));
		lstSources.SetItemChecked(lstSources.SelectedIndex, isChecked);
		lstSources.SelectedIndex += 1;
	}

	// background color of selected filter changed
	private void ComboBackgroundSelectedIndexChanged(object sender, EventArgs e)
	{
		// The guard covers an empty selection and a combo left at -1 after its items were cleared.
		if (listBoxActiveFilters.SelectedIndex < 0 || comboBackground.SelectedIndex < 0)
			return;

		((ColoredItem)listBoxActiveFilters.SelectedItem).SetBackgroundColor(Color.FromKnownColor(KnownColorTable.GetKnownColor(comboBackground.SelectedIndex)));
	}

	// foreground color of selected filter changed
	private void ComboForegroundSelectedIndexChanged(object sender, EventArgs e)
	{
		// The color is written only to the ColoredItem; it reaches the configuration when
		// UpdateFilter runs on OK.
		if (listBoxActiveFilters.SelectedIndex < 0 || comboForeground.SelectedIndex < 0)
			return;

		((ColoredItem)listBoxActiveFilters.SelectedItem).SetForegroundColor(Color.FromKnownColor(KnownColorTable.GetKnownColor(comboForeground.SelectedIndex)));
	}

	// add filter entry
	private void AddFilterButtonClicked(object sender, EventArgs e)
	{
		// The edit dialog is disposed when the using block ends, whether or not it was confirmed.
		using (var dlg = new TelegramFilter.Gui.EditFilterItemDlg("Filter hinzufügen"))
		{
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// A new filter starts in the system text-on-window colors and is appended at the
				// end of the list.
				ColoredItem item = new ColoredItem(dlg.FilterItem.ToString(), Color.FromKnownColor(KnownColor.WindowText), Color.FromKnownColor(KnownColor.Window));
				item.Value = dlg.FilterItem;
				int index = listBoxActiveFilters.Items.Add(item);
				// Selecting the new entry fires the selection handler, which syncs the color
				// combos to it.
				listBoxActiveFilters.SelectedIndex = index;
				UpdateEvent();
			}
		}
	}

	// remove filter entry
	private void RemoveFilterButtonClicked(object sender, EventArgs e)
	{
		// After a removal the selection moves to the entry before it; with 4 entries, removing
		// index 2 selects index 1, and removing index 0 selects the new first entry.
		int index = listBoxActiveFilters.SelectedIndex;
		if (index < 0)
			return;

		listBoxActiveFilters.Items.RemoveAt(index);
		if (listBoxActiveFilters.Items.Count > 0)
		{
			if (index > 0)
				listBoxActiveFilters.SelectedIndex = index - 1;
			else
				listBoxActiveFilters.SelectedIndex = 0;
		}
		// When the last entry is removed nothing is selected, so this call disables the filter
		// controls.
		UpdateEvent();
	}

	// move filter entry up
	private void TopFilterButtonClicked(object sender, EventArgs e)
	{
		// Swaps the selected entry with the one above it; UpdateEvent enables this button only
		// when the selection index is above 0.
		object item = listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex];
		listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex] = listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex - 1];
		listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex - 1] = item;
		listBoxActiveFilters.SelectedIndex = listBoxActiveFilters.SelectedIndex - 1;
	}

	// move filter entry down
	private void BottomFilterButtonClicked(object sender, EventArgs e)
	{
		// Mirror of TopFilterButtonClicked; enabled only when the selection is not the last entry.
		object item = listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex];
		listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex] = listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex + 1];
		listBoxActiveFilters.Items[listBoxActiveFilters.SelectedIndex + 1] = item;
		listBoxActiveFilters.SelectedIndex = listBoxActiveFilters.SelectedIndex + 1;
	}

	// edit filter entry
	private void EditFilterButtonClicked(object sender, EventArgs e)
	{
		// A double-click on the filter list also comes here, through the DoubleClick handler in
		// InitializeComponent.
		ColoredItem item = listBoxActiveFilters.SelectedItem as ColoredItem;
		if (item == null)
			return;

		using (var dlg = new TelegramFilter.Gui.EditFilterItemDlg("Filter bearbeiten"))
		{
			dlg.FilterItem = (TelegramFilter.Filter.FilterItem)item.Value;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				item.Value = dlg.FilterItem;
				// The label is updated and the owner-drawn list is repainted, because DrawItem
				// draws each item's ToString text.
				item.Label = dlg.FilterItem.ToString();
				listBoxActiveFilters.Refresh();
			}
		}
	}

	// select font
	private void FontButtonClick(object sender, EventArgs e)
	{
		// The dialog opens on the current print font, with its color, effects and apply options
		// hidden.
		using (var dlg = new FontDialog())
		{
			dlg.Font = MyTelegramForm.GetPrintFont();
			dlg.ShowColor = false;
			dlg.ShowEffects = false;
			dlg.ShowApply = false;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// The font is written to the configuration as soon as it is chosen, before OK, and
				// CancelButtonClicked does not undo it.
				MyTelegramForm.SetPrintFont(dlg.Font);
				labelFontName.Text = MyTelegramForm.GetPrintFont().FontFamily.Name;
				UpdateFontNameLabel();
				labelFontSize.Text = MyTelegramForm.GetPrintFont().Size.ToString();
			}
		}
	}

	// show font name in the selected font
	private void UpdateFontNameLabel()
	{
		// Builds the label font from the print font's family and style at the default control
		// size, so the name appears in its own typeface without enlarging the label.
		Font oldFont = _fontAnzeige;
		_fontAnzeige = new Font(MyTelegramForm.GetPrintFont().FontFamily, Control.DefaultFont.Size, MyTelegramForm.GetPrintFont().Style);
		labelFontName.Font = _fontAnzeige;
		// The old font is disposed only after the label has switched to the new one, so the label
		// never holds a disposed font.
		if (oldFont != null)
			oldFont.Dispose();
	}

	// the dialog is being initialized
	private void OnDialogInit(object sender, EventArgs e)
	{
		// Auswählt die Seite, von der aus der Dialog aufgerufen wurde
		if (!string.IsNullOrEmpty(_selectedCaption))
			SelectItem(_selectedCaption);

		// Page selection happens first, then each page is filled; the secondary filter list comes
		// last, when all other controls are set.
		UpdateGui();

		// initialize source data
		UpdateSources();

		// initialize columns
		UpdateColumns();

		UpdateFilterGui();

		// update filter list
		UpdateColumnFilters();
	}

	// dialog data is being checked and accepted
	private void OkButtonClicked(object sender, EventArgs e)
	{
		// collect and check settings ...
		GatherSettings();
		
		// ...sources
		UpdateSourcesOnOk();

		// ...columns
		UpdateColumnsOnOk();

		// serialize filter settings
		UpdateFilter();

		// Reached only if none of the preceding steps threw.
		DialogResult = DialogResult.OK;
		Close();
	}

	// dialog is being cancelled
	private void CancelButtonClicked(object sender, EventArgs e)
	{
		// Closes without writing anything back, apart from a font already set by FontButtonClick.
		DialogResult = DialogResult.Cancel;
		Close();
	}

	// dialog has been closed
	protected override void Dispose(bool disposing)
	{
		// Disposes the components container when it was created; the base class then disposes the
		// form.
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	// sorts columns by their stored position
	private sealed class OrderComparer : IComparer
	{
		/// <summary>
		/// Orders entries by the stored primary value of their StationConfiguration; both arguments
		/// must be LabeledValue entries holding one.
		/// </summary>
		public int Compare(object x, object y)
		{
			LabeledValue first = (LabeledValue)x;
			LabeledValue second = (LabeledValue)y;
			// Equal positions compare as 0, so their relative order depends on the sort.
			int position = ((StationConfiguration)first.Value).GetPrimaryValue();
			return position.CompareTo(((StationConfiguration)second.Value).GetPrimaryValue());
		}
	}
}
