/*
 * Checkbox list dialog: callers add items with their initial state, show the dialog, and on OK
 * (the Close button) read back the checked texts in list order. HasUncheckedItems is true when at
 * least one item is left unchecked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Log;

internal sealed class ItemSelectionDialog : Form
{
	private Button closeButton;

	private CheckedListBox itemList;

	private Button cancelButton;

	public ItemSelectionDialog()
	{
		InitializeComponent();
	}

	public void AddItem(string text, bool checkState)
	{
		itemList.Items.Add(text, checkState);
	}

	public string[] GetCheckedItems()
	{
		List<string> list = new List<string>();
		foreach (string item in itemList.CheckedItems)
		{
			list.Add(item);
		}
		return list.ToArray();
	}

	public bool HasUncheckedItems()
	{
		return itemList.Items.Count != itemList.CheckedItems.Count;
	}

	private void InitializeComponent()
	{
		closeButton = new Button();
		itemList = new CheckedListBox();
		cancelButton = new Button();
		SuspendLayout();
		closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		closeButton.DialogResult = DialogResult.OK;
		closeButton.Location = new Point(94, 180);
		closeButton.Name = "CloseButton";
		closeButton.Size = new Size(75, 23);
		closeButton.TabIndex = 0;
		closeButton.Text = Strings.Close;
		closeButton.UseVisualStyleBackColor = true;
		itemList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		itemList.CheckOnClick = true;
		itemList.FormattingEnabled = true;
		itemList.Location = new Point(12, 12);
		itemList.Name = "checkedListTelegramTypes";
		itemList.Size = new Size(157, 154);
		itemList.TabIndex = 2;
		cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.Location = new Point(13, 180);
		cancelButton.Name = "SelectAllButton";
		cancelButton.Size = new Size(75, 23);
		cancelButton.TabIndex = 3;
		cancelButton.Text = Strings.Cancel;
		cancelButton.UseVisualStyleBackColor = true;
		ClientSize = new Size(181, 215);
		Controls.Add(cancelButton);
		Controls.Add(itemList);
		Controls.Add(closeButton);
		FormBorderStyle = FormBorderStyle.SizableToolWindow;
		Name = "TelegramTypeForm";
		ShowInTaskbar = false;
		ResumeLayout(false);
	}
}
