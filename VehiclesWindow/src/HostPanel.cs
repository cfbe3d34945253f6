using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Empty user control that keeps the WindowController it is given; it scales with the font.
/// </summary>
internal sealed class HostPanel : UserControl
{
	private WindowController mainWindow;
	private System.ComponentModel.IContainer components;

	public HostPanel(WindowController _mainWindow)
	{
		InitializeComponent();
		mainWindow = _mainWindow;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	}

	#endregion
}
