/*
 * Dialog that edits one SourceConfiguration. Load copies its name, enabled flag, filter switch,
 * checked input sources and a clone of its filter list into the controls, and every control change
 * sets _modified. OK writes the values back and reports OK only when _modified is set; otherwise
 * it closes with Cancel, so the caller sees no change.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using System;
using System.Linq;
using System.Windows.Forms;
using ListViewItem = System.Windows.Forms.ListViewItem;

/// <summary>
/// Summary description for EditSourceForm.
/// </summary>
sealed partial class EditSourceForm : Form
{
	private bool _modified;
	private SourceConfiguration _dataSource;

	public EditSourceForm(SourceConfiguration source)
	{
		this._dataSource = source ?? throw new BosMonArgumentNullException();
		this.InitializeComponent();
	}


	private void RefreshGpsItemsList()
	{
		using (this._lvTelegramFilter.BeginEndUpdateHelper())
		{
			this._lvTelegramFilter.Items.Clear();
			// Lists every source of the telegram event processor that is an ITelegramSource,
			// checked when the configuration already holds it.
			this._lvTelegramFilter.Items.AddRange(BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(PluginInfo.EventProcessorIdentifier)
				.Sources.Where(x => x is BosMon.Data.ITelegramSource).Select(MakeItem).ToArray());
		}
	}

	private ListViewItem MakeItem(ITelegramSource source)
	{
		return new ListViewItem(source.SourceDescription)
		{
			Tag = source,
			Checked = this._dataSource.GetSources().Contains(source)
		};
	}

	private void EditSourceForm_Load(object sender, EventArgs e)
	{
		this._tbSourceName.Text = this._dataSource.GetSourceName();
		this.checkedListBox2.Checked = this._dataSource.GetEnabled();
		this.bosMonSectionCheckBox2.Checked = this._dataSource.GetUseSourceFilter();

		this.RefreshGpsItemsList();

		// The filter list is cloned so edits in the control leave the configuration untouched
		// until OK imports them.
		this._efc.FilterList = (TelegramFilter.Filter.FilterList)this._dataSource.GetFilterList().Clone();

		// Filling the controls above can fire their change handlers, so the flag is cleared last.
		this._modified = false;
	}

	private void Lv_GPS_ItemChecked(object sender, ItemCheckedEventArgs e)
	{
		this._modified = true;
	}

	private void _btnOk_Click(object sender, EventArgs e)
	{
		if (this._modified)
		{
			// An empty name throws instead of saving; nothing has been written to the
			// configuration at this point.
			if (this._tbSourceName.Text.Length == 0) throw new BosMonException(VehicleLocationManager.Properties.Resources.VLMAN_PARAM_NAME_EMPTY);

			this._dataSource.SetEnabled(this.checkedListBox2.Checked);
			this._dataSource.SetSourceName(this._tbSourceName.Text);

			// The configuration's sources are replaced by the Tag of each checked item, in list
			// order.
			this._dataSource.SetSources(this._lvTelegramFilter.CheckedItems.Cast<ListViewItem>().Select(x => x.Tag as BosMon.Data.ITelegramSource).ToArray());

			this._dataSource.SetUseSourceFilter(this.bosMonSectionCheckBox2.Checked);

			this._dataSource.GetFilterList().Import((TelegramFilter.Filter.FilterList)this._efc.FilterList);

			this.DialogResult = DialogResult.OK;
		}
		else this.DialogResult = DialogResult.Cancel;

		this.Close();
	}

	private void _btnCancel_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
		this.Close();
	}

	private void _efc_FilterModified(object sender, EventArgs e)
	{
		this._modified = true;
	}

	private void _tbSourceName_TextChanged(object sender, EventArgs e)
	{
		this._modified = true;
	}

	private void bosMonSectionCheckBox2_CheckedChanged(object sender, EventArgs e)
	{
		this._modified = true;
	}

	private void checkedListBox2_CheckedChanged(object sender, EventArgs e)
	{
		this._modified = true;
	}
}
