using System;
using System.Windows.Forms;

using AddTelegramDescriptions.Gui;
using BosMon.Data.Descriptions;

/// <summary>
/// The add/edit handlers of the lists (index as in the constructor), the export of the selected
/// rows and the column fitting.
/// </summary>
internal sealed partial class DescriptionsForm
{
	/// <summary>
	/// Without an item a new description is added (the dialog reopens on a key already stored);
	/// with one, the row's description is replaced (see ReplaceRecord).
	/// </summary>
	private void EditDescription<T>(int aIndex, ListViewItem aItem, DescriptionStore2<T> aRecords, Func<T, IEditDescriptionControl<T>> aCreateControl)
		where T : class, IDescription
	{
		DescriptionListController<IDescription> holder = mDescriptionControls[aIndex];
		if (aItem == null)
		{
			T desc = this.EditEditCopyStatusDescriptions(new EditDescriptionGenericDlg<T>(HeaderLabel.Text, aCreateControl(null)), aRecords);
			if (desc != null)
			{
				holder.AddItem(desc);
				holder.UpdateView();
			}
			return;
		}

		T original = (T)aItem.Tag;
		T edited = ReplaceRecord(new EditDescriptionGenericDlg<T>(HeaderLabel.Text, aCreateControl(original)), original, aRecords);
		if (edited != null)
		{
			// A changed key: the original was removed, the edited description is stored in its place.
			if (!ReferenceEquals(edited, original))
				edited = aRecords.AddOrUpdate(edited);
			holder.UpdateItem(aItem, edited);
			holder.UpdateView();
		}
	}

	private void EditStatus(ListViewItem aItem)
	{
		this.EditDescription<StatusDescription>(1, aItem, mParent.GetDescriptionRegistry(), d => new EditVehicleStatusDescriptionControl(d, false));
	}

	private void EditFmsBos(ListViewItem aItem)
	{
		this.EditDescription<FmsBosDescription>(2, aItem, mParent.GetFmsProvider().GetBosTable(),
			d => new EditDescriptionGenericControl<FmsBosDescription>(d, d != null, false, (a, l, s, t) => new FmsBosDescription(a, s, t)));
	}

	private void EditFmsLkz(ListViewItem aItem)
	{
		this.EditDescription<FmsLkzDescription>(3, aItem, mParent.GetFmsProvider().GetLkzCache(),
			d => new EditDescriptionGenericControl<FmsLkzDescription>(d, false, false, (a, l, s, t) => new FmsLkzDescription(a, s, t)));
	}

	private void EditFmsOkz(ListViewItem aItem)
	{
		this.EditDescription<FmsOkzDescription>(4, aItem, mParent.GetFmsProvider().GetOkzCache(),
			d => new EditDescriptionGenericControl<FmsOkzDescription>(d, false, false, (a, l, s, t) => new FmsOkzDescription(a, s, t)));
	}

	private void EditPocsagAddress(ListViewItem aItem)
	{
		this.EditDescription<PocsagAddressDescription>(5, aItem, mParent.GetPocsagProvider().GetAddressCache(),
			d => new EditDescriptionGenericControl<PocsagAddressDescription>(d, false, true, (a, l, s, t) => new PocsagAddressDescription(a, l, s, t)));
	}

	private void EditPocsagFunction(ListViewItem aItem)
	{
		this.EditDescription<PocsagFunctionDescription>(6, aItem, mParent.GetPocsagProvider().GetFunctionCache(),
			d => new EditDescriptionGenericControl<PocsagFunctionDescription>(d, d != null, false, (a, l, s, t) => new PocsagFunctionDescription(a, s, t)));
	}

	private void EditTetraGssi(ListViewItem aItem)
	{
		this.EditDescription<TetraGssiDescription>(7, aItem, mParent.GetTetraGssiProvider(), d => new TetraGssiEditControl(d, false));
	}

	private void EditTetraIssi(ListViewItem aItem)
	{
		this.EditDescription<TetraIssiDescription>(8, aItem, mParent.GetTetraIssiProvider().LocationDescriptions, d => new TetraIssiExtensionControl(d, false));
		// ISSIs are children of vehicles, so the vehicle list is reloaded when next shown.
		mDescriptionControls[0].isModified = true;
	}

	private void EditZvei(ListViewItem aItem)
	{
		this.EditDescription<ZveiDescription>(9, aItem, mParent.GetZveiProvider(),
			d => new EditDescriptionGenericControl<ZveiDescription>(d, false, true, (a, l, s, t) => new ZveiDescription(a, l, s, t)));
	}

	/// <summary>
	/// Writes the selected rows of the list to a CSV file, in the format of the list's full export.
	/// The lists without a full export (FMS BOS, POCSAG functions) have none either.
	/// </summary>
	private void ExportSelected(int aIndex)
	{
		SaveFileDialog sfd = new SaveFileDialog();
		sfd.Filter = ResourceStrings.GetString(401570110);

		switch (aIndex)
		{
			case 3:
			case 4:
				this.HandleFileExport(sfd, DescriptionCollection<IDescription>.FromDescriptions(this.GetSelectedDescriptions<IDescription>()));
				return;
			case 5:
			case 9:
				this.HandleFileExport(sfd, DescriptionCollection<IDescriptionWithLocation>.FromLocatedDescriptions(this.GetSelectedDescriptions<IDescriptionWithLocation>()));
				return;
			case 8:
				this.HandleFileExport(sfd, DescriptionCollection<TetraIssiDescription>.FromIssiDescriptions(this.GetSelectedDescriptions<TetraIssiDescription>()));
				return;
			case 1:
				this.HandleFileExport(sfd, DescriptionCollection<StatusDescription>.FromStatusDescriptions(this.GetSelectedDescriptions<StatusDescription>()));
				return;
			case 0:
				this.HandleFileExport(sfd, DescriptionCollection<VehicleDescription>.FromVehicleDescriptions(this.GetSelectedDescriptions<VehicleDescription>()));
				return;
			case 7:
				this.HandleFileExport(sfd, DescriptionCollection<TetraGssiDescription>.FromGssiDescriptions(this.GetSelectedDescriptions<TetraGssiDescription>()));
				return;
			default:
				return;
		}
	}

	/// <summary>The last column takes the width the others leave.</summary>
	private void AdjustColumns(ListView aListView)
	{
		if (aListView.Columns.Count == 0)
			return;
		int used = 0;
		for (int i = 0; i < aListView.Columns.Count - 1; i++)
			used += aListView.Columns[i].Width;
		int rest = aListView.ClientSize.Width - used;
		if (rest > 0)
			aListView.Columns[aListView.Columns.Count - 1].Width = rest;
	}
}
