using System.Windows.Forms;

/// <summary>
/// Holds a control reference that can be replaced after construction. Nothing stops it from holding
/// null.
/// </summary>
internal sealed class ControlHolder
{
	private Control control;

	public ControlHolder(Control control)
	{
		this.control = control;
	}


	public Control GetControl()
	{
		return control;
	}


	public void SetControl(Control control)
	{
		this.control = control;
	}
}
