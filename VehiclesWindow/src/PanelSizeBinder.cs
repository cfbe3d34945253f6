/*
 * Keeps a ResizableBorderPanel's size in a VersionedSettings object: the stored size is applied at
 * construction, and later size changes are written back.
 */
using System;
using System.Windows.Forms;

internal sealed partial class PanelSizeBinder : ControlHolder
{
	private ResizableBorderPanel panel;
	private MdiFormSettings formSettings;
	private VersionedSettings settings;
	private ContextMenuStrip contextMenu;
	private bool suppressSizeUpdates;

	public PanelSizeBinder(VersionedSettings settings, MdiFormSettings formSettings, ResizableBorderPanel panel, ContextMenuStrip contextMenu) : base(panel)
	{
		this.settings = settings;
		this.formSettings = formSettings;
		this.contextMenu = contextMenu;
		this.panel = panel;
		panel.Tag = this;
		this.panel.ContextMenuStrip = contextMenu;
		// Applying the stored size before subscribing to SizeChanged keeps this initial resize
		// from being written back.
		this.ApplyStoredSize();
		this.panel.SizeChanged += this.Panel_SizeChanged;
	}

	private void Panel_SizeChanged(object sender, EventArgs e)
	{
		bool flag = this.suppressSizeUpdates;
		if (!flag)
		{
			// Height goes to the first value and width to the second.
			this.settings.SetFirstValue(this.panel.Height);
			this.settings.SetSecondValue(this.panel.Width);
		}
	}

	public VersionedSettings GetSizeListener()
	{
		return this.settings;
	}
}
