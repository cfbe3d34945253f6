/*
 * Holds an MDI form's window layout and its toolbar, status bar and tree visibility flags on top
 * of the base form configuration. The layout integer array is stored under
 * MdiChildClientBoundsName: it is read and written together with the base settings, and also
 * written when set.
 */
using BosMon.Exceptions;
using BosMon.Prefs;
using TetraInput.Models;
using BosMon;

internal sealed partial class MdiFormConfiguration : BosMonMdiFormConfiguration
{
	private int[] m_WindowLayout;
	private bool m_ToolbarVisible;
	private bool m_StatusBarVisible;
	private bool m_TreeVisible;

	public bool GetToolbarVisible()
	{
		return this.m_ToolbarVisible;
	}

	public void SetToolbarVisible(bool value)
	{
		this.m_ToolbarVisible = value;
	}

	public bool GetStatusBarVisible()
	{
		return this.m_StatusBarVisible;
	}

	public void SetStatusBarVisible(bool value)
	{
		this.m_StatusBarVisible = value;
	}

	public bool GetTreeVisible()
	{
		return this.m_TreeVisible;
	}

	public void SetTreeVisible(bool value)
	{
		this.m_TreeVisible = value;
	}

	public int[] GetWindowLayout()
	{
		return this.m_WindowLayout;
	}

	public void SetWindowLayout(int[] value)
	{
		this.m_WindowLayout = value;
		// Writes to storage at once rather than waiting for WriteConfiguration, unlike the three
		// flag setters.
		WriteIfNotNull(MdiChildClientBoundsName, value);
	}

	public override void ReadConfiguration()
	{
		// The base settings are read first, then the layout.
		base.ReadConfiguration();
		this.m_WindowLayout = this.ReadIntegerArray(MdiChildClientBoundsName);
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		this.Write(MdiChildClientBoundsName, this.m_WindowLayout);
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			// Adds the layout key, with an empty string default, to the base class's string
			// variables.
			return Merge(base.StringVariables, new TKeyVal<string>[]
			{
				new TKeyVal<string>(MdiChildClientBoundsName, string.Empty)
			});
		}
	}
}
