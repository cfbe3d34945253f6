using System;
using System.Drawing;
using BosMon.Prefs;
using BosMon;
using BosMon.Exceptions;

/// <summary>
/// Fore and back colours stored in settings as indexes into ColorNameTable, not as colour values.
/// </summary>
internal sealed class ColorTemplate : IBosMonConfigurationTemplate
{
	private Color m_ForeColor;
	private Color m_BackColor;
	private KnownColor m_DefaultForeColor;
	private KnownColor m_DefaultBackColor;

	private IBosMonConfigurationStorage m_storage;

	private static string LabelForeColor { get { return ResourceStrings.pe(-1305854601); } }
	private static string LabelBackColor { get { return ResourceStrings.pe(-1305854649); } }

	public ColorTemplate(IBosMonConfigurationStorage storage)
	{
		if (storage == null)
		{
			throw new BosMonArgumentNullException();
		}

		m_DefaultBackColor = KnownColor.Control;
		m_DefaultForeColor = KnownColor.ControlText;
		m_storage = storage;
		// The template has to be applied before LoadVariables so that the integer keys exist with
		// their defaults before they are read.
		m_storage.ApplyTemplate(this);
		LoadVariables();
	}

	public ColorTemplate(IBosMonConfigurationStorage storage, KnownColor defaultForeColor, KnownColor defaultBackColor)
	{
		if (storage == null)
		{
			throw new BosMonArgumentNullException();
		}

		m_DefaultBackColor = defaultBackColor;
		m_DefaultForeColor = defaultForeColor;
		m_storage = storage;
		m_storage.ApplyTemplate(this);
		LoadVariables();
	}

	#region Colors

	/// <summary>
	/// Gets the default foreground color.
	/// </summary>
	public Color GetDefaultForeColor() { return Color.FromKnownColor(m_DefaultForeColor); }

	/// <summary>
	/// Gets the default background color.
	/// </summary>
	public Color GetDefaultBackColor() { return Color.FromKnownColor(m_DefaultBackColor); }

	/// <summary>
	/// Resets the colors to their default values.
	/// </summary>
	public void ResetColors()
	{
		// Writes both colours back to storage, not just the fields.
		SetForeColor(GetDefaultForeColor());
		SetBackColor(GetDefaultBackColor());
	}

	private void LoadVariables()
	{
		try
		{
			// A read failure or an index with no colour leaves the fore colour at WindowText, not
			// at the configured default.
			m_ForeColor = Color.FromKnownColor(ColorNameTable.GetKnownColorAt(m_storage.ReadInteger(LabelForeColor)));
		}
		catch (Exception)
		{
			m_ForeColor = Color.FromKnownColor(KnownColor.WindowText);
		}

		try
		{
			m_BackColor = Color.FromKnownColor(ColorNameTable.GetKnownColorAt(m_storage.ReadInteger(LabelBackColor)));
		}
		catch (Exception)
		{
			m_BackColor = Color.FromKnownColor(KnownColor.Window);
		}
	}

	/// <summary>
	/// Gets the current fore color.
	/// </summary>
	/// <returns>The current fore color.</returns>
	public Color GetForeColor()
	{
		return m_ForeColor;
	}

	/// <summary>
	/// Sets the fore color and stores it.
	/// </summary>
	public void SetForeColor(Color Color)
	{
		m_ForeColor = Color;
		// Only known colours can be stored; ToKnownColor gives 0 for a colour built from ARGB
		// values, and the index stored for that depends on ColorNameTable.
		m_storage.Write(LabelForeColor, ColorNameTable.GetIndexOfColor(m_ForeColor.ToKnownColor()));
	}

	/// <summary>
	/// Gets the current back color.
	/// </summary>
	/// <returns>The current back color.</returns>
	public Color GetBackColor()
	{
		return m_BackColor;
	}

	/// <summary>
	/// Sets the back color and stores it.
	/// </summary>
	public void SetBackColor(Color Color)
	{
		m_BackColor = Color;
		m_storage.Write(LabelBackColor, ColorNameTable.GetIndexOfColor(m_BackColor.ToKnownColor()));
	}

	#endregion
	#region BosMonConfigurationTemplate
	/// <summary>
	/// Gets the list of boolean variables stored for this monitor.
	/// </summary>
	public TKeyVal<Boolean>[] BoolVariables
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Gets the list of integer variables stored for this monitor.
	/// </summary>
	public TKeyVal<Int32>[] IntVariables
	{
		get
		{
			// These are the defaults the storage uses when a key is missing; they come from the
			// constructor's KnownColor arguments.
			return new[]
			{
				 new TKeyVal<Int32>(LabelForeColor, ColorNameTable.GetIndexOfColor(this.m_DefaultForeColor)),
				 new TKeyVal<Int32>(LabelBackColor, ColorNameTable.GetIndexOfColor(this.m_DefaultBackColor))
			};
		}
	}

	/// <summary>
	/// Gets the list of long variables stored for this monitor.
	/// </summary>
	public TKeyVal<Int64>[] LongVariables
	{
		get { return null; }
	}

	/// <summary>
	/// Gets the list of string variables stored for this monitor.
	/// </summary>
	public TKeyVal<String>[] StringVariables
	{
		get { return null; }
	}

	/// <summary>
	/// Gets the list of sections used by this monitor.
	/// </summary>
	public TKeyVal<Boolean>[] Sections
	{
		get { return null; }
	}
	#endregion
}
