/// <summary>
/// The rest of the free panel's binder (missing in the source; written from its callers): the
/// stored size, height as the first value and width as the second.
/// </summary>
internal sealed partial class PanelSizeBinder
{
	private void ApplyStoredSize()
	{
		this.suppressSizeUpdates = true;
		this.panel.Height = this.settings.GetFirstValue();
		this.panel.Width = this.settings.GetSecondValue();
		this.suppressSizeUpdates = false;
	}

	public void UpdateText()
	{
		this.panel.Refresh();
	}
}
