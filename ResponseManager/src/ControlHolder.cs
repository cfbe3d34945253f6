/*
 * Mutable holder for one Control reference that can be read or replaced after construction.
 */
using System.Windows.Forms;

namespace XPTable.Models;

public sealed class ControlHolder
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
