/*
 * A DataGridView button cell that draws an image chosen by its push-button state. Subclasses
 * supply the hot, normal and disabled images. SetSelected switches between the Normal and Disabled
 * states, and SetButtonState can set any state. Paint draws the background and border itself, then
 * draws a button with the image for the current state. Clone copies the state and all three image
 * references, because DataGridView makes new cells by cloning.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal abstract class ImageButtonCell : DataGridViewButtonCell
{
    /// <summary>
    /// New cells start unselected and in the Disabled state, so they show the disabled image until
    /// SetSelected(true) is called.
    /// </summary>
    public ImageButtonCell()
    {
        selected = false;
        buttonState = PushButtonState.Disabled;
        imagePadding = 2;
    }

    public Image GetHotImage() 
	{
        return hotImage;
    }
    public void SetHotImage(Image image)
	{
        hotImage = image;
    }
    public Image GetNormalImage() 
	{
        return normalImage;
    }
    public void SetNormalImage(Image image) 
	{
        normalImage = image;
    }
    public Image GetDisabledImage()
    {
        return disabledImage;
    }
    public void SetDisabledImage(Image image)
    {
        disabledImage = image;
    }
    public override object Clone() 
	{
        ImageButtonCell clone = (ImageButtonCell)base.Clone();
        clone.selected = selected;
        clone.buttonState = buttonState;
        clone.imagePadding = imagePadding;
        clone.SetHotImage(GetHotImage());
        clone.SetNormalImage(GetNormalImage());
        clone.SetDisabledImage(GetDisabledImage());
        return clone;
    }
    public bool IsSelected() 
	{
        return selected;
    }
    public void SetSelected(bool value) 
	{
        selected = value;
        buttonState = value ? PushButtonState.Normal : PushButtonState.Disabled;
    }
    public PushButtonState GetButtonState() 
	{
        return buttonState;
    }
    public void SetButtonState(PushButtonState state) 
	{
        buttonState = state;
    }
    protected Image GetImageForState() 
	{
        // Hot maps to the hot image and Disabled to the disabled image. Normal, Pressed and
        // Default all fall through to the normal image.
        switch (buttonState) 
		{
            default:
                return GetNormalImage();
            case PushButtonState.Disabled:
                return GetDisabledImage();
            case PushButtonState.Hot:
                return GetHotImage();
        }
    }
    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) 
	{
        if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background) 
		{
            // The background colour follows the grid's own selection state, not the selected
            // field.
            using(var backgroundBrush = new SolidBrush((cellState & DataGridViewElementStates.Selected) != 0 ? cellStyle.SelectionBackColor : cellStyle.BackColor))
			{
                graphics.FillRectangle(backgroundBrush, cellBounds);
            }
        }
        if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border) 
		{
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
        }
        if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0) 
		{
            return;
        }
        var buttonBounds = cellBounds;
        // BorderWidths holds the left, top, right and bottom widths in X, Y, Width and Height.
        var borderWidths = BorderWidths(advancedBorderStyle);
        buttonBounds.X += borderWidths.X;
        buttonBounds.Y += borderWidths.Y;
        buttonBounds.Height -= borderWidths.Height;
        buttonBounds.Width -= borderWidths.Width;
        // The image is always 16 by 16, placed imagePadding pixels in from the button's corner.
        // For example, a cell at (100,50) with 1-pixel left and top borders puts the image at
        // (103,53).
        var imageBounds = new Rectangle(buttonBounds.X + imagePadding, buttonBounds.Y + imagePadding, 16, 16);
        ButtonRenderer.DrawButton(graphics, buttonBounds, GetImageForState(), imageBounds, false, GetButtonState());
    }

    private bool selected;
    private PushButtonState buttonState;
    private Image hotImage;
    private Image normalImage;
    private Image disabledImage;
    private int imagePadding;
}
