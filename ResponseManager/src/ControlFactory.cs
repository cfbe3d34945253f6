/*
 * Abstract factory that makes a control for a cell; UpdateControl returns null unless overridden.
 */
using System.Windows.Forms;

namespace XPTable.Models;

public abstract class ControlFactory
{
	public abstract Control GetControl(Cell cell);


	public virtual Control UpdateControl(Cell cell, Control control)
	{
		return null;
	}
}
