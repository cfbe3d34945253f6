/*
 * Paints table column headers. The background is a vertical gradient with a one-pixel raised edge,
 * or a flat outlined fill while the column is pressed. The content places an optional image, an
 * optional check box and the text inside the client rectangle. Both paint methods call the base
 * class first and then draw over it. The color properties only store values that are read at paint
 * time, and an auto-sizing column gets back the width its content used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Zobrazuje záhlaví ve stylu Windows XP.
/// </summary>
internal sealed class HeaderRenderer : HeaderRendererBase {
  private Color startColor;

  private Color endColor;

  private Color pressedColor;

  #region Konstruktor, inicializace a uvolnění

  /// <summary>
  /// Initializes a new instance of the <see cref="HeaderRenderer"/> class.
  /// </summary>
  public HeaderRenderer() {
    this.startColor = Color.FromArgb(200, 209, 215);
    this.endColor = Color.FromArgb(239, 239, 239);
    // Empty means no pressed color has been chosen; PaintBackground then derives one from the
    // start color.
    this.pressedColor = Color.Empty;
  }
  #endregion
  #region Veřejné vlastnosti
  /// <summary>
  /// Gets or sets the start color of a ColumnHeaders gradient.
  /// </summary>
  [Category("Appearance"), Description("The start color of a ColumnHeaders gradient")]
  public Color StartColor {
    get {
      return this.startColor;
    }
    set
    {
      if (this.startColor != value)
      {
        this.startColor = value;
      }
    }
  }

  /// <summary>
  /// Gets or sets the end color of a ColumnHeaders gradient.
  /// </summary>
  [Category("Appearance"), Description("The end color of a ColumnHeaders gradient")]
  public Color EndColor {
    get {
      return this.endColor;
    }
    set
    {
      if (this.endColor != value)
      {
        this.endColor = value;
      }
    }
  }

  /// <summary>
  /// Gets or sets the color of a ColumnHeader when it is in a pressed state.
  /// </summary>
  [Category("Appearance"),
  Description("The color of a ColumnHeader when it is in a pressed state")]
  public Color PressedColor {
    get {
      return this.pressedColor;
    }
    set
    {
      if (this.pressedColor != value)
      {
        this.pressedColor = value;
      }
    }
  }
  #endregion
  #region Jiné
  /// <summary>
  /// Draws the background of a header.
  /// </summary>
  /// <param name="e">The paint data of the header.</param>
  protected override void PaintBackground(ColumnHeaderPaintArgs e) {
    base.PaintBackground(e);
    // With no column, the header is drawn in the normal raised style; only a pressed column gets
    // the flat look.
    if (e.GetColumn() == null || e.GetColumn().ColumnState != ColumnState.Pressed) {
      using (LinearGradientBrush brush = new LinearGradientBrush(e.GetBounds(), StartColor, EndColor, LinearGradientMode.Vertical)) {
        e.Graphics.FillRectangle(brush, e.GetBounds());
      }
      using (Pen pen = new Pen(EndColor)) {
        // The EndColor lines on top and left act as a highlight; the top line stops at Right - 2
        // so it does not overwrite the shadow column at Right - 1.
        e.Graphics.DrawLine(pen, e.GetBounds().Left, e.GetBounds().Top, e.GetBounds().Right - 2, e.GetBounds().Top);
        e.Graphics.DrawLine(pen, e.GetBounds().Left, e.GetBounds().Top, e.GetBounds().Left, e.GetBounds().Bottom - 1);
      }
      using (Pen pen = new Pen(StartColor)) {
        // Right and Bottom are exclusive in Rectangle, so Right - 1 and Bottom - 1 are the last
        // pixel column and row; the StartColor lines there form the shadow edges.
        e.Graphics.DrawLine(pen, e.GetBounds().Right - 1, e.GetBounds().Top, e.GetBounds().Right - 1, e.GetBounds().Bottom - 1);
        e.Graphics.DrawLine(pen, e.GetBounds().Left + 1, e.GetBounds().Bottom - 1, e.GetBounds().Right - 1, e.GetBounds().Bottom - 1);
      }
    }
    else {
      Color color = PressedColor;
      if (color == Color.Empty) {
        // ControlPaint.Light gives a lighter shade of the start color, used as the pressed fill.
        color = ControlPaint.Light(this.startColor);
      }
      using (SolidBrush brush = new SolidBrush(color)) {
        e.Graphics.FillRectangle(brush, e.GetBounds());
      }
      using (Pen pen = new Pen(StartColor)) {
        // Width - 1 and Height - 1 keep the outline inside the bounds, because DrawRectangle with
        // a one-pixel pen covers one pixel past the given width and height.
        e.Graphics.DrawRectangle(pen, e.GetBounds().X, e.GetBounds().Y, e.GetBounds().Width - 1, e.GetBounds().Height - 1);
      }
    }
  }

  /// <summary>
  /// Draws the content of a header.
  /// </summary>
  /// <param name="e">The paint data of the header.</param>
  protected override void PaintContent(ColumnHeaderPaintArgs e) {
    base.PaintContent(e);
    if (e.GetColumn() == null) {
      return;
    }

    // The text area starts as the whole client rectangle and is narrowed as the image and check
    // box take their space.
    Rectangle textRectangle = GetClientRectangle();
    Rectangle imageRectangle = Rectangle.Empty;
    int imageWidth = 0;
    int checkBoxWidth = 0;
    int textWidth = 0;

    if (e.GetColumn().Image != null) {
      imageRectangle = CalcImageRect();
      // By default the image sits at the left, so the text moves right by its width.
      textRectangle.Width -= imageRectangle.Width;
      textRectangle.X += imageRectangle.Width;

      if (e.GetColumn().ImageOnRight) {
        // For a right-hand image only the positions change: the text returns to the left edge but
        // keeps the reduced width.
        imageRectangle.X = GetClientRectangle().Right - imageRectangle.Width;
        textRectangle.X = GetClientRectangle().X;
      }

      if (e.GetColumn().ColumnState == ColumnState.Pressed) {
        // A pressed column shifts the image and text down and right by one pixel, so the content
        // looks pushed in.
        imageRectangle.X += 1;
        imageRectangle.Y += 1;
      }

      DrawImage(e.Graphics,e.GetColumn().Image,imageRectangle,e.GetColumn().Enabled);
      imageWidth = imageRectangle.Width;
    }

    if (e.GetColumn().ColumnState == ColumnState.Pressed) {
      textRectangle.X += 1;
      textRectangle.Y += 1;
    }

    // Draw the check box.
    if ((int)e.GetColumn().GetCheckState() != 0) {
      Rectangle checkBoxArea = CalcCheckBoxRect();

      // Right-aligned text puts the check box at the left of the text area; otherwise the box
      // takes the right end. In both cases the text loses the box's width.
      if (GetAlignment() == ColumnAlignment.Right) {
        checkBoxArea.X = textRectangle.Left;
        textRectangle.Width -= checkBoxArea.Width;
        textRectangle.X += checkBoxArea.Width;
      }
      else {
        checkBoxArea.X = textRectangle.Right - checkBoxArea.Width;
        textRectangle.Width -= checkBoxArea.Width;
      }

      DrawCheckBox(e.Graphics,checkBoxArea,e.GetColumn().GetCheckState(),e.GetColumn().Enabled);
      checkBoxWidth = checkBoxArea.Width;
    }

    // Make sure the text has some room to draw, otherwise skip drawing.
    if ((e.GetColumn().Text != null) && (e.GetColumn().Text.Length > 0) && (textRectangle.Width > 0)) {
      // Draw the text
      if (e.GetColumn().Enabled) {
        e.Graphics.DrawString(e.GetColumn().Text,TextFont,TextBrush(),textRectangle,CalculateStringFormat());
      }
      else {
        // Use GrayText for disabled text.
        using (SolidBrush brush = new SolidBrush(SystemPens.GrayText.Color)) {
          e.Graphics.DrawString(e.GetColumn().Text,TextFont,brush,textRectangle,CalculateStringFormat());
        }
      }

      if (e.GetColumn().IsAutoSizing()) {
        // The measured width is rounded up, e.g. 40.2 becomes 41.
        textWidth = (int)Math.Ceiling(e.Graphics.MeasureString(e.GetColumn().Text,TextFont).Width);
      }

      if (e.GetHeader().AllowColumnResize) {
        // When columns may be resized, the width from DesiredTextWidth is cached on the column.
        e.GetColumn().CacheTextWidth(DesiredTextWidth(e.Graphics,e.GetColumn().Text));
      }
    }

    if (e.GetColumn().IsAutoSizing()) {
      // Text that was empty or had no room was not measured and adds 0. Example: a 16-pixel image,
      // a 13-pixel check box and text of 41 give a desired width of 70.
      e.GetColumn().DesiredWidth = imageWidth + checkBoxWidth + textWidth;
    }
  }
  #endregion
}
