using System.Windows.Forms;

/// <summary>
/// A tree with check boxes; with CascadeChecks a node's check is handed to its sub-nodes.
/// </summary>
internal sealed class CheckableTreeView : TreeView
{
	public CheckableTreeView()
	{
		CheckBoxes = true;
	}

	public bool CascadeChecks { get; set; }

	/// <summary>Set by the designer code; the tree keeps no state to delete.</summary>
	public bool DoNotDeleteOnExit { get; set; }

	protected override void OnAfterCheck(TreeViewEventArgs e)
	{
		base.OnAfterCheck(e);
		if (CascadeChecks && e.Action != TreeViewAction.Unknown)
			Cascade(e.Node);
	}

	private static void Cascade(TreeNode node)
	{
		foreach (TreeNode child in node.Nodes)
		{
			child.Checked = node.Checked;
			Cascade(child);
		}
	}
}
