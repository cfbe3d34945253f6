using BosMon.Exceptions;
using BosMon.UserManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Dialog to edit response group settings.
/// </summary>
internal sealed partial class AccountEditForm : Form
{
	#region Fields

	/// <summary>
	/// The record being edited.
	/// </summary>
	public readonly Account EditedAccount;
	
	/// <summary>
	/// All possible response items.
	/// </summary>
	private readonly IEnumerable<ResponseRow> _items;
	
	#endregion //Fields
	
	
	
	#region Constructors
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AccountEditForm" /> class.
	/// </summary>
	/// <param name="resGroupTag">The record to edit.</param>
	/// <param name="items">All possible response items.</param>
	public AccountEditForm(Account resGroupTag, IEnumerable<ResponseRow> items)
	{
		if (resGroupTag == null) throw new BosMonArgumentNullException(nameof(resGroupTag));
		if (items == null) throw new BosMonArgumentNullException(nameof(items));

		EditedAccount	= resGroupTag;
		// The items are only enumerated when the form loads, not here.
		_items			= items;

		InitializeComponent();
	}
	
	#endregion //Constructors
	
	
	
	#region Methods
	
	/// <summary>
	/// Initializes the account controls.
	/// </summary>
	private void InitControls()
	{
		// If the record's tag is not among these, setting SelectedItem leaves nothing selected.
		var groups = AccessManager.GetInstance().AccountTags.ToArray();

		//Add groups
		cbAccountTag.Items.AddRange(groups);
		
		//Select current group
		if (EditedAccount.Tag != null)
			cbAccountTag.SelectedItem = EditedAccount.Tag;
	}

	/// <summary>
	/// Initializes the response items.
	/// </summary>
	private void InitResponseItems()
	{
		lvwResponseItems.SuspendLayout();
		try
		{
			foreach (var item in _items)
			{
				var row = new Row();
				// The source item is kept on the row so GetCheckedResponseStatuses can cast it
				// back and read its id.
				row.Tag = item;
				// Each item must carry a status id, because .Value is read without a check. The
				// box starts ticked when the record already holds that id.
				row.Cells.Add(new Cell(item.GetName(), EditedAccount.ResponseStatuses.Exists(item.GetResponseStatusId().Value)));
				lvwResponseItems.TableModel.Rows.Add(row);
			}
		}
		finally
		{
			lvwResponseItems.ResumeLayout();
		}
	}
	
	/// <summary>
	/// Populates the model from UI.
	/// </summary>
	private void PopulateModel()
	{
		//Response Statuses
		EditedAccount.ResponseStatusIds = GetCheckedResponseStatuses().ToArray();
	}

	/// <summary>
	/// Gets the response status ids of the checked rows.
	/// </summary>
	/// <returns>The checked response status ids.</returns>
	private IEnumerable<int> GetCheckedResponseStatuses()
	{
		// This runs lazily. PopulateModel calls ToArray so the ids are read while the grid still
		// exists.
		foreach (Row row in lvwResponseItems.TableModel.Rows)
		{
			var item = (ResponseRow)row.Tag;
			if (row.Cells[0].Checked)
				yield return item.GetResponseStatusId().Value;
		}
	}

	/// <summary>
	/// OK button click handler.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="args">The <see cref="EventArgs" /> instance containing the event data.</param>
	/// <exception cref="BosMonFormatException">Response group name must not be empty.</exception>
	private void OnBtnOKClick(object sender, EventArgs args)
	{
		// Nothing is written before this check, so a rejected name leaves the record unchanged.
		// Only an empty name is rejected; spaces alone pass.
		if (txtName.Text.Length == 0)
			throw new BosMonFormatException("Response group name must not be empty.");

		EditedAccount.Name = txtName.Text;

		PopulateModel();

		//Account Tag
		SetAccountTag();
		
		// This is set only after the name, statuses and tag have all been written.
		DialogResult = DialogResult.OK;
		Close();
	}

	/// <summary>
	/// Cancel button click handler.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="args">The <see cref="EventArgs" /> instance containing the event data.</param>
	private void OnBtnCancelClick(object sender, EventArgs args)
	{
		// Cancel writes nothing back to EditedAccount.
		DialogResult = DialogResult.Cancel;
		Close();
	}

	/// <summary>
	/// Sets the account tag.
	/// </summary>
	private void SetAccountTag()
	{
		AccountTag tag = null;

		// With nothing selected, null is passed and the record ends up with no tag.
		if (cbAccountTag.SelectedItem != null)
			tag = (AccountTag)cbAccountTag.SelectedItem;

		EditedAccount.SetTag(tag);
	}

	#endregion //Methods
}
