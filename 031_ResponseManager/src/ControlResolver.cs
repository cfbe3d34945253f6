using System.Windows.Forms;

internal abstract class ControlResolver
{
	public abstract Control ResolveControl(GridCell cell);


	/// <summary>
	/// By default this resolves nothing, so subclasses must override it to support an existing
	/// control.
	/// </summary>
	public virtual Control ResolveControlFor(GridCell cell, Control control)
	{
		return null;
	}
}
