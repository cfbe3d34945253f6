/*
 * Shows one of ten description tables at a time and lets the user add, edit, delete, search,
 * import and export entries in it. The constructor fills mDescriptionControls with one
 * DescriptionListController per table. The fixed order is 0 vehicles, 1 status, 2 FmsBos, 3
 * FmsLkz, 4 FmsOkz, 5 POCSAG addresses, 6 POCSAG functions, 7 TETRA GSSI, 8 TETRA ISSI and 9 Zvei,
 * and it must match the ten rows of LstContainerObjects and the numeric indexes used throughout.
 * Picking a row sets the static sSelectedIndex, which nearly every handler reads to find the
 * current table. Load begins a modification on the TETRA ISSI provider and FormClosed ends it.
 * Imports read a file into a store, let the user pick items, turn them into descriptions and merge
 * them through ImportDescriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading.Tasks;

using BosMon;
using BosMon.Gui;
using System.Text;
using BosMon.Data.Descriptions;
using AddTelegramDescriptions;
using AddTelegramDescriptions.Gui;
using AddTelegramDescriptions.Prefs;
using System.ComponentModel;
using BosMon.Exceptions;
using BosMon.UserManagement;
using System.Drawing;

internal sealed partial class DescriptionsForm : Form
{
	/// <summary>
	/// Source of every provider, the settings and the Loading/LoadingFinished notifications this
	/// form raises around bulk changes.
	/// </summary>
	private AddTelegramDescriptionsController mParent = null;
	private bool mDescriptionsModifed = false;
	/// <summary>
	/// Positional list: index N must be the table for row N of LstContainerObjects, because the
	/// switches and the literal indexes 0 to 9 in this class rely on it.
	/// </summary>
	private readonly List<DescriptionListController<IDescription>> mDescriptionControls = new List<DescriptionListController<IDescription>>();

	/// <summary>
	/// Static, so it outlives the form and Load can reselect the same table on the next open; -1
	/// means no table has been chosen yet.
	/// </summary>
	private static int sSelectedIndex = -1;
	/// <summary>
	/// Static copy of the search text; SearchBox_TextChanged keeps it current and Load puts it back
	/// into SearchBox.
	/// </summary>
	private static string sLastSearchText = string.Empty;

	/// <summary>
	/// Owns ImageListContainer and ListContextMenu, which are created with it, and is disposed in
	/// Dispose.
	/// </summary>
	private IContainer components;
	private ImageList ImageListContainer;
	private Panel PanelDescriptions;
	private BosMonListView PocsagAddressListView;
	private ColumnHeader colPocsagAddress1;
	private ColumnHeader colPocsagAddress2;
	private ColumnHeader colPocsagAddress3;
	private ColumnHeader colPocsagAddress4;
	private BosMonListView FmsBosListView;
	private ColumnHeader colFmsBos1;
	private ColumnHeader colFmsBos2;
	private ColumnHeader colFmsBos3;
	private BosMonListView FmsOkzListView;
	private ColumnHeader colFmsOkz1;
	private ColumnHeader colFmsOkz2;
	private ColumnHeader colFmsOkz3;
	private BosMonListView FmsLkzListView;
	private ColumnHeader colFmsLkz1;
	private ColumnHeader colFmsLkz2;
	private ColumnHeader colFmsLkz3;
	private BosMonListView ZveiListView;
	private ColumnHeader colZvei1;
	private ColumnHeader colZvei2;
	private ColumnHeader colZvei3;
	private ColumnHeader colZvei4;
	private ToolStrip MainToolStrip;
	private ToolStripButton BTN_CLOSE;
	private ToolStripSeparator ToolStripSeparator1;
	private ToolStripButton BTN_ADD;
	private ToolStripButton BTN_EDIT;
	private ToolStripButton BTN_DELETE;
	private ToolStripSeparator ToolStripSeparator2;
	/// <summary>
	/// Navigation list whose ten items, in insertion order, select the entry of
	/// mDescriptionControls with the same index.
	/// </summary>
	private BosMonListView LstContainerObjects;
	private ToolStripDropDownButton BTN_IMPORT;
	private ToolStripMenuItem MenuImportFiles;
	private ToolStripMenuItem MenuImportStatusList;
	private ToolStripMenuItem MenuImportZveiList;
	private ToolStripMenuItem MenuImportFmsFunctions;
	private ToolStripMenuItem MenuImportCsv;
	private ToolStripMenuItem MenuImportCsvFmsBos;
	private ToolStripMenuItem MenuImportCsvStatus;
	private ToolStripMenuItem MenuImportCsvFmsLkz;
	private ToolStripMenuItem MenuImportCsvFmsOkz;
	private ToolStripMenuItem MenuImportCsvVehicles;
	private ToolStripMenuItem MenuImportCsvPocsagAddresses;
	private ToolStripMenuItem MenuImportCsvZvei;
	private ToolStripDropDownButton BTN_EXPORT;
	private ToolStripMenuItem MenuExportCsv;
	private ToolStripMenuItem MenuExportCsvFmsBos;
	private ToolStripMenuItem MenuExportCsvStatus;
	private ToolStripMenuItem MenuExportCsvFmsLkz;
	private ToolStripMenuItem MenuExportCsvFmsOkz;
	private ToolStripMenuItem MenuExportCsvVehicles;
	private ToolStripMenuItem MenuExportCsvPocsagAddresses;
	private ToolStripMenuItem MenuExportCsvZvei;
	private ToolStripMenuItem MenuImportRecords;
	private VertRule VerticalRule;
	private BosMonListView PocsagFunctionsListView;
	private ColumnHeader colPocsagFunction1;
	private ColumnHeader colPocsagFunction2;
	private ColumnHeader colPocsagFunction3;
	private TextBox SearchBox;
	private Label SearchLabel;
	private ContextMenuStrip ListContextMenu;
	private ToolStripMenuItem MenuDelete;
	private ToolStripMenuItem MenuDeleteSelection;
	private ToolStripMenuItem MenuEdit;
	private ToolStripMenuItem MenuAdd;
	private ToolStripMenuItem MenuExport;
	private ToolStripMenuItem MenuExportAll;
	private ToolStripMenuItem MenuExportSelection;
	private ToolStripMenuItem MenuExportSelectionCsv;
	private BosMonListView TetraIssiListView;
	private ColumnHeader colTetraIssi1;
	private ColumnHeader colTetraIssi2;
	private Panel HeaderPanel;
	private Label HeaderLabel;
	private BosMonListView IssiListView;
	private ColumnHeader colVehicle3;
	private ColumnHeader colVehicle5;
	private ColumnHeader colVehicle6;
	private Panel SearchPanel;
	private Button BTN_CLEAR_SEARCH;
	private BosMonListView StatusListView;
	private ColumnHeader colStatus1;
	private ColumnHeader colStatus4;
	private ColumnHeader colStatus5;
	private ColumnHeader colStatus3;
	private ColumnHeader colStatus2;
	private ColumnHeader colVehicle2;
	private ToolStripMenuItem MenuMergeVehicles;
	private ToolStripMenuItem MenuImportCsvTetraIssi;
	private ToolStripMenuItem MenuExportCsvTetraIssi;
	private BosMonListView TetraGssiListView;
	private ColumnHeader colTetraGssi1;
	private ColumnHeader colTetraGssi3;
	private ColumnHeader colTetraGssi4;
	private ToolStripMenuItem MenuImportCsvTetraGssi;
	private ToolStripMenuItem MenuExportCsvTetraGssi;
	private ColumnHeader colTetraGssi2;
	private StatusStrip StatusBar;
	private ToolStripStatusLabel StatusbarMessage;
	private ToolStripSeparator ToolStripSeparator3;
	private ToolStripButton BTN_PREFERENCES;
	private ColumnHeader colVehicle1;
	private ToolStripDropDownButton BTN_TOOLS;
	private ToolStripMenuItem MenuApplyTetraIssi;
	private ToolStripMenuItem MenuApplyToVehicles;
	private ToolStripMenuItem MenuLoadDefaultSet;
	private ToolStripMenuItem MenuImportDefaults;
	private ToolStripMenuItem MenuImportDefaultStatus;
	private ColumnHeader colVehicle4;
	private ColumnHeader colVehicle8;
	private ColumnHeader colVehicle9;
	private ColumnHeader colVehicle7;
	private ColumnHeader colTetraIssi3;
	private ColumnHeader colTetraIssi4;
	private ColumnHeader colTetraIssi5;

	/// <summary>
	/// Builds the controller list after InitializeComponent has created the list views it wraps.
	/// Each entry gets three delegates: create calls the matching Edit method with null, activate
	/// edits the single selected row, and delete removes the selection from that table's store.
	/// </summary>
	public DescriptionsForm(AddTelegramDescriptionsController aParent)
		: base()
	{
		InitializeComponent();

		mParent = aParent;

		// Inserting at 0 to 9 into the empty list is the same as appending in order; the index
		// comments in this class depend on that order.
		mDescriptionControls.Insert(0, new VehicleListAdapter(this.IssiListView, mParent.GetTetraIssiProvider(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditVehicle(null);
			},
			delegate ()
			{
				// Editing works on one row only; with zero or several rows selected the activate
				// delegate does nothing.
				if (IssiListView.SelectedIndices.Count == 1)
					this.EditVehicle(IssiListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteVehicles();
			},
			false));
		mDescriptionControls.Insert(1, new DescriptionListAdapter(this.StatusListView, mParent.GetDescriptionRegistry(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditStatus(null);
			},
			delegate ()
			{
				if (StatusListView.SelectedItems.Count == 1)
					this.EditStatus(StatusListView.SelectedItems[0]);
			},
			delegate ()
			{
				// sSelectedIndex is read when the delegate runs, not when it is built, so it
				// points at whatever table is current at that moment.
				this.DeleteSelected<StatusDescription>(mDescriptionControls[sSelectedIndex], mParent.GetDescriptionRegistry());
			},
			false));
		// Registered with DESCRIPTION_PARTS.EDIT alone, so the flag tests in
		// LstContainerObjects_SelectedIndexChanged give this table a narrower button set than the
		// tables registered with ADD_EDIT_COPY_DELETE.
		mDescriptionControls.Insert(2, new DescriptionListController<IDescription>(this.FmsBosListView, mParent.GetFmsProvider().GetBosTable(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.EDIT,
			delegate ()
			{
				this.EditFmsBos(null);
			},
			delegate ()
			{
				if (FmsBosListView.SelectedIndices.Count == 1)
					this.EditFmsBos(FmsBosListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteSelected<FmsBosDescription>(mDescriptionControls[sSelectedIndex], mParent.GetFmsProvider().GetBosTable());
			},
			true, false));
		mDescriptionControls.Insert(3, new DescriptionListController<IDescription>(this.FmsLkzListView, mParent.GetFmsProvider().GetLkzCache(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditFmsLkz(null);
			},
			delegate ()
			{
				if (FmsLkzListView.SelectedIndices.Count == 1)
					this.EditFmsLkz(FmsLkzListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteSelected<FmsLkzDescription>(mDescriptionControls[sSelectedIndex], mParent.GetFmsProvider().GetLkzCache());
			},
			false, false));
		mDescriptionControls.Insert(4, new DescriptionListController<IDescription>(this.FmsOkzListView, mParent.GetFmsProvider().GetOkzCache(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditFmsOkz(null);
			},
			delegate ()
			{
				if (FmsOkzListView.SelectedIndices.Count == 1)
					this.EditFmsOkz(FmsOkzListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteSelected<FmsOkzDescription>(mDescriptionControls[sSelectedIndex], mParent.GetFmsProvider().GetOkzCache());
			},
			false, false));
		mDescriptionControls.Insert(5, new DescriptionListController<IDescription>(this.PocsagAddressListView, mParent.GetPocsagProvider().GetAddressCache(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditPocsagAddress(null);
			},
			delegate ()
			{
				if (PocsagAddressListView.SelectedIndices.Count == 1)
					this.EditPocsagAddress(PocsagAddressListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteSelected<PocsagAddressDescription>(mDescriptionControls[sSelectedIndex], mParent.GetPocsagProvider().GetAddressCache());
			},
			false, true));
		// Also EDIT only, like the FmsBos table at index 2.
		mDescriptionControls.Insert(6, new DescriptionListController<IDescription>(this.PocsagFunctionsListView, mParent.GetPocsagProvider().GetFunctionCache(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.EDIT,
			delegate ()
			{
				this.EditPocsagFunction(null);
			},
			delegate ()
			{
				if (PocsagFunctionsListView.SelectedIndices.Count == 1)
					this.EditPocsagFunction(PocsagFunctionsListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteSelected<PocsagFunctionDescription>(mDescriptionControls[sSelectedIndex], mParent.GetPocsagProvider().GetFunctionCache());
			},
			true, false));
		mDescriptionControls.Insert(7, new TetraGssiListAdapter(this.TetraGssiListView, mParent.GetTetraGssiProvider(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditTetraGssi(null);
			},
			delegate ()
			{
				if (TetraGssiListView.SelectedIndices.Count == 1)
					this.EditTetraGssi(TetraGssiListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteSelected<TetraGssiDescription>(mDescriptionControls[sSelectedIndex], mParent.GetTetraGssiProvider());
			},
			false));
		// Shows LocationDescriptions of the same TETRA ISSI provider that backs index 0, which is
		// why changes to either table mark the other as modified.
		mDescriptionControls.Insert(8, new DescriptionListItemMapper(this.TetraIssiListView, mParent.GetTetraIssiProvider().LocationDescriptions, DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditTetraIssi(null);
			},
			delegate ()
			{
				if (TetraIssiListView.SelectedIndices.Count == 1)
					this.EditTetraIssi(TetraIssiListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteTetraIssis();
			},
			false));
		mDescriptionControls.Insert(9, new DescriptionListController<IDescription>(this.ZveiListView, mParent.GetZveiProvider(), DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE,
			delegate ()
			{
				this.EditZvei(null);
			},
			delegate ()
			{
				if (ZveiListView.SelectedIndices.Count == 1)
					this.EditZvei(ZveiListView.SelectedItems[0]);
			},
			delegate ()
			{
				this.DeleteSelected<ZveiDescription>(mDescriptionControls[sSelectedIndex], mParent.GetZveiProvider());
			},
			false, true));
	}

	/// <summary>
	/// Prepares the form each time it opens. It starts the provider modification, restores the
	/// search text, hides and docks every list view, and then selects a navigation row so the
	/// chosen table is loaded.
	/// </summary>
	private void DescriptionsForm_Load(object sender, EventArgs e)
	{
		// Paired with EndModification in DescriptionsForm_FormClosed; the two calls bracket the
		// whole editing session.
		mParent.GetTetraIssiProvider().BeginModification();
		mParent.ResetStateCache();

		// Only done when the timeout setting is positive; FormClosed checks the same condition
		// before calling RefreshDescriptions.
		if (mParent.GetSettings().TimeoutSeconds > 0)
			mParent.SetDescriptionsVisible(true);

		// If the restored text differs from the box's current text, SearchBox_TextChanged runs and
		// filters the table at sSelectedIndex.
		SearchBox.Text = sLastSearchText;

		// All list views share one spot and fill the panel, and only the selected one is made
		// visible. Setting isModified makes the first display of each table call RefreshItems.
		foreach (DescriptionListController<IDescription> holder in mDescriptionControls)
		{
			holder.listView.Location = new Point(0, 0);
			holder.listView.Dock = DockStyle.Fill;
			holder.listView.Visible = false;
			// Forces every table to reload from its store the first time it is shown in this form
			// instance.
			holder.isModified = true;
		}

		// Selecting the row raises LstContainerObjects_SelectedIndexChanged, which shows and loads
		// the table. On the first open the first row is used.
		if (sSelectedIndex >= 0)
			LstContainerObjects.Items[sSelectedIndex].Selected = true;
		else
			LstContainerObjects.Items[0].Selected = true;

		// Safe to index, because a row was selected just above.
		LstContainerObjects.EnsureVisible(LstContainerObjects.SelectedIndices[0]);
		SearchBox.Select();
	}

	/// <summary>
	/// Shows the vehicle dialog once. On OK it attaches every child from the dialog's control to
	/// the new vehicle with AddDescription(child, true) and stores it through AddOrUpdate,
	/// returning what AddOrUpdate gives back. On cancel it returns null, and EditVehicle then
	/// leaves the list unchanged.
	/// </summary>
	private VehicleDescription EditEditCopyVehicleDescription(EditDescriptionGenericDlg<VehicleDescription> aDlg, DescriptionContext aRecords)
	{
		if (aDlg.ShowDialog() == DialogResult.OK)
		{
			VehicleDescription d = aDlg.Control.Item;
			foreach (IDescriptionWithParent child in ((EditVehicleDescriptionControl)aDlg.Control).Children)
				d.AddDescription(child, true);

			return aRecords.AddOrUpdate(d);
		}

		return null;
	}

	/// <summary>
	/// Keeps showing the dialog until the user cancels or enters a key that is not yet in aRecords.
	/// A duplicate key shows a message and reopens the dialog so the user can change the key. For
	/// status controls the proxy items are attached before the add. Cancel returns default(T).
	/// </summary>
	private T EditEditCopyStatusDescriptions<T>(EditDescriptionGenericDlg<T> aDlg, DescriptionStore2<T> aRecords)
		where T : IDescription
	{
		while (aDlg.ShowDialog() == DialogResult.OK)
		{
			IDescription d = aDlg.Control.Item;
			if (!aRecords.Exists(d))
			{
				EditVehicleStatusDescriptionControl ctrl = aDlg.Control as EditVehicleStatusDescriptionControl;
				if (ctrl != null)
				{
					StatusDescription sd = d as StatusDescription;
					if (sd != null)
						sd.SetDescriptions(ctrl.ProxyItems);
				}
				return aRecords.AddOrUpdate((T)d);
			}

			BosMonMessageBox.Show(ResourceStrings.GetString(401569221), ResourceStrings.GetString(401568573));
		}
		return default(T);
	}

	/// <summary>
	/// Removes every selected row of aHolder through RemoveItem. The helper suspends list redraw
	/// for the whole block, and the Loading/LoadingFinished pair is sent to mParent, with the
	/// finally block making sure LoadingFinished is sent even if a removal throws.
	/// </summary>
	private void DeleteSelected<T>(DescriptionListController<IDescription> aHolder, DescriptionStore2<T> aRecords)
		where T : IDescription
	{
		using (new ListViewBeginEndUpdateHelper(aHolder.listView))
		{
			mParent.OnDescriptionsAction(this, new DescriptionsActionEventArgs(DescriptionsActionEventArgs.ACTIONS.Loading));
			try
			{
				foreach (ListViewItem item in aHolder.listView.SelectedItems)
					aHolder.RemoveItem(item);
			}
			finally
			{
				mParent.OnDescriptionsAction(this, new DescriptionsActionEventArgs(DescriptionsActionEventArgs.ACTIONS.LoadingFinished));
			}
		}
	}

	/// <summary>
	/// Edits an existing record until it succeeds or the user cancels. The loop also ends when OK
	/// is pressed without changes, returning default(T). With the same key, aOriginal is updated in
	/// place with ReplaceBy and returned. With a new, unused key, aOriginal is removed and the
	/// edited object is returned. With a new key that already exists, a message is shown and the
	/// dialog reopens.
	/// </summary>
	public static T ReplaceRecord<T>(EditDescriptionGenericDlg<T> aDlg, T aOriginal, DescriptionStore2<T> aRecords)
		where T : IDescription
	{
		while ((aDlg.ShowDialog() == DialogResult.OK) && aDlg.Control.Modified)
		{
			IDescription edited = aDlg.Control.Item;
			// For example, editing key A and keeping A updates in place. Changing A to B, with B
			// unused, removes A and returns the new object. Changing A to an existing C shows the
			// message and loops.
			if (aRecords.GetKey(aOriginal) == aRecords.GetKey(edited))
			{
				EditVehicleStatusDescriptionControl statusCtrl = aDlg.Control as EditVehicleStatusDescriptionControl;
				if (statusCtrl != null)
				{
					// Status records are replaced together with the dialog's proxy items so that
					// their linked descriptions follow the edit.
					StatusDescription originalStatus = aOriginal as StatusDescription;
					if (originalStatus != null)
					{
						StatusDescription editedStatus = edited as StatusDescription;
						if (editedStatus != null)
						{
							originalStatus.ReplaceBy(editedStatus, statusCtrl.ProxyItems);
							return aOriginal;
						}
					}
				}
				aOriginal.ReplaceBy(edited);
				return aOriginal;
			}

			if (!aRecords.Exists(edited))
			{
				TetraIssiDescription originalIssi = aOriginal as TetraIssiDescription;
				// The parent vehicle is read before aOriginal is removed, so the edited ISSI can
				// be attached to that same vehicle afterwards.
				VehicleDescription parent = (originalIssi != null) ? originalIssi.Parent : null;

				aRecords.Remove(aOriginal);

				EditVehicleStatusDescriptionControl ctrl = aDlg.Control as EditVehicleStatusDescriptionControl;
				if (ctrl != null)
				{
					StatusDescription sd = edited as StatusDescription;
					if (sd != null)
						sd.SetDescriptions(ctrl.ProxyItems);
				}

				if (parent != null)
				{
					TetraIssiDescription editedIssi = edited as TetraIssiDescription;
					if (editedIssi != null)
						parent.AddDescription(editedIssi, true);
				}
				return (T)edited;
			}

			BosMonMessageBox.Show(ResourceStrings.GetString(401569850));
		}
		return default(T);
	}

	/// <summary>
	/// Shows the vehicle dialog once. Only on OK with a modified control does it replace
	/// aVehicleDescription in place, passing the dialog's children, and return the same instance;
	/// in every other case it returns null.
	/// </summary>
	public VehicleDescription EditEditCopyStatusIssi(EditDescriptionGenericDlg<VehicleDescription> aDlg, VehicleDescription aVehicleDescription, DescriptionContext aRecords)
	{
		if ((aDlg.ShowDialog() == DialogResult.OK) && aDlg.Control.Modified)
		{
			IDescription altd = aDlg.Control.Item;
			IDescriptionWithParent[] children = ((EditVehicleDescriptionControl)(aDlg.Control)).Children;
			aVehicleDescription.ReplaceBy((VehicleDescription)altd, children);
			return aVehicleDescription;
		}
		return null;
	}

	/// <summary>
	/// A null item means create; otherwise the vehicle stored in the row's Tag is edited. Each path
	/// updates the list only when the helper returns a description.
	/// </summary>
	private void EditVehicle(ListViewItem aItem)
	{
		if (aItem == null)
		{
			EditDescriptionGenericDlg<VehicleDescription> dlg = new EditDescriptionGenericDlg<VehicleDescription>(ResourceStrings.GetString(401569986), new EditVehicleDescriptionControl());
			VehicleDescription desc = this.EditEditCopyVehicleDescription(dlg, mParent.GetTetraIssiProvider());
			if (desc != null)
			{
				// AddItem then UpdateView puts the new vehicle into the list and redraws it.
				mDescriptionControls[0].AddItem(desc);
				mDescriptionControls[0].UpdateView();
			}
		}
		else
		{
			VehicleDescription desc = (VehicleDescription)aItem.Tag;
			EditDescriptionGenericDlg<VehicleDescription> dlg = new EditDescriptionGenericDlg<VehicleDescription>(ResourceStrings.GetString(401569181), new EditVehicleDescriptionControl(desc, false));
			if ((desc = this.EditEditCopyStatusIssi(dlg, desc, mParent.GetTetraIssiProvider())) != null)
			{
				mDescriptionControls[0].UpdateItem(aItem, desc);
				mDescriptionControls[0].UpdateView();
			}
		}
		// The ISSI table at index 8 reads the same provider, so it is marked for reload. This
		// happens even when the dialog was cancelled.
		mDescriptionControls[8].isModified = true;
	}

	/// <summary>
	/// Writes each status row's count of linked descriptions into column 2. Every row's Tag must be
	/// a StatusDescription and every row needs at least three subitems.
	/// </summary>
	private void UpdateStatusDescriptionCounts()
	{
		using (new ListViewBeginEndUpdateHelper(StatusListView))
		{
			foreach (ListViewItem item in StatusListView.Items)
				item.SubItems[2].Text = ((StatusDescription)item.Tag).Descriptions.Count.ToString();
		}
	}

	/// <summary>
	/// Switches the visible table to match the navigation selection.
	/// </summary>
	private void LstContainerObjects_SelectedIndexChanged(object aSender, EventArgs aE)
	{
		// A selection change can pass briefly through an empty selection. Once a table has been
		// shown, that empty state is ignored so the current table stays visible.
		if (LstContainerObjects.SelectedIndices.Count != 1 && sSelectedIndex > -1)
			return;

		foreach (DescriptionListController<IDescription> holder in mDescriptionControls)
			holder.listView.Visible = false;

		// Reached with no selection only before any table was chosen; the action buttons are
		// hidden until one is.
		if (LstContainerObjects.SelectedIndices.Count != 1)
		{
			BTN_ADD.Visible = false;
			BTN_EDIT.Visible = false;
			BTN_DELETE.Visible = false;
			return;
		}

		sSelectedIndex = LstContainerObjects.SelectedIndices[0];

		DescriptionListController<IDescription> current = mDescriptionControls[sSelectedIndex];
		// Tables marked modified reload from the store, apply the filter and then redraw, in that
		// order. Unchanged tables only have the current search text applied again.
		if (current.isModified)
		{
			current.RefreshItems();
			this.ApplyFilter(sSelectedIndex);
			current.UpdateView();
			current.isModified = false;
		}
		else
		{
			this.ApplyFilter(sSelectedIndex);
		}

		mDescriptionControls[sSelectedIndex].listView.Visible = true;
		mDescriptionControls[sSelectedIndex].listView.DeselectAllItems();
		HeaderLabel.Text = LstContainerObjects.SelectedItems[0].Text;

		// A button is shown only when the table's filter contains every bit of the flag tested;
		// BTN_DELETE needs all of ADD_EDIT_COPY_DELETE.
		BTN_ADD.Visible = (mDescriptionControls[sSelectedIndex].descriptionFilter & DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD) == DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD;
		BTN_DELETE.Visible = (mDescriptionControls[sSelectedIndex].descriptionFilter & DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE) == DescriptionListController<IDescription>.DESCRIPTION_PARTS.ADD_EDIT_COPY_DELETE;
		BTN_EDIT.Visible = (mDescriptionControls[sSelectedIndex].descriptionFilter & DescriptionListController<IDescription>.DESCRIPTION_PARTS.EDIT) == DescriptionListController<IDescription>.DESCRIPTION_PARTS.EDIT;

		// Refreshes the status text and the enabled states for the newly shown table.
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	/// <summary>
	/// Runs the current table's activate delegate, which edits only when exactly one row is
	/// selected.
	/// </summary>
	private void BTN_EDIT_Click(object aSender, EventArgs aE)
	{
		this.mDescriptionControls[sSelectedIndex].onActivate.Invoke();
	}

	/// <summary>
	/// Runs the current table's create delegate, which opens the matching dialog with no item.
	/// </summary>
	private void BTN_ADD_Click(object aSender, EventArgs aE)
	{
		this.mDescriptionControls[sSelectedIndex].onCreate.Invoke();
	}

	/// <summary>
	/// Deleting ISSI rows changes the provider that the vehicle table reads, so index 0 is marked
	/// for reload.
	/// </summary>
	private void DeleteTetraIssis()
	{
		this.DeleteSelected<TetraIssiDescription>(mDescriptionControls[sSelectedIndex], mParent.GetTetraIssiProvider().LocationDescriptions);
		mDescriptionControls[0].isModified = true;
	}

	/// <summary>
	/// Deleting vehicles changes what the ISSI table at index 8 shows, so it is marked for reload.
	/// </summary>
	private void DeleteVehicles()
	{
		this.DeleteSelected<VehicleDescription>(mDescriptionControls[sSelectedIndex], mParent.GetTetraIssiProvider());
		mDescriptionControls[8].isModified = true;
	}

	/// <summary>
	/// Deletes after the user confirms. Only Yes continues; No and Cancel both return without any
	/// change.
	/// </summary>
	private void BTN_DELETE_Click(object aSender, EventArgs aE)
	{
		if (BosMonMessageBox.Show(ResourceStrings.GetString(401570021), ResourceStrings.GetString(401569959), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
			return;

		// Runs the delete delegate registered for the current table in the constructor.
		mDescriptionControls[sSelectedIndex].onDelete.Invoke();

		// Maps the table index to its store and delete routine; an index outside 0 to 9 throws
		// BosMonInternalException.
		switch (sSelectedIndex)
		{
			case 9:
				this.DeleteSelected<ZveiDescription>(mDescriptionControls[sSelectedIndex], mParent.GetZveiProvider());
				return;
			case 2:
				this.DeleteSelected<FmsBosDescription>(mDescriptionControls[sSelectedIndex], mParent.GetFmsProvider().GetBosTable());
				return;
			case 3:
				this.DeleteSelected<FmsLkzDescription>(mDescriptionControls[sSelectedIndex], mParent.GetFmsProvider().GetLkzCache());
				return;
			case 4:
				this.DeleteSelected<FmsOkzDescription>(mDescriptionControls[sSelectedIndex], mParent.GetFmsProvider().GetOkzCache());
				return;
			case 5:
				this.DeleteSelected<PocsagAddressDescription>(mDescriptionControls[sSelectedIndex], mParent.GetPocsagProvider().GetAddressCache());
				return;
			case 6:
				this.DeleteSelected<PocsagFunctionDescription>(mDescriptionControls[sSelectedIndex], mParent.GetPocsagProvider().GetFunctionCache());
				return;
			case 7:
				this.DeleteSelected<TetraGssiDescription>(mDescriptionControls[sSelectedIndex], mParent.GetTetraGssiProvider());
				return;
			case 8:
				this.DeleteTetraIssis();
				return;
			case 1:
				this.DeleteSelected<StatusDescription>(mDescriptionControls[sSelectedIndex], mParent.GetDescriptionRegistry());
				return;
			case 0:
				this.DeleteVehicles();
				return;
			default:
				throw new BosMonInternalException(ResourceStrings.GetString(401570141));
		}
	}

	private void BTN_CLOSE_Click(object aSender, EventArgs aE)
	{
		Close();
	}

	/// <summary>
	/// Ends the provider modification started in Load, then applies the description state. A
	/// refresh follows only when the timeout setting is positive, as in Load.
	/// </summary>
	private void DescriptionsForm_FormClosed(object aSender, FormClosedEventArgs aE)
	{
		mParent.GetTetraIssiProvider().EndModification();
		mParent.ApplyDescriptionState(true, false);
		if (mParent.GetSettings().TimeoutSeconds > 0)
			mParent.RefreshDescriptions();
	}

	/// <summary>
	/// Builds the status text from a base string and the current table. A count is added when more
	/// than one row is selected. With a search active, it shows rows shown against the total;
	/// without one, only the total. For example, 3 selected rows and a filter that leaves 5 of 40
	/// rows give the base text, then 3, then 5 and 40.
	/// </summary>
	private void UpdateStatusBarText()
	{
		DescriptionListController<IDescription> d = mDescriptionControls[sSelectedIndex];
		String s = ResourceStrings.GetString(401570126);
		if (d.listView.SelectedItems.Count > 1)
			s += String.Format(ResourceStrings.GetString(401570169), d.listView.SelectedItems.Count);

		if (SearchBox.Text.Length > 0)
			s += String.Format(ResourceStrings.GetString(401570071), d.listView.Items.Count, d.listItems.Count);
		else
			s += String.Format(ResourceStrings.GetString(401570100), d.listItems.Count);

		this.StatusbarMessage.Text = s;
	}

	private void OnToolStripItemsStateChanged()
	{
		// Index 2 only ever toggles Edit, and enables it for exactly one selected row. The other
		// tables enable Delete for any selection, but Edit only for exactly one row.
		ListView l = mDescriptionControls[sSelectedIndex].listView;
		if (sSelectedIndex == 2)
		{
			if (l.SelectedIndices.Count == 1)
			{
				BTN_EDIT.Enabled = true;
			}
			else
			{
				BTN_EDIT.Enabled = false;
			}
		}
		else
		{
			if (l.SelectedIndices.Count > 1)
			{
				BTN_EDIT.Enabled = false;
				BTN_DELETE.Enabled = true;
			}
			else if (l.SelectedIndices.Count == 1)
			{
				BTN_EDIT.Enabled = true;
				BTN_DELETE.Enabled = true;
			}
			else
			{
				BTN_EDIT.Enabled = false;
				BTN_DELETE.Enabled = false;
			}
		}
	}

	/// <summary>
	/// The selection handlers refresh the status text and the toolbar states for the current table.
	/// </summary>
	private void ZveiListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	private void FmsOkzListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	private void FmsLkzListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	/// <summary>
	/// This handler updates only the toolbar states, not the status text.
	/// </summary>
	private void FmsBosListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		this.OnToolStripItemsStateChanged();
	}

	private void PocsagAddressListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	private void IssiListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	private void TetraIssiListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	private void StatusListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	private void TetraGssiListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateStatusBarText();
		this.OnToolStripItemsStateChanged();
	}

	/// <summary>
	/// Each resize handler passes its own list view to AdjustColumns.
	/// </summary>
	private void FmsOkzListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(FmsOkzListView);
	}

	private void PocsagAddressListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(PocsagAddressListView);
	}

	private void FmsLkzListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(FmsLkzListView);
	}

	private void ZveiListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(ZveiListView);
	}

	private void FmsBosListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(FmsBosListView);
	}

	private void TetraIssiListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(TetraIssiListView);
	}

	private void IssiListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(IssiListView);
	}

	private void TetraGssiListView_Resize(object aSender, EventArgs aE)
	{
		this.AdjustColumns(TetraGssiListView);
	}

	/// <summary>
	/// Exports an entire table, chosen by index, to a file. It uses the same dialog filter string
	/// as the CSV import menus. The collection is built from a snapshot of the store taken before
	/// the save dialog opens. Index 6 and unknown indexes export nothing.
	/// </summary>
	private void ExportDescriptions(int aIndex)
	{
		SaveFileDialog sfd = new SaveFileDialog();
		sfd.Filter = ResourceStrings.GetString(401570110);

		switch (aIndex)
		{
			case 2:
				this.HandleFileExport(sfd, DescriptionCollection<IDescription>.FromDescriptions(mParent.GetFmsProvider().GetBosTable().ToArray()));
				return;
			case 3:
				this.HandleFileExport(sfd, DescriptionCollection<IDescription>.FromDescriptions(mParent.GetFmsProvider().GetLkzCache().ToArray()));
				return;
			case 4:
				this.HandleFileExport(sfd, DescriptionCollection<IDescription>.FromDescriptions(mParent.GetFmsProvider().GetOkzCache().ToArray()));
				return;
			case 5:
				this.HandleFileExport(sfd, DescriptionCollection<IDescriptionWithLocation>.FromLocatedDescriptions(mParent.GetPocsagProvider().GetAddressCache().ToArray()));
				return;
			case 9:
				this.HandleFileExport(sfd, DescriptionCollection<IDescriptionWithLocation>.FromLocatedDescriptions(mParent.GetZveiProvider().ToArray()));
				return;
			case 8:
				this.HandleFileExport(sfd, DescriptionCollection<TetraIssiDescription>.FromIssiDescriptions(mParent.GetTetraIssiProvider().LocationDescriptions.ToArray()));
				return;
			case 1:
				this.HandleFileExport(sfd, DescriptionCollection<StatusDescription>.FromStatusDescriptions(mParent.GetDescriptionRegistry().ToArray()));
				return;
			case 0:
				this.HandleFileExport(sfd, DescriptionCollection<VehicleDescription>.FromVehicleDescriptions(mParent.GetTetraIssiProvider().ToArray()));
				return;
			case 7:
				this.HandleFileExport(sfd, DescriptionCollection<TetraGssiDescription>.FromGssiDescriptions(mParent.GetTetraGssiProvider().ToArray()));
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Writes only after the user confirms a file name. An empty collection shows a message and
	/// writes no file. Otherwise the file is written as UTF-8 and a message reports the number of
	/// items written.
	/// </summary>
	private void HandleFileExport(SaveFileDialog aDialog, IItemProvider aProvider)
	{
		if (aDialog.ShowDialog() == DialogResult.OK)
		{
			if (aProvider.GetItems().Count == 0)
			{
				BosMonMessageBox.Show(ResourceStrings.GetString(401570293));
				return;
			}

			aProvider.WriteFile(aDialog.FileName, Encoding.UTF8);
			BosMonMessageBox.Show(String.Concat(ResourceStrings.GetString(401570202), aProvider.GetItemCount().ToString(), ResourceStrings.GetString(401570229)));
		}
	}

	/// <summary>
	/// Adds each description to aHolder's records and returns how many were added or overwritten. A
	/// record whose key already exists asks the user, unless a remembered choice applies. Yes
	/// overwrites, No skips, and Cancel stops the loop but keeps everything added so far. Any other
	/// dialog result throws. The import is wrapped in Loading/LoadingFinished notifications.
	/// </summary>
	private int ImportDescriptions<T>(T[] aDescriptions, DescriptionListController<T> aHolder)
		where T : IDescription
	{
		int count = 0;
		IDescriptionRecords<T> records = aHolder.records;
		// Ask means that no choice is remembered yet. A remembered choice lasts only for this
		// call.
		OverwriteMode rememberedMode = OverwriteMode.Ask;

		mParent.OnDescriptionsAction(this, new DescriptionsActionEventArgs(DescriptionsActionEventArgs.ACTIONS.Loading));
		try
		{
			foreach (T desc in aDescriptions)
			{
				if (records.Exists(desc))
				{
					// For example, with 5 descriptions of which 2 already exist, answering Yes
					// with RememberSettings on the first duplicate overwrites both without asking
					// again, and the count is 5.
					OverwriteMode mode = rememberedMode;
					if (mode == OverwriteMode.Ask)
					{
						OverwriteRecordDlg dlg = new OverwriteRecordDlg(records.Get(records.GetKey(desc)), desc);
						DialogResult dr = dlg.ShowDialog();
						if (dr == DialogResult.Cancel)
							break;

						if (dr == DialogResult.Yes)
							mode = OverwriteMode.Overwrite;
						else if (dr == DialogResult.No)
							mode = OverwriteMode.Skip;
						else
							throw new BosMonInternalException();

						if (dlg.RememberSettings)
							rememberedMode = mode;
					}

					// Skipped records are not counted. Overwritten records fall through to
					// records.Add and are counted.
					if (mode == OverwriteMode.Skip)
						continue;
				}

				records.Add(desc);
				count++;
			}
		}
		finally
		{
			mParent.OnDescriptionsAction(this, new DescriptionsActionEventArgs(DescriptionsActionEventArgs.ACTIONS.LoadingFinished));
		}
		return count;
	}

	/// <summary>
	/// Shared import path. It reads the chosen file into aStore, shows all of its items in
	/// ItemPickerForm, and passes the picked items, each cast to T, to aHandler. A cast fails if
	/// the store produces records of another type. The status text is refreshed whenever a file was
	/// chosen, even if the picker was cancelled.
	/// </summary>
	private void HandleFileImport<T>(OpenFileDialog aDialog, IItemStore aStore, Action<IEnumerable<T>> aHandler)
		where T : IRecord
	{
		if (aDialog.ShowDialog() == DialogResult.OK)
		{
			aStore.ReadFile(aDialog.FileName);

			ItemPickerForm picker = new ItemPickerForm();
			picker.SetItems(aStore.GetItems());
			if (picker.ShowDialog() == DialogResult.OK)
			{
				if (picker.GetItems().Count == 0)
					BosMonMessageBox.Show(ResourceStrings.GetString(401570222));
				else
					aHandler(picker.GetItems().Select(aRecord => (T)aRecord).ToArray());
			}

			UpdateStatusBarText();
		}
	}

	/// <summary>
	/// Builds POCSAG address descriptions from the picked entries. An entry whose constructor
	/// throws BosMonArgumentException is skipped and replaced by a general message. Only the last
	/// such error is kept. All valid entries are imported and the table is reloaded before that
	/// error is thrown, so a partial import stays in place.
	/// </summary>
	private void HandlePocsagAddressImport(IEnumerable<IDescribedEntry> aEntries)
	{
		Exception error = null;
		List<PocsagAddressDescription> descs = new List<PocsagAddressDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[5];
		foreach (IDescribedEntry entry in aEntries)
		{
			try
			{
				PocsagAddressDescription desc = new PocsagAddressDescription(entry.GetAddress(), entry.GetTitle(), entry.GetCode(), entry.GetDescription());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		// The count returned by ImportDescriptions is not used here.
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(5);
		holder.UpdateView();
		// For example, with 10 entries of which 2 are invalid, 8 are imported and shown, then one
		// exception is thrown.
		if (error != null)
			throw error;
	}

	/// <summary>
	/// Same pattern as HandlePocsagAddressImport, for the Zvei table at index 9.
	/// </summary>
	private void HandleZveiImport(IEnumerable<IDescribedEntry> aEntries)
	{
		Exception error = null;
		List<ZveiDescription> descs = new List<ZveiDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[9];
		foreach (IDescribedEntry entry in aEntries)
		{
			try
			{
				ZveiDescription desc = new ZveiDescription(entry.GetAddress(), entry.GetTitle(), entry.GetCode(), entry.GetDescription());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(9);
		holder.UpdateView();
		if (error != null)
			throw error;
	}

	private void HandleRecordImport(IEnumerable<RecordEntry> aRecords)
	{
	}

	/// <summary>
	/// Same pattern for the ISSI table. Mapping rows there changes what the vehicle table sees, but
	/// only HandleVehicleImport marks another table here.
	/// </summary>
	private void HandleTetraIssiImport(IEnumerable<FieldRecord> aRecords)
	{
		Exception error = null;
		List<TetraIssiDescription> descs = new List<TetraIssiDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[8];
		foreach (FieldRecord r in aRecords)
		{
			try
			{
				// The first field is left-padded with zeros to eight characters, so 1234 becomes
				// 00001234; longer values stay unchanged.
				TetraIssiDescription desc = new TetraIssiDescription(r.GetFirstField().PadLeft(8, '0'), r.GetSecondField(), r.GetThirdField(), r.GetFourthField(), r.GetFifthField());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(8);
		holder.UpdateView();
		if (error != null)
			throw error;
	}

	/// <summary>
	/// Same pattern for the GSSI table. The mode column is matched to TetraGssiDescription.MODE by
	/// name, ignoring case.
	/// </summary>
	private void HandleTetraGssiImport(IEnumerable<DescriptionColumnsRow> aRows)
	{
		Exception error = null;
		List<TetraGssiDescription> descs = new List<TetraGssiDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[7];
		foreach (DescriptionColumnsRow row in aRows)
		{
			try
			{
				TetraGssiDescription desc = new TetraGssiDescription(row.GetFirstColumn(), (TetraGssiDescription.MODE)Enum.Parse(typeof(TetraGssiDescription.MODE), row.GetSecondColumn(), true), row.GetThirdColumn(), row.GetFourthColumn());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
			catch (ArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(7);
		holder.UpdateView();
		if (error != null)
			throw error;
	}

	/// <summary>
	/// Same pattern for the FmsOkz table at index 4.
	/// </summary>
	private void HandleFmsOkzImport(IEnumerable<INamedEntry> aEntries)
	{
		Exception error = null;
		List<FmsOkzDescription> descs = new List<FmsOkzDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[4];
		foreach (INamedEntry entry in aEntries)
		{
			try
			{
				FmsOkzDescription desc = new FmsOkzDescription(entry.GetAddress(), entry.GetCode(), entry.GetDescription());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(4);
		holder.UpdateView();
		if (error != null)
			throw error;
	}

	/// <summary>
	/// Builds status descriptions and links them to existing cached entries named in the sixth and
	/// seventh text columns.
	/// </summary>
	private void HandleStatusImport(IEnumerable<TelegramDisplayStrings> aRecords)
	{
		Exception error = null;
		List<StatusDescription> descs = new List<StatusDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[1];
		foreach (TelegramDisplayStrings r in aRecords)
		{
			try
			{
				// Only an exact match with this resource string means FromVehicle; any other
				// value, including null, gives ToVehicle.
				StatusDescription.DIRECTION direction = (r.SecondText() == ResourceStrings.GetString(401570318)) ? StatusDescription.DIRECTION.FromVehicle : StatusDescription.DIRECTION.ToVehicle;

				// Keys are comma-separated, and empty entries are dropped. A null column yields a
				// null sequence, which is replaced by an empty sequence below. The lookups are
				// lazy and run at children.ToArray() inside the try block.
				IEnumerable<StatusDescriptionProxy> issis = r.SeventhText()?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)?.Select(aKey => mParent.GetDescriptionRegistry().statusCache.Get(mParent.GetDescriptionRegistry().statusCache.ComputeKey(aKey, direction)));
				IEnumerable<StatusProxy> gssis = r.SixthText()?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)?.Select(aKey => mParent.GetDescriptionRegistry().statusDescriptionCache.Get(mParent.GetDescriptionRegistry().statusDescriptionCache.BuildKey(aKey, direction)));

				IEnumerable<IDescriptionWithParent> children = (issis ?? Enumerable.Empty<IDescriptionWithParent>()).Concat(gssis ?? Enumerable.Empty<IDescriptionWithParent>());

				// The status type is always the enum default, because the imported columns do not
				// supply one.
				StatusDescription desc = new StatusDescription(r.FirstText(), direction, default(StatusDescription.STATUS_TYPE), r.ThirdText(), r.FourthText(), r.ForeColor(), r.BackColor(), children.ToArray());
				descs.Add(desc);
			}
			catch (BosMonArgumentException ex)
			{
				// Unlike the other handlers, this one adds the original exception message to the
				// error text.
				error = new BosMonArgumentException(ResourceStrings.GetString(401570358) + ex.Message);
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(1);
		holder.UpdateView();
		if (error != null)
			throw error;
	}

	/// <summary>
	/// Builds vehicle descriptions, linking ISSI entries and FMS vehicle ids listed in
	/// comma-separated columns. It then marks the ISSI table for reload, because both tables read
	/// the same provider.
	/// </summary>
	private void HandleVehicleImport(IEnumerable<RadioRecord> aRecords)
	{
		Exception error = null;
		// Account tags are looked up once for the whole import, not once per record.
		IAccountTags accountTags = BosMon.Instance.Host.GetAccessManager().AccountTags;
		List<VehicleDescription> descs = new List<VehicleDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[0];
		foreach (RadioRecord r in aRecords)
		{
			try
			{
				IEnumerable<TetraIssiDescription> issis = r.GetIssis()?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)?.Select(aIssi => mParent.GetTetraIssiProvider().LocationDescriptions.Get(mParent.GetTetraIssiProvider().LocationDescriptions.ParseIssi(aIssi)));
				IEnumerable<FmsFzgDescription> vehicles = r.GetFmsIds()?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)?.Select(aId => mParent.GetTetraIssiProvider().Descriptions.Get(mParent.GetTetraIssiProvider().Descriptions.ParseVehicleId(aId)));

				IEnumerable<IDescriptionWithParent> children = (issis ?? Enumerable.Empty<IDescriptionWithParent>()).Concat(vehicles ?? Enumerable.Empty<IDescriptionWithParent>());

				// The tag column is split on commas without dropping empty entries. The location
				// is always the GeoCoordinates default.
				VehicleDescription desc = new VehicleDescription(r.GetColumn1(), r.GetColumn2(), r.GetColumn3(), r.GetColumn4(), r.GetColumn5(), r.GetColumn6(), r.GetColumn7(), r.GetColumn8(), new VehicleDescription.OCCUPANCY(r.GetOccupancy()), default(BosMon.Data.Location.GeoCoordinates), accountTags.Get(r.GetTags()?.Split(new char[] { ',' })), children.ToArray());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(0);
		holder.UpdateView();
		mDescriptionControls[8].isModified = true;
		if (error != null)
			throw error;
	}

	private void HandleFmsBosImport(IEnumerable<ColumnTriplet> aEntries)
	{
		Exception error = null;
		DescriptionListController<IDescription> holder = mDescriptionControls[2];
		List<FmsBosDescription> descs = new List<FmsBosDescription>();
		foreach (ColumnTriplet entry in aEntries)
		{
			try
			{
				FmsBosDescription desc = new FmsBosDescription(entry.GetAddress(), entry.GetCode(), entry.GetDescription());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(2);
		holder.UpdateView();
		if (error != null)
			throw error;
	}

	private void HandleFmsLkzImport(IEnumerable<ColumnTriplet> aEntries)
	{
		Exception error = null;
		List<FmsLkzDescription> descs = new List<FmsLkzDescription>();
		DescriptionListController<IDescription> holder = mDescriptionControls[3];
		foreach (ColumnTriplet entry in aEntries)
		{
			try
			{
				FmsLkzDescription desc = new FmsLkzDescription(entry.GetAddress(), entry.GetCode(), entry.GetDescription());
				descs.Add(desc);
			}
			catch (BosMonArgumentException)
			{
				error = new BosMonArgumentException(ResourceStrings.GetString(401570382));
			}
		}

		IDescription[] items = descs.ToArray();
		this.ImportDescriptions<IDescription>(items, holder);
		holder.RefreshItems();
		this.ApplyFilter(3);
		holder.UpdateView();
		if (error != null)
			throw error;
	}

	private void MenuImportStatusList_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570441);

		this.HandleFileImport<RecordEntry>(ofd, new StatusLoader(), this.HandleRecordImport);
	}

	private void MenuImportRecords_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570757);

		this.HandleFileImport<ShortRecord>(ofd, new RecordLoader(), this.HandleFmsOkzImport);
	}

	private void MenuImportZveiList_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570544);

		this.HandleFileImport<ReportRecord>(ofd, new AddressListLoader(), this.HandleZveiImport);
	}

	private void MenuImportFmsFunctions_Click(object aSender, EventArgs aE)
	{
		// A three-way question: Cancel returns before any file dialog opens. No and Yes pick
		// different loaders, and both feed HandlePocsagAddressImport. Button2 is preselected.
		DialogResult dr = MessageBox.Show(ResourceStrings.GetString(401570638), ResourceStrings.GetString(401570588), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		if (dr == DialogResult.Cancel)
			return;

		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570560);

		if (dr == DialogResult.No)
		{
			this.HandleFileImport<ProfileRecord>(ofd, new ProfileRecordLoader(), this.HandlePocsagAddressImport);
			return;
		}
		if (dr == DialogResult.Yes)
		{
			this.HandleFileImport<DeviceRecord>(ofd, new TelegramPartAdder(), this.HandlePocsagAddressImport);
		}
	}

	private void MenuImportCsvFmsBos_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		// The collection created from null serves here as the IItemStore that reads the CSV file
		// for the picker.
		this.HandleFileImport<ColumnTriplet>(ofd, DescriptionCollection<IDescription>.FromDescriptions(null), this.HandleFmsBosImport);
	}

	private void MenuImportCsvVehicles_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<RadioRecord>(ofd, DescriptionCollection<IDescription>.FromVehicleDescriptions(null), this.HandleVehicleImport);
	}

	private void MenuImportCsvFmsLkz_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<ColumnTriplet>(ofd, DescriptionCollection<IDescription>.FromDescriptions(null), this.HandleFmsLkzImport);
	}

	private void MenuImportCsvZvei_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<LocatedRecord>(ofd, DescriptionCollection<IDescriptionWithLocation>.FromLocatedDescriptions(null), this.HandleZveiImport);
	}

	private void MenuImportCsvStatus_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<TelegramDisplayStrings>(ofd, DescriptionCollection<IDescription>.FromStatusDescriptions(null), this.HandleStatusImport);
	}

	private void MenuImportCsvFmsOkz_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<ColumnTriplet>(ofd, DescriptionCollection<IDescription>.FromDescriptions(null), this.HandleFmsOkzImport);
	}

	private void MenuImportCsvPocsagAddresses_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<LocatedRecord>(ofd, DescriptionCollection<IDescription>.FromLocatedDescriptions(null), this.HandlePocsagAddressImport);
	}

	private void MenuImportCsvTetraIssi_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<FieldRecord>(ofd, DescriptionCollection<IDescription>.FromIssiDescriptions(null), this.HandleTetraIssiImport);
	}

	private void MenuImportCsvTetraGssi_Click(object aSender, EventArgs aE)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.CheckFileExists = true;
		ofd.Filter = ResourceStrings.GetString(401570110);

		this.HandleFileImport<DescriptionColumnsRow>(ofd, DescriptionCollection<IDescription>.FromGssiDescriptions(null), this.HandleTetraGssiImport);
	}

	private void MenuExportCsvFmsBos_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(2);
	}

	private void MenuExportCsvVehicles_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(0);
	}

	private void MenuExportCsvTetraGssi_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(7);
	}

	private void MenuExportCsvFmsLkz_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(3);
	}

	private void MenuExportCsvFmsOkz_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(4);
	}

	private void MenuExportCsvZvei_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(9);
	}

	private void MenuExportCsvStatus_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(1);
	}

	private void MenuExportCsvPocsagAddresses_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(5);
	}

	private void MenuExportCsvTetraIssi_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(8);
	}

	/// <summary>
	/// Applies the current search text to the table at aIndex and updates the status text. Callers
	/// must pass a valid index, because nothing here checks it.
	/// </summary>
	private void ApplyFilter(int aIndex)
	{
		mDescriptionControls[aIndex].Filter(SearchBox.Text);
		UpdateStatusBarText();
	}

	private void PocsagFunctionsListView_SelectedIndexChanged(object aSender, EventArgs aE)
	{
		if (PocsagFunctionsListView.SelectedIndices.Count == 1)
		{
			BTN_EDIT.Enabled = true;
			return;
		}
		BTN_DELETE.Enabled = false;
	}

	/// <summary>
	/// Selects the rows of the current table that match the search text and shows a message when
	/// none do.
	/// </summary>
	private void SearchNext_Click(object aSender, EventArgs aE)
	{
		DescriptionListController<IDescription> holder = mDescriptionControls[sSelectedIndex];
		if (!holder.SelectMatching(SearchBox.Text))
			BosMonMessageBox.Show(ResourceStrings.GetString(401570706));
	}

	/// <summary>
	/// Saves the text statically for the next open. The clear button is enabled only while text is
	/// present, and the filter is applied on every change.
	/// </summary>
	private void SearchBox_TextChanged(object aSender, EventArgs aE)
	{
		sLastSearchText = SearchBox.Text;
		BTN_CLEAR_SEARCH.Enabled = SearchBox.Text.Length > 0;
		this.ApplyFilter(sSelectedIndex);
	}

	/// <summary>
	/// Pressing Return applies the filter again, even when the text has not changed.
	/// </summary>
	private void SearchBox_KeyDown(object aSender, KeyEventArgs aE)
	{
		if (aE.KeyCode == Keys.Return)
			this.ApplyFilter(sSelectedIndex);
	}

	/// <summary>
	/// Sets which context menu items are visible for the current selection and returns whether the
	/// menu should open. With nothing selected, it opens only when Add is allowed. With one row
	/// selected, it offers single delete and edit. With several rows, it offers delete-selection,
	/// export-selection and edit. Merge appears only for several rows in IssiListView, and
	/// apply-to-vehicles only in TetraIssiListView.
	/// </summary>
	private bool PrepareContextMenu(ListView aListView, bool aShowAdd, bool aShowDelete)
	{
		MenuAdd.Visible = aShowAdd;
		MenuMergeVehicles.Visible = false;

		if (aListView.SelectedItems.Count == 0)
		{
			MenuDelete.Visible = false;
			MenuDeleteSelection.Visible = false;
			MenuEdit.Visible = false;
			MenuExportSelection.Visible = false;
			MenuMergeVehicles.Visible = false;
			MenuApplyToVehicles.Visible = false;
			return aShowAdd;
		}

		if (aListView.SelectedItems.Count == 1)
		{
			MenuDelete.Visible = aShowDelete;
			MenuDeleteSelection.Visible = false;
			MenuEdit.Visible = true;
			MenuExportSelection.Visible = false;
			MenuMergeVehicles.Visible = false;
			MenuApplyToVehicles.Visible = aListView == TetraIssiListView;
			return true;
		}

		MenuDelete.Visible = false;
		MenuDeleteSelection.Visible = aShowDelete;
		MenuEdit.Visible = true;
		MenuExportSelection.Visible = true;
		MenuMergeVehicles.Visible = aListView == IssiListView;
		MenuApplyToVehicles.Visible = aListView == TetraIssiListView;
		return true;
	}

	private void ListContextMenu_Opening(object aSender, CancelEventArgs aE)
	{
		// Stays false for any index without a case, which makes the handler cancel the menu
		// opening.
		bool show = false;
		BosMonListView listView = mDescriptionControls[sSelectedIndex].listView;
		switch (sSelectedIndex)
		{
			// Indexes 2 and 6 pass false for add and delete, and so get only edit.
			case 2:
				show = this.PrepareContextMenu(listView, false, false);
				break;
			case 3:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			case 4:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			case 5:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			case 6:
				show = this.PrepareContextMenu(listView, false, false);
				break;
			case 9:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			case 8:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			case 0:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			case 1:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			case 7:
				show = this.PrepareContextMenu(listView, true, true);
				break;
			default:
				break;
		}

		if (!show)
			aE.Cancel = true;
	}

	/// <summary>
	/// The context menu items call the toolbar handlers, so the delete confirmation and the
	/// current-table lookup are shared.
	/// </summary>
	private void ListContextMenu_ItemClicked(object aSender, ToolStripItemClickedEventArgs aE)
	{
		if (aE.ClickedItem == MenuAdd)
		{
			this.BTN_ADD_Click(aSender, EventArgs.Empty);
			return;
		}
		if (aE.ClickedItem == MenuDeleteSelection || aE.ClickedItem == MenuDelete)
		{
			this.BTN_DELETE_Click(aSender, EventArgs.Empty);
			return;
		}
		if (aE.ClickedItem == MenuEdit)
			this.BTN_EDIT_Click(aSender, EventArgs.Empty);
	}

	/// <summary>
	/// Maps the current index to its list view; index 2 and any value without a case return null.
	/// </summary>
	private ListView GetSelectedListView()
	{
		switch (sSelectedIndex)
		{
			case 9:
				return ZveiListView;
			case 3:
				return FmsLkzListView;
			case 4:
				return FmsOkzListView;
			case 5:
				return PocsagAddressListView;
			case 6:
				return PocsagFunctionsListView;
			case 8:
				return TetraIssiListView;
			case 1:
				return StatusListView;
			case 0:
				return IssiListView;
			case 7:
				return TetraGssiListView;
			default:
				return null;
		}
	}

	/// <summary>
	/// A lazy iterator: the selection is read when the caller enumerates it, and each Tag must be a
	/// T or the cast throws.
	/// </summary>
	private IEnumerable<T> GetSelectedDescriptions<T>()
		where T : IDescription
	{
		foreach (ListViewItem item in this.GetSelectedListView().SelectedItems)
			yield return (T)item.Tag;
	}

	private void MenuExportAll_Click(object aSender, EventArgs aE)
	{
		this.ExportDescriptions(sSelectedIndex);
	}

	private void MenuExportSelectionCsv_Click(object aSender, EventArgs aE)
	{
		this.ExportSelected(sSelectedIndex);
	}

	private void BTN_CLEAR_SEARCH_Click(object aSender, EventArgs aE)
	{
		SearchBox.Text = string.Empty;
	}

	/// <summary>
	/// Merges several selected vehicles into the first selected one.
	/// </summary>
	private void MenuMergeVehicles_Click(object aSender, EventArgs aE)
	{
		// The menu item is shown only for two or more rows in IssiListView; any other state here
		// is treated as an internal error.
		if (!IssiListView.Visible || IssiListView.SelectedItems.Count < 2)
			throw new BosMonInternalException(ResourceStrings.GetString(401570727));

		if (BosMonMessageBox.Show(String.Format(ResourceStrings.GetString(401564767), IssiListView.SelectedItems.Count), ResourceStrings.GetString(401564690), MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
		{
			// The anchor is the first selected row. The children of every other selected vehicle
			// are added to it with AddDescriptions(..., true).
			ListViewItem anchorItem = IssiListView.SelectedItems[0];
			ListViewItem[] otherItems = IssiListView.SelectedItems.Cast<ListViewItem>().Where(aItem => aItem != anchorItem).ToArray();
			VehicleDescription target = anchorItem.Tag as VehicleDescription;
			DescriptionListController<IDescription> holder = mDescriptionControls[0];

			// For example, selecting A, B and C where B has 2 children and C has 1 adds 3 children
			// to A; the rows for B and C are then removed.
			IEnumerable<IDescriptionWithParent> children = otherItems
				.Where(aItem => aItem != anchorItem)
				.Select(aItem => (VehicleDescription)aItem.Tag)
				.Select(aVehicle => aVehicle.Descriptions)
				.SelectMany(aDescriptions => aDescriptions);
			target.AddDescriptions(children.ToArray(), true);

			// Redraw is suspended while rows are removed and the anchor row is updated, and the
			// finally block makes sure it is resumed.
			holder.listView.BeginUpdate();
			try
			{
				foreach (ListViewItem item in otherItems)
					holder.RemoveItem(item);
				holder.UpdateItem(anchorItem, target);
			}
			finally
			{
				holder.listView.EndUpdate();
			}
		}
	}

	/// <summary>
	/// Runs QueryDescriptionCount(true) on a thread-pool thread so the window stays responsive. The
	/// await resumes on the UI thread, where table 0 is reloaded, filtered and redrawn before the
	/// count is reported.
	/// </summary>
	private async void MenuLoadDefaultSet_Click(object aSender, EventArgs aE)
	{
		if (BosMonMessageBox.Show(ResourceStrings.GetString(401571737), ResourceStrings.GetString(401569919), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			int cnt = await Task.Run(() => mParent.QueryDescriptionCount(true));

			mDescriptionControls[0].RefreshItems();
			this.ApplyFilter(0);
			mDescriptionControls[0].UpdateView();

			BosMonMessageBox.Show(String.Format(ResourceStrings.GetString(401569811), cnt), ResourceStrings.GetString(401569919));
		}
	}

	private void BTN_PREFERENCES_Click(object aSender, EventArgs aE)
	{
		// The telegram address formatter is applied again only when the preferences dialog is
		// confirmed with OK.
		PreferencesDialog dlg = new PreferencesDialog(mParent);
		if (dlg.ShowDialog() == DialogResult.OK)
			mParent.ApplyTelegramAddressFormatter();
	}

	/// <summary>
	/// Applies each row's ISSI description through the provider, inside a Loading/LoadingFinished
	/// bracket, and returns how many were applied. An exception stops the loop after
	/// LoadingFinished has been sent.
	/// </summary>
	private int ApplyTetraIssiDescriptions(IEnumerable<ListViewItem> aItems)
	{
		int count = 0;
		mParent.OnDescriptionsAction(this, new DescriptionsActionEventArgs(DescriptionsActionEventArgs.ACTIONS.Loading));
		try
		{
			foreach (ListViewItem item in aItems)
			{
				TetraIssiDescription issi = (TetraIssiDescription)item.Tag;
				mParent.GetTetraIssiProvider().ApplyTetraIssiDescription(issi, true, false);
				count++;
			}
		}
		finally
		{
			mParent.OnDescriptionsAction(this, new DescriptionsActionEventArgs(DescriptionsActionEventArgs.ACTIONS.LoadingFinished));
		}
		return count;
	}

	private void MenuApplyTetraIssi_Click(object aSender, EventArgs aE)
	{
		// When the settings mode is still its enum default, an error message is shown and nothing
		// is applied.
		if (mParent.GetSettings().Mode == default)
		{
			BosMonMessageBox.Show(ResourceStrings.GetString(401564720), ResourceStrings.GetString(401568573), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}

		if (BosMonMessageBox.Show(ResourceStrings.GetString(401564808), ResourceStrings.GetString(401565058), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
		{
			int count;
			// With the ISSI table showing, only its selected rows are applied. Otherwise every row
			// currently held by the ISSI list view is applied.
			if (sSelectedIndex == 8)
				count = this.ApplyTetraIssiDescriptions(mDescriptionControls[8].listView.SelectedItems.Cast<ListViewItem>());
			else
				count = this.ApplyTetraIssiDescriptions(mDescriptionControls[8].listView.Items.Cast<ListViewItem>());

			// Applying ISSI descriptions changes vehicle data, so the vehicle table is reloaded,
			// filtered and redrawn before the result is shown.
			mDescriptionControls[0].RefreshItems();
			this.ApplyFilter(0);
			mDescriptionControls[0].UpdateView();

			BosMonMessageBox.Show(String.Format(ResourceStrings.GetString(401565088), count), ResourceStrings.GetString(401565257), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}

	/// <summary>
	/// Imports the default status list from a resource embedded in this assembly. The records go
	/// through HandleStatusImport without the item picker. If the name matches no embedded
	/// resource, GetManifestResourceStream returns null and the StreamReader constructor throws.
	/// </summary>
	private void MenuImportDefaultStatus_Click(object aSender, EventArgs aE)
	{
		if (BosMonMessageBox.Show(ResourceStrings.GetString(401565289), ResourceStrings.GetString(401565388), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
			return;

		Assembly currentAssembly = Assembly.GetExecutingAssembly();
		string resourceName = ResourceStrings.GetString(401565412);
		// The empty status collection acts only as a reader for the resource text.
		DescriptionCollection<StatusDescription> statuses = DescriptionCollection<IDescription>.FromStatusDescriptions(null);

		using (Stream resourceStream = currentAssembly.GetManifestResourceStream(resourceName))
		{
			using (TextReader rs = new StreamReader(resourceStream))
			{
				statuses.ReadFrom(rs, Encoding.UTF8);
			}
		}

		this.HandleStatusImport(statuses.GetRecords().Select(aRecord => (TelegramDisplayStrings)aRecord).ToArray());
	}

	/// <summary>
	/// Disposes the components container, which holds the image list and the context menu, before
	/// the base form is disposed.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the layout. All ten table list views are placed in PanelDescriptions and share
	/// ListContextMenu, and Load later docks them on top of one another. The ten navigation rows
	/// are sorted into five groups and added in the order that defines the indexes of
	/// mDescriptionControls.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		FormImages resources = new FormImages();
		ListViewGroup listViewGroup1 = new ListViewGroup(ResourceStrings.GetString(401565361), HorizontalAlignment.Left);
		ListViewGroup listViewGroup2 = new ListViewGroup(ResourceStrings.GetString(401565345), HorizontalAlignment.Left);
		ListViewGroup listViewGroup3 = new ListViewGroup(ResourceStrings.GetString(401565355), HorizontalAlignment.Left);
		ListViewGroup listViewGroup4 = new ListViewGroup(ResourceStrings.GetString(401565534), HorizontalAlignment.Left);
		ListViewGroup listViewGroup5 = new ListViewGroup(ResourceStrings.GetString(401565506), HorizontalAlignment.Left);
		ListViewItem listViewItem1 = new ListViewItem(ResourceStrings.GetString(401565361), 1);
		ListViewItem listViewItem2 = new ListViewItem(ResourceStrings.GetString(401565559), 1);
		ListViewItem listViewItem3 = new ListViewItem(ResourceStrings.GetString(401565562), 1);
		ListViewItem listViewItem4 = new ListViewItem(ResourceStrings.GetString(401565458), 1);
		ListViewItem listViewItem5 = new ListViewItem(ResourceStrings.GetString(401565448), 1);
		ListViewItem listViewItem6 = new ListViewItem(ResourceStrings.GetString(401565476), 1);
		ListViewItem listViewItem7 = new ListViewItem(ResourceStrings.GetString(401565486), 1);
		ListViewItem listViewItem8 = new ListViewItem(ResourceStrings.GetString(401565657), 1);
		ListViewItem listViewItem9 = new ListViewItem(ResourceStrings.GetString(401565634), 1);
		ListViewItem listViewItem10 = new ListViewItem(ResourceStrings.GetString(401565506), 1);
		this.ImageListContainer = new ImageList(this.components);
		this.PanelDescriptions = new Panel();
		this.TetraGssiListView = new BosMonListView();
		this.colTetraGssi1 = new ColumnHeader();
		this.colTetraGssi2 = new ColumnHeader();
		this.colTetraGssi3 = new ColumnHeader();
		this.colTetraGssi4 = new ColumnHeader();
		this.ListContextMenu = new ContextMenuStrip(this.components);
		this.MenuAdd = new ToolStripMenuItem();
		this.MenuDelete = new ToolStripMenuItem();
		this.MenuDeleteSelection = new ToolStripMenuItem();
		this.MenuEdit = new ToolStripMenuItem();
		this.MenuMergeVehicles = new ToolStripMenuItem();
		this.MenuApplyToVehicles = new ToolStripMenuItem();
		this.MenuExport = new ToolStripMenuItem();
		this.MenuExportAll = new ToolStripMenuItem();
		this.MenuExportSelection = new ToolStripMenuItem();
		this.MenuExportSelectionCsv = new ToolStripMenuItem();
		this.IssiListView = new BosMonListView();
		this.colVehicle1 = new ColumnHeader();
		this.colVehicle2 = new ColumnHeader();
		this.colVehicle3 = new ColumnHeader();
		this.colVehicle4 = new ColumnHeader();
		this.colVehicle5 = new ColumnHeader();
		this.colVehicle6 = new ColumnHeader();
		this.colVehicle7 = new ColumnHeader();
		this.colVehicle8 = new ColumnHeader();
		this.colVehicle9 = new ColumnHeader();
		this.ZveiListView = new BosMonListView();
		this.colZvei1 = new ColumnHeader();
		this.colZvei2 = new ColumnHeader();
		this.colZvei3 = new ColumnHeader();
		this.colZvei4 = new ColumnHeader();
		this.TetraIssiListView = new BosMonListView();
		this.colTetraIssi1 = new ColumnHeader();
		this.colTetraIssi2 = new ColumnHeader();
		this.colTetraIssi3 = new ColumnHeader();
		this.colTetraIssi4 = new ColumnHeader();
		this.colTetraIssi5 = new ColumnHeader();
		this.FmsLkzListView = new BosMonListView();
		this.colFmsLkz1 = new ColumnHeader();
		this.colFmsLkz2 = new ColumnHeader();
		this.colFmsLkz3 = new ColumnHeader();
		this.PocsagFunctionsListView = new BosMonListView();
		this.colPocsagFunction1 = new ColumnHeader();
		this.colPocsagFunction2 = new ColumnHeader();
		this.colPocsagFunction3 = new ColumnHeader();
		this.StatusListView = new BosMonListView();
		this.colStatus1 = new ColumnHeader();
		this.colStatus2 = new ColumnHeader();
		this.colStatus3 = new ColumnHeader();
		this.colStatus4 = new ColumnHeader();
		this.colStatus5 = new ColumnHeader();
		this.FmsBosListView = new BosMonListView();
		this.colFmsBos1 = new ColumnHeader();
		this.colFmsBos2 = new ColumnHeader();
		this.colFmsBos3 = new ColumnHeader();
		this.PocsagAddressListView = new BosMonListView();
		this.colPocsagAddress1 = new ColumnHeader();
		this.colPocsagAddress2 = new ColumnHeader();
		this.colPocsagAddress3 = new ColumnHeader();
		this.colPocsagAddress4 = new ColumnHeader();
		this.FmsOkzListView = new BosMonListView();
		this.colFmsOkz1 = new ColumnHeader();
		this.colFmsOkz2 = new ColumnHeader();
		this.colFmsOkz3 = new ColumnHeader();
		this.MainToolStrip = new ToolStrip();
		this.BTN_CLOSE = new ToolStripButton();
		this.ToolStripSeparator1 = new ToolStripSeparator();
		this.BTN_ADD = new ToolStripButton();
		this.BTN_EDIT = new ToolStripButton();
		this.BTN_DELETE = new ToolStripButton();
		this.ToolStripSeparator2 = new ToolStripSeparator();
		this.BTN_IMPORT = new ToolStripDropDownButton();
		this.MenuImportFiles = new ToolStripMenuItem();
		this.MenuImportZveiList = new ToolStripMenuItem();
		this.MenuImportStatusList = new ToolStripMenuItem();
		this.MenuImportRecords = new ToolStripMenuItem();
		this.MenuImportFmsFunctions = new ToolStripMenuItem();
		this.MenuImportCsv = new ToolStripMenuItem();
		this.MenuImportCsvFmsBos = new ToolStripMenuItem();
		this.MenuImportCsvVehicles = new ToolStripMenuItem();
		this.MenuImportCsvTetraGssi = new ToolStripMenuItem();
		this.MenuImportCsvTetraIssi = new ToolStripMenuItem();
		this.MenuImportCsvFmsLkz = new ToolStripMenuItem();
		this.MenuImportCsvFmsOkz = new ToolStripMenuItem();
		this.MenuImportCsvPocsagAddresses = new ToolStripMenuItem();
		this.MenuImportCsvStatus = new ToolStripMenuItem();
		this.MenuImportCsvZvei = new ToolStripMenuItem();
		this.MenuLoadDefaultSet = new ToolStripMenuItem();
		this.MenuImportDefaults = new ToolStripMenuItem();
		this.MenuImportDefaultStatus = new ToolStripMenuItem();
		this.BTN_EXPORT = new ToolStripDropDownButton();
		this.MenuExportCsv = new ToolStripMenuItem();
		this.MenuExportCsvFmsBos = new ToolStripMenuItem();
		this.MenuExportCsvVehicles = new ToolStripMenuItem();
		this.MenuExportCsvTetraGssi = new ToolStripMenuItem();
		this.MenuExportCsvTetraIssi = new ToolStripMenuItem();
		this.MenuExportCsvFmsLkz = new ToolStripMenuItem();
		this.MenuExportCsvFmsOkz = new ToolStripMenuItem();
		this.MenuExportCsvPocsagAddresses = new ToolStripMenuItem();
		this.MenuExportCsvStatus = new ToolStripMenuItem();
		this.MenuExportCsvZvei = new ToolStripMenuItem();
		this.ToolStripSeparator3 = new ToolStripSeparator();
		this.BTN_PREFERENCES = new ToolStripButton();
		this.BTN_TOOLS = new ToolStripDropDownButton();
		this.MenuApplyTetraIssi = new ToolStripMenuItem();
		this.SearchBox = new TextBox();
		this.SearchLabel = new Label();
		this.HeaderPanel = new Panel();
		this.HeaderLabel = new Label();
		this.SearchPanel = new Panel();
		this.BTN_CLEAR_SEARCH = new Button();
		this.StatusBar = new StatusStrip();
		this.StatusbarMessage = new ToolStripStatusLabel();
		this.VerticalRule = new VertRule();
		this.LstContainerObjects = new BosMonListView();
		this.PanelDescriptions.SuspendLayout();
		this.ListContextMenu.SuspendLayout();
		this.MainToolStrip.SuspendLayout();
		this.HeaderPanel.SuspendLayout();
		this.SearchPanel.SuspendLayout();
		this.StatusBar.SuspendLayout();
		this.SuspendLayout();
		// 
		// ImageListContainer
		// 
		resources.GetImageStream(ResourceStrings.GetString(401565682), this.ImageListContainer, 2);
		this.ImageListContainer.TransparentColor = Color.Transparent;
		this.ImageListContainer.Images.SetKeyName(0, ResourceStrings.GetString(401565585));
		this.ImageListContainer.Images.SetKeyName(1, ResourceStrings.GetString(401565570));
		// 
		// PanelDescriptions
		// 
		this.PanelDescriptions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.PanelDescriptions.BackColor = SystemColors.Window;
		this.PanelDescriptions.BorderStyle = BorderStyle.FixedSingle;
		this.PanelDescriptions.Controls.Add(this.TetraGssiListView);
		this.PanelDescriptions.Controls.Add(this.IssiListView);
		this.PanelDescriptions.Controls.Add(this.ZveiListView);
		this.PanelDescriptions.Controls.Add(this.TetraIssiListView);
		this.PanelDescriptions.Controls.Add(this.FmsLkzListView);
		this.PanelDescriptions.Controls.Add(this.PocsagFunctionsListView);
		this.PanelDescriptions.Controls.Add(this.StatusListView);
		this.PanelDescriptions.Controls.Add(this.FmsBosListView);
		this.PanelDescriptions.Controls.Add(this.PocsagAddressListView);
		this.PanelDescriptions.Controls.Add(this.FmsOkzListView);
		this.PanelDescriptions.Location = new Point(158, 122);
		this.PanelDescriptions.Name = ResourceStrings.GetString(401565605);
		this.PanelDescriptions.Size = new Size(691, 534);
		this.PanelDescriptions.TabIndex = 3;
		// 
		// TetraGssiListView
		// 
		this.TetraGssiListView.AutoSizeLastColumn = true;
		this.TetraGssiListView.BorderStyle = BorderStyle.None;
		this.TetraGssiListView.Columns.AddRange(new ColumnHeader[] { this.colTetraGssi1, this.colTetraGssi2, this.colTetraGssi3, this.colTetraGssi4 });
		this.TetraGssiListView.ContextMenuStrip = this.ListContextMenu;
		this.TetraGssiListView.DoubleClickActivation = false;
		this.TetraGssiListView.EnableCtrlPlusA = true;
		this.TetraGssiListView.FullRowSelect = true;
		this.TetraGssiListView.GridLines = true;
		this.TetraGssiListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.TetraGssiListView.HideSelection = false;
		this.TetraGssiListView.Location = new Point(8, 159);
		this.TetraGssiListView.Name = ResourceStrings.GetString(401565608);
		this.TetraGssiListView.Size = new Size(477, 45);
		this.TetraGssiListView.Sorting = SortOrder.Ascending;
		this.TetraGssiListView.TabIndex = 28;
		this.TetraGssiListView.UseCompatibleStateImageBehavior = false;
		this.TetraGssiListView.View = View.Details;
		this.TetraGssiListView.SelectedIndexChanged += new EventHandler(this.TetraGssiListView_SelectedIndexChanged);
		this.TetraGssiListView.Resize += new EventHandler(this.TetraGssiListView_Resize);
		// 
		// colTetraGssi1
		// 
		this.colTetraGssi1.Text = ResourceStrings.GetString(401563719);
		// 
		// colTetraGssi2
		// 
		this.colTetraGssi2.Text = ResourceStrings.GetString(401563765);
		this.colTetraGssi2.Width = 39;
		// 
		// colTetraGssi3
		// 
		this.colTetraGssi3.Text = ResourceStrings.GetString(401563774);
		// 
		// colTetraGssi4
		// 
		this.colTetraGssi4.Text = ResourceStrings.GetString(401568835);
		this.colTetraGssi4.Width = 318;
		// 
		// ListContextMenu
		// 
		this.ListContextMenu.ImageScalingSize = new Size(18, 18);
		this.ListContextMenu.Items.AddRange(new ToolStripItem[] { this.MenuAdd, this.MenuDelete, this.MenuDeleteSelection, this.MenuEdit, this.MenuMergeVehicles, this.MenuApplyToVehicles, this.MenuExport, this.MenuExportSelection });
		this.ListContextMenu.Name = ResourceStrings.GetString(401563758);
		this.ListContextMenu.Size = new Size(332, 196);
		this.ListContextMenu.Opening += new CancelEventHandler(this.ListContextMenu_Opening);
		this.ListContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(this.ListContextMenu_ItemClicked);
		// 
		// MenuAdd
		// 
		this.MenuAdd.Name = ResourceStrings.GetString(401563654);
		this.MenuAdd.Size = new Size(331, 24);
		this.MenuAdd.Text = ResourceStrings.GetString(401563686);
		this.MenuAdd.Visible = false;
		// 
		// MenuDelete
		// 
		this.MenuDelete.Name = ResourceStrings.GetString(401563866);
		this.MenuDelete.Size = new Size(331, 24);
		this.MenuDelete.Text = ResourceStrings.GetString(401563898);
		this.MenuDelete.Visible = false;
		// 
		// MenuDeleteSelection
		// 
		this.MenuDeleteSelection.Name = ResourceStrings.GetString(401563805);
		this.MenuDeleteSelection.Size = new Size(331, 24);
		this.MenuDeleteSelection.Text = ResourceStrings.GetString(401563839);
		this.MenuDeleteSelection.Visible = false;
		// 
		// MenuEdit
		// 
		this.MenuEdit.Name = ResourceStrings.GetString(401563985);
		this.MenuEdit.Size = new Size(331, 24);
		this.MenuEdit.Text = ResourceStrings.GetString(401564016);
		this.MenuEdit.Visible = false;
		// 
		// MenuMergeVehicles
		// 
		this.MenuMergeVehicles.Name = ResourceStrings.GetString(401563924);
		this.MenuMergeVehicles.Size = new Size(331, 24);
		this.MenuMergeVehicles.Text = ResourceStrings.GetString(401563958);
		this.MenuMergeVehicles.Visible = false;
		this.MenuMergeVehicles.Click += new EventHandler(this.MenuMergeVehicles_Click);
		// 
		// MenuApplyToVehicles
		// 
		this.MenuApplyToVehicles.Name = ResourceStrings.GetString(401564113);
		this.MenuApplyToVehicles.Size = new Size(331, 24);
		this.MenuApplyToVehicles.Text = ResourceStrings.GetString(401564135);
		this.MenuApplyToVehicles.Visible = false;
		this.MenuApplyToVehicles.Click += new EventHandler(this.MenuApplyTetraIssi_Click);
		// 
		// MenuExport
		// 
		this.MenuExport.DropDownItems.AddRange(new ToolStripItem[] { this.MenuExportAll });
		this.MenuExport.Name = ResourceStrings.GetString(401564042);
		this.MenuExport.Size = new Size(331, 24);
		this.MenuExport.Text = ResourceStrings.GetString(401564255);
		// 
		// MenuExportAll
		// 
		this.MenuExportAll.Name = ResourceStrings.GetString(401564280);
		this.MenuExportAll.Size = new Size(216, 26);
		this.MenuExportAll.Text = ResourceStrings.GetString(401564167);
		this.MenuExportAll.Click += new EventHandler(this.MenuExportAll_Click);
		// 
		// MenuExportSelection
		// 
		this.MenuExportSelection.DropDownItems.AddRange(new ToolStripItem[] { this.MenuExportSelectionCsv });
		this.MenuExportSelection.Name = ResourceStrings.GetString(401564222);
		this.MenuExportSelection.Size = new Size(331, 24);
		this.MenuExportSelection.Text = ResourceStrings.GetString(401564404);
		// 
		// MenuExportSelectionCsv
		// 
		this.MenuExportSelectionCsv.Name = ResourceStrings.GetString(401564318);
		this.MenuExportSelectionCsv.Size = new Size(216, 26);
		this.MenuExportSelectionCsv.Text = ResourceStrings.GetString(401564167);
		this.MenuExportSelectionCsv.Click += new EventHandler(this.MenuExportSelectionCsv_Click);
		// 
		// IssiListView
		// 
		this.IssiListView.AutoSizeLastColumn = true;
		this.IssiListView.BorderStyle = BorderStyle.None;
		this.IssiListView.Columns.AddRange(new ColumnHeader[] { this.colVehicle1, this.colVehicle2, this.colVehicle3, this.colVehicle4, this.colVehicle5, this.colVehicle6, this.colVehicle7, this.colVehicle8, this.colVehicle9 });
		this.IssiListView.ContextMenuStrip = this.ListContextMenu;
		this.IssiListView.DoubleClickActivation = false;
		this.IssiListView.EnableCtrlPlusA = true;
		this.IssiListView.FullRowSelect = true;
		this.IssiListView.GridLines = true;
		this.IssiListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.IssiListView.HideSelection = false;
		this.IssiListView.Location = new Point(8, 229);
		this.IssiListView.Name = ResourceStrings.GetString(401564335);
		this.IssiListView.Size = new Size(641, 51);
		this.IssiListView.Sorting = SortOrder.Ascending;
		this.IssiListView.TabIndex = 27;
		this.IssiListView.UseCompatibleStateImageBehavior = false;
		this.IssiListView.View = View.Details;
		this.IssiListView.SelectedIndexChanged += new EventHandler(this.IssiListView_SelectedIndexChanged);
		this.IssiListView.Resize += new EventHandler(this.IssiListView_Resize);
		// 
		// colVehicle1
		// 
		this.colVehicle1.Text = ResourceStrings.GetString(401563719);
		this.colVehicle1.Width = 50;
		// 
		// colVehicle2
		// 
		this.colVehicle2.Text = ResourceStrings.GetString(401564507);
		this.colVehicle2.Width = 85;
		// 
		// colVehicle3
		// 
		this.colVehicle3.Text = ResourceStrings.GetString(401564535);
		// 
		// colVehicle4
		// 
		this.colVehicle4.Text = ResourceStrings.GetString(401564537);
		this.colVehicle4.Width = 103;
		// 
		// colVehicle5
		// 
		this.colVehicle5.Text = ResourceStrings.GetString(401569394);
		this.colVehicle5.Width = 100;
		// 
		// colVehicle6
		// 
		this.colVehicle6.Text = ResourceStrings.GetString(401568835);
		this.colVehicle6.Width = 79;
		// 
		// colVehicle7
		// 
		this.colVehicle7.Text = ResourceStrings.GetString(401568040);
		this.colVehicle7.Width = 56;
		// 
		// colVehicle8
		// 
		this.colVehicle8.Text = ResourceStrings.GetString(401564526);
		this.colVehicle8.Width = 82;
		// 
		// colVehicle9
		// 
		this.colVehicle9.Text = ResourceStrings.GetString(401564444);
		this.colVehicle9.Width = 36;
		// 
		// ZveiListView
		// 
		this.ZveiListView.AutoSizeLastColumn = true;
		this.ZveiListView.BorderStyle = BorderStyle.None;
		this.ZveiListView.Columns.AddRange(new ColumnHeader[] { this.colZvei1, this.colZvei2, this.colZvei3, this.colZvei4 });
		this.ZveiListView.ContextMenuStrip = this.ListContextMenu;
		this.ZveiListView.DoubleClickActivation = false;
		this.ZveiListView.EnableCtrlPlusA = true;
		this.ZveiListView.FullRowSelect = true;
		this.ZveiListView.GridLines = true;
		this.ZveiListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.ZveiListView.HideSelection = false;
		this.ZveiListView.Location = new Point(288, 429);
		this.ZveiListView.Name = ResourceStrings.GetString(401564417);
		this.ZveiListView.Size = new Size(407, 57);
		this.ZveiListView.Sorting = SortOrder.Ascending;
		this.ZveiListView.TabIndex = 1;
		this.ZveiListView.UseCompatibleStateImageBehavior = false;
		this.ZveiListView.View = View.Details;
		this.ZveiListView.SelectedIndexChanged += new EventHandler(this.ZveiListView_SelectedIndexChanged);
		this.ZveiListView.Resize += new EventHandler(this.ZveiListView_Resize);
		// 
		// colZvei1
		// 
		this.colZvei1.Text = ResourceStrings.GetString(401563719);
		// 
		// colZvei2
		// 
		this.colZvei2.Text = ResourceStrings.GetString(401564535);
		this.colZvei2.Width = 0;
		// 
		// colZvei3
		// 
		this.colZvei3.Text = ResourceStrings.GetString(401569394);
		this.colZvei3.Width = 200;
		// 
		// colZvei4
		// 
		this.colZvei4.Text = ResourceStrings.GetString(401568835);
		this.colZvei4.Width = 147;
		// 
		// TetraIssiListView
		// 
		this.TetraIssiListView.AutoSizeLastColumn = true;
		this.TetraIssiListView.BorderStyle = BorderStyle.None;
		this.TetraIssiListView.Columns.AddRange(new ColumnHeader[] { this.colTetraIssi1, this.colTetraIssi2, this.colTetraIssi3, this.colTetraIssi4, this.colTetraIssi5 });
		this.TetraIssiListView.ContextMenuStrip = this.ListContextMenu;
		this.TetraIssiListView.DoubleClickActivation = false;
		this.TetraIssiListView.EnableCtrlPlusA = true;
		this.TetraIssiListView.FullRowSelect = true;
		this.TetraIssiListView.GridLines = true;
		this.TetraIssiListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.TetraIssiListView.HideSelection = false;
		this.TetraIssiListView.Location = new Point(8, 320);
		this.TetraIssiListView.Name = ResourceStrings.GetString(401564477);
		this.TetraIssiListView.Size = new Size(477, 41);
		this.TetraIssiListView.Sorting = SortOrder.Ascending;
		this.TetraIssiListView.TabIndex = 11;
		this.TetraIssiListView.UseCompatibleStateImageBehavior = false;
		this.TetraIssiListView.View = View.Details;
		this.TetraIssiListView.SelectedIndexChanged += new EventHandler(this.TetraIssiListView_SelectedIndexChanged);
		this.TetraIssiListView.Resize += new EventHandler(this.TetraIssiListView_Resize);
		// 
		// colTetraIssi1
		// 
		this.colTetraIssi1.Text = ResourceStrings.GetString(401568050);
		// 
		// colTetraIssi2
		// 
		this.colTetraIssi2.Text = ResourceStrings.GetString(401564456);
		this.colTetraIssi2.Width = 100;
		// 
		// colTetraIssi3
		// 
		this.colTetraIssi3.Text = ResourceStrings.GetString(401564535);
		this.colTetraIssi3.Width = 82;
		// 
		// colTetraIssi4
		// 
		this.colTetraIssi4.Text = ResourceStrings.GetString(401569394);
		this.colTetraIssi4.Width = 82;
		// 
		// colTetraIssi5
		// 
		this.colTetraIssi5.Text = ResourceStrings.GetString(401568835);
		this.colTetraIssi5.Width = 153;
		// 
		// FmsLkzListView
		// 
		this.FmsLkzListView.AutoSizeLastColumn = true;
		this.FmsLkzListView.BorderStyle = BorderStyle.None;
		this.FmsLkzListView.Columns.AddRange(new ColumnHeader[] { this.colFmsLkz1, this.colFmsLkz2, this.colFmsLkz3 });
		this.FmsLkzListView.ContextMenuStrip = this.ListContextMenu;
		this.FmsLkzListView.DoubleClickActivation = false;
		this.FmsLkzListView.EnableCtrlPlusA = true;
		this.FmsLkzListView.FullRowSelect = true;
		this.FmsLkzListView.GridLines = true;
		this.FmsLkzListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.FmsLkzListView.HideSelection = false;
		this.FmsLkzListView.Location = new Point(8, 109);
		this.FmsLkzListView.Name = ResourceStrings.GetString(401564637);
		this.FmsLkzListView.Size = new Size(477, 44);
		this.FmsLkzListView.Sorting = SortOrder.Ascending;
		this.FmsLkzListView.TabIndex = 0;
		this.FmsLkzListView.UseCompatibleStateImageBehavior = false;
		this.FmsLkzListView.View = View.Details;
		this.FmsLkzListView.SelectedIndexChanged += new EventHandler(this.FmsLkzListView_SelectedIndexChanged);
		this.FmsLkzListView.Resize += new EventHandler(this.FmsLkzListView_Resize);
		// 
		// colFmsLkz1
		// 
		this.colFmsLkz1.Text = ResourceStrings.GetString(401564619);
		// 
		// colFmsLkz2
		// 
		this.colFmsLkz2.Text = ResourceStrings.GetString(401563774);
		// 
		// colFmsLkz3
		// 
		this.colFmsLkz3.Text = ResourceStrings.GetString(401568835);
		this.colFmsLkz3.Width = 357;
		// 
		// PocsagFunctionsListView
		// 
		this.PocsagFunctionsListView.AutoSizeLastColumn = true;
		this.PocsagFunctionsListView.BorderStyle = BorderStyle.None;
		this.PocsagFunctionsListView.Columns.AddRange(new ColumnHeader[] { this.colPocsagFunction1, this.colPocsagFunction2, this.colPocsagFunction3 });
		this.PocsagFunctionsListView.ContextMenuStrip = this.ListContextMenu;
		this.PocsagFunctionsListView.DoubleClickActivation = false;
		this.PocsagFunctionsListView.EnableCtrlPlusA = true;
		this.PocsagFunctionsListView.FullRowSelect = true;
		this.PocsagFunctionsListView.GridLines = true;
		this.PocsagFunctionsListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.PocsagFunctionsListView.HideSelection = false;
		this.PocsagFunctionsListView.Location = new Point(8, 429);
		this.PocsagFunctionsListView.Name = ResourceStrings.GetString(401564670);
		this.PocsagFunctionsListView.Size = new Size(274, 51);
		this.PocsagFunctionsListView.Sorting = SortOrder.Ascending;
		this.PocsagFunctionsListView.TabIndex = 11;
		this.PocsagFunctionsListView.UseCompatibleStateImageBehavior = false;
		this.PocsagFunctionsListView.View = View.Details;
		this.PocsagFunctionsListView.SelectedIndexChanged += new EventHandler(this.PocsagFunctionsListView_SelectedIndexChanged);
		// 
		// colPocsagFunction1
		// 
		this.colPocsagFunction1.Text = ResourceStrings.GetString(401564564);
		this.colPocsagFunction1.Width = 61;
		// 
		// colPocsagFunction2
		// 
		this.colPocsagFunction2.Text = ResourceStrings.GetString(401563774);
		this.colPocsagFunction2.Width = 80;
		// 
		// colPocsagFunction3
		// 
		this.colPocsagFunction3.Text = ResourceStrings.GetString(401568835);
		this.colPocsagFunction3.Width = 133;
		// 
		// StatusListView
		// 
		this.StatusListView.AutoSizeLastColumn = true;
		this.StatusListView.BorderStyle = BorderStyle.None;
		this.StatusListView.Columns.AddRange(new ColumnHeader[] { this.colStatus1, this.colStatus2, this.colStatus3, this.colStatus4, this.colStatus5 });
		this.StatusListView.ContextMenuStrip = this.ListContextMenu;
		this.StatusListView.DoubleClickActivation = false;
		this.StatusListView.EnableCtrlPlusA = true;
		this.StatusListView.FullRowSelect = true;
		this.StatusListView.GridLines = true;
		this.StatusListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.StatusListView.HideSelection = false;
		this.StatusListView.Location = new Point(8, 60);
		this.StatusListView.Name = ResourceStrings.GetString(401564549);
		this.StatusListView.Size = new Size(477, 43);
		this.StatusListView.Sorting = SortOrder.Ascending;
		this.StatusListView.TabIndex = 2;
		this.StatusListView.UseCompatibleStateImageBehavior = false;
		this.StatusListView.View = View.Details;
		this.StatusListView.SelectedIndexChanged += new EventHandler(this.StatusListView_SelectedIndexChanged);
		// 
		// colStatus1
		// 
		this.colStatus1.Text = ResourceStrings.GetString(401565559);
		this.colStatus1.Width = 72;
		// 
		// colStatus2
		// 
		this.colStatus2.Text = ResourceStrings.GetString(401564599);
		this.colStatus2.Width = 82;
		// 
		// colStatus3
		// 
		this.colStatus3.Text = ResourceStrings.GetString(401564507);
		// 
		// colStatus4
		// 
		this.colStatus4.Text = ResourceStrings.GetString(401563774);
		// 
		// colStatus5
		// 
		this.colStatus5.Text = ResourceStrings.GetString(401568835);
		this.colStatus5.Width = 203;
		// 
		// FmsBosListView
		// 
		this.FmsBosListView.AutoSizeLastColumn = true;
		this.FmsBosListView.BorderStyle = BorderStyle.None;
		this.FmsBosListView.Columns.AddRange(new ColumnHeader[] { this.colFmsBos1, this.colFmsBos2, this.colFmsBos3 });
		this.FmsBosListView.ContextMenuStrip = this.ListContextMenu;
		this.FmsBosListView.DoubleClickActivation = false;
		this.FmsBosListView.EnableCtrlPlusA = true;
		this.FmsBosListView.FullRowSelect = true;
		this.FmsBosListView.GridLines = true;
		this.FmsBosListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.FmsBosListView.HideSelection = false;
		this.FmsBosListView.Location = new Point(8, 367);
		this.FmsBosListView.Name = ResourceStrings.GetString(401564580);
		this.FmsBosListView.Size = new Size(274, 58);
		this.FmsBosListView.Sorting = SortOrder.Ascending;
		this.FmsBosListView.TabIndex = 0;
		this.FmsBosListView.UseCompatibleStateImageBehavior = false;
		this.FmsBosListView.View = View.Details;
		this.FmsBosListView.SelectedIndexChanged += new EventHandler(this.FmsBosListView_SelectedIndexChanged);
		this.FmsBosListView.Resize += new EventHandler(this.FmsBosListView_Resize);
		// 
		// colFmsBos1
		// 
		this.colFmsBos1.Text = ResourceStrings.GetString(401564619);
		// 
		// colFmsBos2
		// 
		this.colFmsBos2.Text = ResourceStrings.GetString(401563774);
		// 
		// colFmsBos3
		// 
		this.colFmsBos3.Text = ResourceStrings.GetString(401568835);
		this.colFmsBos3.Width = 154;
		// 
		// PocsagAddressListView
		// 
		this.PocsagAddressListView.AutoSizeLastColumn = true;
		this.PocsagAddressListView.BorderStyle = BorderStyle.None;
		this.PocsagAddressListView.Columns.AddRange(new ColumnHeader[] { this.colPocsagAddress1, this.colPocsagAddress2, this.colPocsagAddress3, this.colPocsagAddress4 });
		this.PocsagAddressListView.ContextMenuStrip = this.ListContextMenu;
		this.PocsagAddressListView.DoubleClickActivation = false;
		this.PocsagAddressListView.EnableCtrlPlusA = true;
		this.PocsagAddressListView.FullRowSelect = true;
		this.PocsagAddressListView.GridLines = true;
		this.PocsagAddressListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.PocsagAddressListView.HideSelection = false;
		this.PocsagAddressListView.Location = new Point(8, 3);
		this.PocsagAddressListView.Name = ResourceStrings.GetString(401566802);
		this.PocsagAddressListView.Size = new Size(477, 51);
		this.PocsagAddressListView.Sorting = SortOrder.Ascending;
		this.PocsagAddressListView.TabIndex = 9;
		this.PocsagAddressListView.UseCompatibleStateImageBehavior = false;
		this.PocsagAddressListView.View = View.Details;
		this.PocsagAddressListView.SelectedIndexChanged += new EventHandler(this.PocsagAddressListView_SelectedIndexChanged);
		this.PocsagAddressListView.Resize += new EventHandler(this.PocsagAddressListView_Resize);
		// 
		// colPocsagAddress1
		// 
		this.colPocsagAddress1.Text = ResourceStrings.GetString(401563719);
		// 
		// colPocsagAddress2
		// 
		this.colPocsagAddress2.Text = ResourceStrings.GetString(401564535);
		this.colPocsagAddress2.Width = 44;
		// 
		// colPocsagAddress3
		// 
		this.colPocsagAddress3.Text = ResourceStrings.GetString(401569394);
		this.colPocsagAddress3.Width = 200;
		// 
		// colPocsagAddress4
		// 
		this.colPocsagAddress4.Text = ResourceStrings.GetString(401568835);
		this.colPocsagAddress4.Width = 173;
		// 
		// FmsOkzListView
		// 
		this.FmsOkzListView.AutoSizeLastColumn = true;
		this.FmsOkzListView.BorderStyle = BorderStyle.None;
		this.FmsOkzListView.Columns.AddRange(new ColumnHeader[] { this.colFmsOkz1, this.colFmsOkz2, this.colFmsOkz3 });
		this.FmsOkzListView.ContextMenuStrip = this.ListContextMenu;
		this.FmsOkzListView.DoubleClickActivation = false;
		this.FmsOkzListView.EnableCtrlPlusA = true;
		this.FmsOkzListView.FullRowSelect = true;
		this.FmsOkzListView.GridLines = true;
		this.FmsOkzListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
		this.FmsOkzListView.HideSelection = false;
		this.FmsOkzListView.Location = new Point(288, 367);
		this.FmsOkzListView.Name = ResourceStrings.GetString(401566796);
		this.FmsOkzListView.Size = new Size(407, 58);
		this.FmsOkzListView.Sorting = SortOrder.Ascending;
		this.FmsOkzListView.TabIndex = 0;
		this.FmsOkzListView.UseCompatibleStateImageBehavior = false;
		this.FmsOkzListView.View = View.Details;
		this.FmsOkzListView.SelectedIndexChanged += new EventHandler(this.FmsOkzListView_SelectedIndexChanged);
		this.FmsOkzListView.Resize += new EventHandler(this.FmsOkzListView_Resize);
		// 
		// colFmsOkz1
		// 
		this.colFmsOkz1.Text = ResourceStrings.GetString(401563719);
		// 
		// colFmsOkz2
		// 
		this.colFmsOkz2.Text = ResourceStrings.GetString(401563774);
		// 
		// colFmsOkz3
		// 
		this.colFmsOkz3.Text = ResourceStrings.GetString(401568835);
		this.colFmsOkz3.Width = 287;
		// 
		// MainToolStrip
		// 
		this.MainToolStrip.BackColor = SystemColors.Window;
		this.MainToolStrip.GripStyle = ToolStripGripStyle.Hidden;
		this.MainToolStrip.ImageScalingSize = new Size(18, 18);
		this.MainToolStrip.Items.AddRange(new ToolStripItem[] { this.BTN_CLOSE, this.ToolStripSeparator1, this.BTN_ADD, this.BTN_EDIT, this.BTN_DELETE, this.ToolStripSeparator2, this.BTN_IMPORT, this.BTN_EXPORT, this.ToolStripSeparator3, this.BTN_PREFERENCES, this.BTN_TOOLS });
		this.MainToolStrip.Location = new Point(0, 0);
		this.MainToolStrip.Name = ResourceStrings.GetString(401566842);
		this.MainToolStrip.Size = new Size(851, 45);
		this.MainToolStrip.TabIndex = 0;
		this.MainToolStrip.Text = ResourceStrings.GetString(401566842);
		// 
		// BTN_CLOSE
		// 
		this.BTN_CLOSE.Image = (Image)resources.GetObject(ResourceStrings.GetString(401566741));
		this.BTN_CLOSE.ImageTransparentColor = Color.Magenta;
		this.BTN_CLOSE.Name = ResourceStrings.GetString(401566720);
		this.BTN_CLOSE.Size = new Size(76, 42);
		this.BTN_CLOSE.Text = ResourceStrings.GetString(401566769);
		this.BTN_CLOSE.TextImageRelation = TextImageRelation.ImageAboveText;
		this.BTN_CLOSE.Click += new EventHandler(this.BTN_CLOSE_Click);
		// 
		// ToolStripSeparator1
		// 
		this.ToolStripSeparator1.Name = ResourceStrings.GetString(401566753);
		this.ToolStripSeparator1.Size = new Size(6, 45);
		// 
		// BTN_ADD
		// 
		this.BTN_ADD.Image = (Image)resources.GetObject(ResourceStrings.GetString(401566939));
		this.BTN_ADD.ImageTransparentColor = Color.Magenta;
		this.BTN_ADD.Name = ResourceStrings.GetString(401566964);
		this.BTN_ADD.Size = new Size(98, 42);
		this.BTN_ADD.Text = ResourceStrings.GetString(401566971);
		this.BTN_ADD.TextImageRelation = TextImageRelation.ImageAboveText;
		this.BTN_ADD.Click += new EventHandler(this.BTN_ADD_Click);
		// 
		// BTN_EDIT
		// 
		this.BTN_EDIT.Image = (Image)resources.GetObject(ResourceStrings.GetString(401566871));
		this.BTN_EDIT.ImageTransparentColor = Color.Magenta;
		this.BTN_EDIT.Name = ResourceStrings.GetString(401566851);
		this.BTN_EDIT.Size = new Size(94, 42);
		this.BTN_EDIT.Text = ResourceStrings.GetString(401566897);
		this.BTN_EDIT.TextImageRelation = TextImageRelation.ImageAboveText;
		this.BTN_EDIT.Click += new EventHandler(this.BTN_EDIT_Click);
		// 
		// BTN_DELETE
		// 
		this.BTN_DELETE.Image = (Image)resources.GetObject(ResourceStrings.GetString(401566893));
		this.BTN_DELETE.ImageTransparentColor = Color.Magenta;
		this.BTN_DELETE.Name = ResourceStrings.GetString(401567070);
		this.BTN_DELETE.Size = new Size(75, 42);
		this.BTN_DELETE.Text = ResourceStrings.GetString(401567053);
		this.BTN_DELETE.TextImageRelation = TextImageRelation.ImageAboveText;
		this.BTN_DELETE.Click += new EventHandler(this.BTN_DELETE_Click);
		// 
		// ToolStripSeparator2
		// 
		this.ToolStripSeparator2.Name = ResourceStrings.GetString(401567100);
		this.ToolStripSeparator2.Size = new Size(6, 45);
		// 
		// BTN_IMPORT
		// 
		this.BTN_IMPORT.AutoToolTip = false;
		this.BTN_IMPORT.DropDownItems.AddRange(new ToolStripItem[] { this.MenuImportFiles, this.MenuImportCsv, this.MenuLoadDefaultSet, this.MenuImportDefaults });
		this.BTN_IMPORT.Image = (Image)resources.GetObject(ResourceStrings.GetString(401566998));
		this.BTN_IMPORT.ImageTransparentColor = Color.Magenta;
		this.BTN_IMPORT.Name = ResourceStrings.GetString(401567037);
		this.BTN_IMPORT.Size = new Size(101, 42);
		this.BTN_IMPORT.Text = ResourceStrings.GetString(401567186);
		this.BTN_IMPORT.TextImageRelation = TextImageRelation.ImageAboveText;
		// 
		// MenuImportFiles
		// 
		this.MenuImportFiles.DropDownItems.AddRange(new ToolStripItem[] { this.MenuImportZveiList, this.MenuImportStatusList, this.MenuImportRecords, this.MenuImportFmsFunctions });
		this.MenuImportFiles.Name = ResourceStrings.GetString(401567180);
		this.MenuImportFiles.Size = new Size(272, 26);
		this.MenuImportFiles.Text = ResourceStrings.GetString(401567211);
		// 
		// MenuImportZveiList
		// 
		this.MenuImportZveiList.Name = ResourceStrings.GetString(401567110);
		this.MenuImportZveiList.Size = new Size(168, 26);
		this.MenuImportZveiList.Text = ResourceStrings.GetString(401567162);
		this.MenuImportZveiList.Click += new EventHandler(this.MenuImportZveiList_Click);
		// 
		// MenuImportStatusList
		// 
		this.MenuImportStatusList.Name = ResourceStrings.GetString(401567147);
		this.MenuImportStatusList.Size = new Size(168, 26);
		this.MenuImportStatusList.Text = ResourceStrings.GetString(401567349);
		this.MenuImportStatusList.Click += new EventHandler(this.MenuImportStatusList_Click);
		// 
		// MenuImportRecords
		// 
		this.MenuImportRecords.Name = ResourceStrings.GetString(401567334);
		this.MenuImportRecords.Size = new Size(168, 26);
		this.MenuImportRecords.Text = ResourceStrings.GetString(401567247);
		this.MenuImportRecords.Click += new EventHandler(this.MenuImportRecords_Click);
		// 
		// MenuImportFmsFunctions
		// 
		this.MenuImportFmsFunctions.Name = ResourceStrings.GetString(401567293);
		this.MenuImportFmsFunctions.Size = new Size(168, 26);
		this.MenuImportFmsFunctions.Text = ResourceStrings.GetString(401567443);
		this.MenuImportFmsFunctions.Click += new EventHandler(this.MenuImportFmsFunctions_Click);
		// 
		// MenuImportCsv
		// 
		this.MenuImportCsv.DropDownItems.AddRange(new ToolStripItem[] { this.MenuImportCsvFmsBos, this.MenuImportCsvVehicles, this.MenuImportCsvTetraGssi, this.MenuImportCsvTetraIssi, this.MenuImportCsvFmsLkz, this.MenuImportCsvFmsOkz, this.MenuImportCsvPocsagAddresses, this.MenuImportCsvStatus, this.MenuImportCsvZvei });
		this.MenuImportCsv.Name = ResourceStrings.GetString(401567427);
		this.MenuImportCsv.Size = new Size(272, 26);
		this.MenuImportCsv.Text = ResourceStrings.GetString(401567459);
		// 
		// MenuImportCsvFmsBos
		// 
		this.MenuImportCsvFmsBos.Name = ResourceStrings.GetString(401567378);
		this.MenuImportCsvFmsBos.Size = new Size(237, 26);
		this.MenuImportCsvFmsBos.Text = ResourceStrings.GetString(401567393);
		this.MenuImportCsvFmsBos.Click += new EventHandler(this.MenuImportCsvFmsBos_Click);
		// 
		// MenuImportCsvVehicles
		// 
		this.MenuImportCsvVehicles.Name = ResourceStrings.GetString(401567578);
		this.MenuImportCsvVehicles.Size = new Size(237, 26);
		this.MenuImportCsvVehicles.Text = ResourceStrings.GetString(401567593);
		this.MenuImportCsvVehicles.Click += new EventHandler(this.MenuImportCsvVehicles_Click);
		// 
		// MenuImportCsvTetraGssi
		// 
		this.MenuImportCsvTetraGssi.Name = ResourceStrings.GetString(401567490);
		this.MenuImportCsvTetraGssi.Size = new Size(237, 26);
		this.MenuImportCsvTetraGssi.Text = ResourceStrings.GetString(401567521);
		this.MenuImportCsvTetraGssi.Click += new EventHandler(this.MenuImportCsvTetraGssi_Click);
		// 
		// MenuImportCsvTetraIssi
		// 
		this.MenuImportCsvTetraIssi.Name = ResourceStrings.GetString(401567703);
		this.MenuImportCsvTetraIssi.Size = new Size(237, 26);
		this.MenuImportCsvTetraIssi.Text = ResourceStrings.GetString(401567690);
		this.MenuImportCsvTetraIssi.Click += new EventHandler(this.MenuImportCsvTetraIssi_Click);
		// 
		// MenuImportCsvFmsLkz
		// 
		this.MenuImportCsvFmsLkz.Name = ResourceStrings.GetString(401567719);
		this.MenuImportCsvFmsLkz.Size = new Size(237, 26);
		this.MenuImportCsvFmsLkz.Text = ResourceStrings.GetString(401567626);
		this.MenuImportCsvFmsLkz.Click += new EventHandler(this.MenuImportCsvFmsLkz_Click);
		// 
		// MenuImportCsvFmsOkz
		// 
		this.MenuImportCsvFmsOkz.Name = ResourceStrings.GetString(401567661);
		this.MenuImportCsvFmsOkz.Size = new Size(237, 26);
		this.MenuImportCsvFmsOkz.Text = ResourceStrings.GetString(401565808);
		this.MenuImportCsvFmsOkz.Click += new EventHandler(this.MenuImportCsvFmsOkz_Click);
		// 
		// MenuImportCsvPocsagAddresses
		// 
		this.MenuImportCsvPocsagAddresses.Name = ResourceStrings.GetString(401565801);
		this.MenuImportCsvPocsagAddresses.Size = new Size(237, 26);
		this.MenuImportCsvPocsagAddresses.Text = ResourceStrings.GetString(401565748);
		this.MenuImportCsvPocsagAddresses.Click += new EventHandler(this.MenuImportCsvPocsagAddresses_Click);
		// 
		// MenuImportCsvStatus
		// 
		this.MenuImportCsvStatus.Name = ResourceStrings.GetString(401565755);
		this.MenuImportCsvStatus.Size = new Size(237, 26);
		this.MenuImportCsvStatus.Text = ResourceStrings.GetString(401565899);
		this.MenuImportCsvStatus.Click += new EventHandler(this.MenuImportCsvStatus_Click);
		// 
		// MenuImportCsvZvei
		// 
		this.MenuImportCsvZvei.Name = ResourceStrings.GetString(401565922);
		this.MenuImportCsvZvei.Size = new Size(237, 26);
		this.MenuImportCsvZvei.Text = ResourceStrings.GetString(401565833);
		this.MenuImportCsvZvei.Click += new EventHandler(this.MenuImportCsvZvei_Click);
		// 
		// MenuLoadDefaultSet
		// 
		this.MenuLoadDefaultSet.Name = ResourceStrings.GetString(401565887);
		this.MenuLoadDefaultSet.Size = new Size(272, 26);
		this.MenuLoadDefaultSet.Text = ResourceStrings.GetString(401566031);
		this.MenuLoadDefaultSet.Click += new EventHandler(this.MenuLoadDefaultSet_Click);
		// 
		// MenuImportDefaults
		// 
		this.MenuImportDefaults.DropDownItems.AddRange(new ToolStripItem[] { this.MenuImportDefaultStatus });
		this.MenuImportDefaults.Name = ResourceStrings.GetString(401566062);
		this.MenuImportDefaults.Size = new Size(272, 26);
		this.MenuImportDefaults.Text = ResourceStrings.GetString(401566004);
		// 
		// MenuImportDefaultStatus
		// 
		this.MenuImportDefaultStatus.Name = ResourceStrings.GetString(401565987);
		this.MenuImportDefaultStatus.Size = new Size(197, 26);
		this.MenuImportDefaultStatus.Text = ResourceStrings.GetString(401566153);
		this.MenuImportDefaultStatus.Click += new EventHandler(this.MenuImportDefaultStatus_Click);
		// 
		// BTN_EXPORT
		// 
		this.BTN_EXPORT.AutoToolTip = false;
		this.BTN_EXPORT.DropDownItems.AddRange(new ToolStripItem[] { this.MenuExportCsv });
		this.BTN_EXPORT.Image = (Image)resources.GetObject(ResourceStrings.GetString(401566183));
		this.BTN_EXPORT.ImageTransparentColor = Color.Magenta;
		this.BTN_EXPORT.Name = ResourceStrings.GetString(401566082);
		this.BTN_EXPORT.Size = new Size(108, 42);
		this.BTN_EXPORT.Text = ResourceStrings.GetString(401566115);
		this.BTN_EXPORT.TextImageRelation = TextImageRelation.ImageAboveText;
		// 
		// MenuExportCsv
		// 
		this.MenuExportCsv.DropDownItems.AddRange(new ToolStripItem[] { this.MenuExportCsvFmsBos, this.MenuExportCsvVehicles, this.MenuExportCsvTetraGssi, this.MenuExportCsvTetraIssi, this.MenuExportCsvFmsLkz, this.MenuExportCsvFmsOkz, this.MenuExportCsvPocsagAddresses, this.MenuExportCsvStatus, this.MenuExportCsvZvei });
		this.MenuExportCsv.Name = ResourceStrings.GetString(401566302);
		this.MenuExportCsv.Size = new Size(207, 26);
		this.MenuExportCsv.Text = ResourceStrings.GetString(401566334);
		// 
		// MenuExportCsvFmsBos
		// 
		this.MenuExportCsvFmsBos.Name = ResourceStrings.GetString(401566228);
		this.MenuExportCsvFmsBos.Size = new Size(237, 26);
		this.MenuExportCsvFmsBos.Text = ResourceStrings.GetString(401567393);
		this.MenuExportCsvFmsBos.Click += new EventHandler(this.MenuExportCsvFmsBos_Click);
		// 
		// MenuExportCsvVehicles
		// 
		this.MenuExportCsvVehicles.Name = ResourceStrings.GetString(401566267);
		this.MenuExportCsvVehicles.Size = new Size(237, 26);
		this.MenuExportCsvVehicles.Text = ResourceStrings.GetString(401567593);
		this.MenuExportCsvVehicles.Click += new EventHandler(this.MenuExportCsvVehicles_Click);
		// 
		// MenuExportCsvTetraGssi
		// 
		this.MenuExportCsvTetraGssi.Name = ResourceStrings.GetString(401566414);
		this.MenuExportCsvTetraGssi.Size = new Size(237, 26);
		this.MenuExportCsvTetraGssi.Text = ResourceStrings.GetString(401567521);
		this.MenuExportCsvTetraGssi.Click += new EventHandler(this.MenuExportCsvTetraGssi_Click);
		// 
		// MenuExportCsvTetraIssi
		// 
		this.MenuExportCsvTetraIssi.Name = ResourceStrings.GetString(401566444);
		this.MenuExportCsvTetraIssi.Size = new Size(237, 26);
		this.MenuExportCsvTetraIssi.Text = ResourceStrings.GetString(401567690);
		this.MenuExportCsvTetraIssi.Click += new EventHandler(this.MenuExportCsvTetraIssi_Click);
		// 
		// MenuExportCsvFmsLkz
		// 
		this.MenuExportCsvFmsLkz.Name = ResourceStrings.GetString(401566338);
		this.MenuExportCsvFmsLkz.Size = new Size(237, 26);
		this.MenuExportCsvFmsLkz.Text = ResourceStrings.GetString(401567626);
		this.MenuExportCsvFmsLkz.Click += new EventHandler(this.MenuExportCsvFmsLkz_Click);
		// 
		// MenuExportCsvFmsOkz
		// 
		this.MenuExportCsvFmsOkz.Name = ResourceStrings.GetString(401566545);
		this.MenuExportCsvFmsOkz.Size = new Size(237, 26);
		this.MenuExportCsvFmsOkz.Text = ResourceStrings.GetString(401565808);
		this.MenuExportCsvFmsOkz.Click += new EventHandler(this.MenuExportCsvFmsOkz_Click);
		// 
		// MenuExportCsvPocsagAddresses
		// 
		this.MenuExportCsvPocsagAddresses.Name = ResourceStrings.GetString(401566564);
		this.MenuExportCsvPocsagAddresses.Size = new Size(237, 26);
		this.MenuExportCsvPocsagAddresses.Text = ResourceStrings.GetString(401565748);
		this.MenuExportCsvPocsagAddresses.Click += new EventHandler(this.MenuExportCsvPocsagAddresses_Click);
		// 
		// MenuExportCsvStatus
		// 
		this.MenuExportCsvStatus.Name = ResourceStrings.GetString(401566467);
		this.MenuExportCsvStatus.Size = new Size(237, 26);
		this.MenuExportCsvStatus.Text = ResourceStrings.GetString(401565899);
		this.MenuExportCsvStatus.Click += new EventHandler(this.MenuExportCsvStatus_Click);
		// 
		// MenuExportCsvZvei
		// 
		this.MenuExportCsvZvei.Name = ResourceStrings.GetString(401566675);
		this.MenuExportCsvZvei.Size = new Size(237, 26);
		this.MenuExportCsvZvei.Text = ResourceStrings.GetString(401565833);
		this.MenuExportCsvZvei.Click += new EventHandler(this.MenuExportCsvZvei_Click);
		// 
		// ToolStripSeparator3
		// 
		this.ToolStripSeparator3.Name = ResourceStrings.GetString(401566718);
		this.ToolStripSeparator3.Size = new Size(6, 45);
		// 
		// BTN_PREFERENCES
		// 
		this.BTN_PREFERENCES.Image = (Image)resources.GetObject(ResourceStrings.GetString(401566608));
		this.BTN_PREFERENCES.ImageTransparentColor = Color.Magenta;
		this.BTN_PREFERENCES.Name = ResourceStrings.GetString(401566652);
		this.BTN_PREFERENCES.Size = new Size(110, 42);
		this.BTN_PREFERENCES.Text = ResourceStrings.GetString(401560658);
		this.BTN_PREFERENCES.TextImageRelation = TextImageRelation.ImageAboveText;
		this.BTN_PREFERENCES.Click += new EventHandler(this.BTN_PREFERENCES_Click);
		// 
		// BTN_TOOLS
		// 
		this.BTN_TOOLS.DropDownItems.AddRange(new ToolStripItem[] { this.MenuApplyTetraIssi });
		this.BTN_TOOLS.Image = (Image)resources.GetObject(ResourceStrings.GetString(401560651));
		this.BTN_TOOLS.ImageTransparentColor = Color.Magenta;
		this.BTN_TOOLS.Name = ResourceStrings.GetString(401560598);
		this.BTN_TOOLS.Size = new Size(91, 42);
		this.BTN_TOOLS.Text = ResourceStrings.GetString(401560631);
		this.BTN_TOOLS.TextImageRelation = TextImageRelation.ImageAboveText;
		// 
		// MenuApplyTetraIssi
		// 
		this.MenuApplyTetraIssi.Name = ResourceStrings.GetString(401560608);
		this.MenuApplyTetraIssi.Size = new Size(345, 26);
		this.MenuApplyTetraIssi.Text = ResourceStrings.GetString(401564135);
		this.MenuApplyTetraIssi.Click += new EventHandler(this.MenuApplyTetraIssi_Click);
		// 
		// SearchBox
		// 
		this.SearchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.SearchBox.Location = new Point(80, 7);
		this.SearchBox.Name = ResourceStrings.GetString(401567915);
		this.SearchBox.Size = new Size(725, 20);
		this.SearchBox.TabIndex = 1;
		this.SearchBox.TextChanged += new EventHandler(this.SearchBox_TextChanged);
		this.SearchBox.KeyDown += new KeyEventHandler(this.SearchBox_KeyDown);
		// 
		// SearchLabel
		// 
		this.SearchLabel.AutoSize = true;
		this.SearchLabel.Location = new Point(3, 10);
		this.SearchLabel.Name = ResourceStrings.GetString(401567884);
		this.SearchLabel.Size = new Size(89, 15);
		this.SearchLabel.TabIndex = 0;
		this.SearchLabel.Text = ResourceStrings.GetString(401567923);
		// 
		// HeaderPanel
		// 
		this.HeaderPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.HeaderPanel.BackColor = Color.LightSteelBlue;
		this.HeaderPanel.BorderStyle = BorderStyle.FixedSingle;
		this.HeaderPanel.Controls.Add(this.HeaderLabel);
		this.HeaderPanel.Location = new Point(158, 86);
		this.HeaderPanel.Name = ResourceStrings.GetString(401560825);
		this.HeaderPanel.Size = new Size(691, 37);
		this.HeaderPanel.TabIndex = 2;
		// 
		// HeaderLabel
		// 
		this.HeaderLabel.Font = new Font(ResourceStrings.GetString(401560808), 11.78182F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.HeaderLabel.Location = new Point(3, 6);
		this.HeaderLabel.Name = ResourceStrings.GetString(401560717);
		this.HeaderLabel.Size = new Size(609, 23);
		this.HeaderLabel.TabIndex = 0;
		this.HeaderLabel.Text = ResourceStrings.GetString(401567764);
		// 
		// SearchPanel
		// 
		this.SearchPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.SearchPanel.Controls.Add(this.BTN_CLEAR_SEARCH);
		this.SearchPanel.Controls.Add(this.SearchLabel);
		this.SearchPanel.Controls.Add(this.SearchBox);
		this.SearchPanel.Location = new Point(3, 45);
		this.SearchPanel.Name = ResourceStrings.GetString(401569593);
		this.SearchPanel.Size = new Size(846, 35);
		this.SearchPanel.TabIndex = 27;
		// 
		// BTN_CLEAR_SEARCH
		// 
		this.BTN_CLEAR_SEARCH.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.BTN_CLEAR_SEARCH.Enabled = false;
		this.BTN_CLEAR_SEARCH.Image = (Image)resources.GetObject(ResourceStrings.GetString(401567996));
		this.BTN_CLEAR_SEARCH.Location = new Point(809, 5);
		this.BTN_CLEAR_SEARCH.Name = ResourceStrings.GetString(401567889);
		this.BTN_CLEAR_SEARCH.Size = new Size(37, 23);
		this.BTN_CLEAR_SEARCH.TabIndex = 26;
		this.BTN_CLEAR_SEARCH.UseVisualStyleBackColor = true;
		this.BTN_CLEAR_SEARCH.Click += new EventHandler(this.BTN_CLEAR_SEARCH_Click);
		// 
		// StatusBar
		// 
		this.StatusBar.ImageScalingSize = new Size(18, 18);
		this.StatusBar.Items.AddRange(new ToolStripItem[] { this.StatusbarMessage });
		this.StatusBar.Location = new Point(2, 660);
		this.StatusBar.Name = ResourceStrings.GetString(401560754);
		this.StatusBar.Size = new Size(849, 26);
		this.StatusBar.TabIndex = 29;
		this.StatusBar.Text = ResourceStrings.GetString(401560754);
		// 
		// StatusbarMessage
		// 
		this.StatusbarMessage.Name = ResourceStrings.GetString(401560751);
		this.StatusbarMessage.Size = new Size(86, 20);
		this.StatusbarMessage.Text = ResourceStrings.GetString(401560751);
		// 
		// VerticalRule
		// 
		this.VerticalRule.Dock = DockStyle.Left;
		this.VerticalRule.Location = new Point(0, 45);
		this.VerticalRule.Name = ResourceStrings.GetString(401560921);
		this.VerticalRule.Size = new Size(2, 641);
		this.VerticalRule.TabIndex = 21;
		// 
		// LstContainerObjects
		// 
		this.LstContainerObjects.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this.LstContainerObjects.BorderStyle = BorderStyle.FixedSingle;
		this.LstContainerObjects.DoubleClickActivation = false;
		listViewGroup1.Header = ResourceStrings.GetString(401565361);
		listViewGroup1.Name = ResourceStrings.GetString(401560905);
		listViewGroup2.Header = ResourceStrings.GetString(401565345);
		listViewGroup2.Name = ResourceStrings.GetString(401560932);
		listViewGroup3.Header = ResourceStrings.GetString(401565355);
		listViewGroup3.Name = ResourceStrings.GetString(401560851);
		listViewGroup4.Header = ResourceStrings.GetString(401565534);
		listViewGroup4.Name = ResourceStrings.GetString(401560846);
		listViewGroup5.Header = ResourceStrings.GetString(401565506);
		listViewGroup5.Name = ResourceStrings.GetString(401560869);
		this.LstContainerObjects.Groups.AddRange(new ListViewGroup[] { listViewGroup1, listViewGroup2, listViewGroup3, listViewGroup4, listViewGroup5 });
		this.LstContainerObjects.HideSelection = false;
		listViewItem1.Group = listViewGroup1;
		listViewItem2.Group = listViewGroup1;
		listViewItem3.Group = listViewGroup2;
		listViewItem4.Group = listViewGroup2;
		listViewItem5.Group = listViewGroup2;
		listViewItem6.Group = listViewGroup3;
		listViewItem7.Group = listViewGroup3;
		listViewItem8.Group = listViewGroup4;
		listViewItem9.Group = listViewGroup4;
		listViewItem10.Group = listViewGroup5;
		this.LstContainerObjects.Items.AddRange(new ListViewItem[] { listViewItem1, listViewItem2, listViewItem3, listViewItem4, listViewItem5, listViewItem6, listViewItem7, listViewItem8, listViewItem9, listViewItem10 });
		this.LstContainerObjects.LargeImageList = this.ImageListContainer;
		this.LstContainerObjects.Location = new Point(3, 86);
		this.LstContainerObjects.Margin = new Padding(0, 3, 3, 3);
		this.LstContainerObjects.MultiSelect = false;
		this.LstContainerObjects.Name = ResourceStrings.GetString(401561040);
		this.LstContainerObjects.Size = new Size(149, 570);
		this.LstContainerObjects.SmallImageList = this.ImageListContainer;
		this.LstContainerObjects.TabIndex = 1;
		this.LstContainerObjects.TileSize = new Size(100, 60);
		this.LstContainerObjects.UseCompatibleStateImageBehavior = false;
		this.LstContainerObjects.View = View.SmallIcon;
		this.LstContainerObjects.SelectedIndexChanged += new EventHandler(this.LstContainerObjects_SelectedIndexChanged);
		// 
		// DescriptionsForm
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(851, 686);
		this.Controls.Add(this.StatusBar);
		this.Controls.Add(this.SearchPanel);
		this.Controls.Add(this.HeaderPanel);
		this.Controls.Add(this.VerticalRule);
		this.Controls.Add(this.LstContainerObjects);
		this.Controls.Add(this.MainToolStrip);
		this.Controls.Add(this.PanelDescriptions);
		this.DoubleBuffered = true;
		this.Icon = (Icon)resources.GetObject(ResourceStrings.GetString(401561033));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = ResourceStrings.GetString(401561080);
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = ResourceStrings.GetString(401560983);
		this.FormClosed += new FormClosedEventHandler(this.DescriptionsForm_FormClosed);
		this.Load += new EventHandler(this.DescriptionsForm_Load);
		this.PanelDescriptions.ResumeLayout(false);
		this.ListContextMenu.ResumeLayout(false);
		this.MainToolStrip.ResumeLayout(false);
		this.MainToolStrip.PerformLayout();
		this.HeaderPanel.ResumeLayout(false);
		this.SearchPanel.ResumeLayout(false);
		this.SearchPanel.PerformLayout();
		this.StatusBar.ResumeLayout(false);
		this.StatusBar.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
