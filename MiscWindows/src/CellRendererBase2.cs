/*
 * Base for XPTable header cell renderers that adds geometry helpers, header mouse handling and
 * icon drawing to CellRendererBase. Each mouse handler first passes the event's bounds to
 * SetBounds. All geometry helpers start from GetInnerBounds. Paint applies the column's alignment
 * when the table asks for it, then calls PaintContent followed by PaintOverlay, which subclasses
 * override.
 */
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

abstract class CellRendererBase2 : CellRendererBase, ITableEventSink, IAlignedLayout {
  /// <summary>
  /// Caps the image area at 16x16 inside the inner bounds. Only a height cut is centred: inner
  /// height 30 gives Y += (30 - 16) / 2 = 7, while a width cut keeps the left edge.
  /// </summary>
  protected Rectangle GetImageBounds() {
    Rectangle bounds = GetInnerBounds();
    if (bounds.Width > 16)
      bounds.Width = 16;
    if (bounds.Height > 16) {
      bounds.Height = 16;
      bounds.Y = bounds.Y + (GetInnerBounds().Height - bounds.Height) / 2;
    }
    return bounds;
  }

  /// <summary>
  /// Returns a 16-pixel strip at the inner right edge, e.g. X 10 and width 50 give X 44. At width
  /// 16 or less the width becomes 0, so nothing is reserved.
  /// </summary>
  protected Rectangle GetSortIconBounds() {
    Rectangle bounds = GetInnerBounds();
    if (bounds.Width > 16) {
      bounds.X = bounds.Right - 16;
      bounds.Width = 16;
    } else {
      bounds.Width = 0;
    }
    return bounds;
  }

  /// <summary>
  /// The strip ends at the inner right edge and is always 12 pixels wide, whatever the inner width.
  /// </summary>
  protected Rectangle GetArrowBounds() {
    Rectangle bounds = GetInnerBounds();
    bounds.Width = 12;
    Rectangle inner = GetInnerBounds();
    bounds.X = inner.Right - bounds.Width;
    return bounds;
  }

  public override Rectangle GetInnerBounds() {
    Rectangle bounds = new Rectangle(GetContentBounds().Location, GetContentBounds().Size);
    // Shrinks the content rectangle by 2 pixels on every side, so 20x20 content yields 16x16.
    bounds.Inflate(-2, -2);
    return bounds;
  }

  public virtual void OnCellClick(HeaderMouseEventArgs e) {
    SetBounds(e.Bounds());

    bool toolTipActive = e.Column().GetToolTip().Active;
    // The tooltip is switched off while its text is rebuilt, and is switched back on below only if
    // it was active before the click.
    if (toolTipActive)
      e.Column().GetToolTip().Active = false;

    e.Column().RefreshToolTip();

    if (toolTipActive) {
      if (e.Table() != null) {
        ToolTipArgs args = new ToolTipArgs(e.Table(), new Point(e.X, e.Y));
        if (e.Table().UseTextAsToolTip())
          args.SetText(e.Table().Text);

        e.Column().OnToolTipShowing(args);

        // An OnToolTipShowing handler may cancel, which clears the tooltip text, or may change the
        // text that is then shown.
        if (args.Cancel)
          e.Column().GetToolTip().SetToolTip(e.Column(), string.Empty);
        else
          e.Column().GetToolTip().SetToolTip(e.Column(), args.GetText());
      } else {
        e.Column().GetToolTip().SetToolTip(e.Column(), string.Empty);
      }
      e.Column().GetToolTip().Active = true;
    }
  }

  public virtual void OnCellDoubleClick(HeaderMouseEventArgs e) {
    SetBounds(e.Bounds());
  }

  public virtual void OnCellEnter(HeaderMouseEventArgs e) {
    SetBounds(e.Bounds());
  }

  public virtual void OnCellLeave(HeaderMouseEventArgs e) {
    if (!e.Column().Focused)
      e.Column().Focus();
    SetBounds(e.Bounds());
  }

  public virtual void OnCellMouseDown(HeaderMouseEventArgs e) {
    SetBounds(e.Bounds());
  }

  public virtual void OnCellMouseUp(HeaderMouseEventArgs e) {
    SetBounds(e.Bounds());
  }

  public virtual void OnCellMouseMove(HeaderMouseEventArgs e) {
    SetBounds(e.Bounds());
  }

  public virtual void Paint(CellPaintArgs e) {
    if (e.GetColumn() != null && e.GetTable() != null && e.GetTable().UseColumnAlignment)
      SetColumnAlignment(e.GetColumn().Alignment);

    PaintContent(e);
    PaintOverlay(e);
  }

  protected virtual void PaintContent(CellPaintArgs e) {
  }

  protected virtual void PaintOverlay(CellPaintArgs e) {
  }

  protected void DrawImageCell(Graphics g, Image image, Rectangle bounds, bool enabled) {
    if (enabled) {
      g.DrawImage(image, bounds);
      return;
    }

    // The disabled path first scales the image into a bitmap of the target size, because
    // DrawImageDisabled takes only a position, not a size; the bitmap is disposed after drawing.
    using (Image scaled = new Bitmap(image, bounds.Width, bounds.Height)) {
      ControlPaint.DrawImageDisabled(g, scaled, bounds.X, bounds.Y, GetForeBrush().Color);
    }
  }

  protected virtual void DrawSortIcon(Graphics g, Rectangle bounds, SortOrder sortOrder, bool enabled) {
    if (sortOrder == SortOrder.None)
      return;

    using (Font font = new Font(StringResources.Resolve(835318075), 9f)) {
      using (StringFormat stringFormat = new StringFormat()) {
        // Right-aligned columns draw the glyph at the near side and other columns at the far side;
        // vertically it is always centred.
        if (GetAlignment() == ColumnAlignment.Right)
          stringFormat.Alignment = StringAlignment.Near;
        else
          stringFormat.Alignment = StringAlignment.Far;
        stringFormat.LineAlignment = StringAlignment.Center;

        if (sortOrder == SortOrder.Ascending) {
          if (enabled) {
            g.DrawString(StringResources.Resolve(835318069), font, SystemBrushes.ControlDarkDark, bounds, stringFormat);
            return;
          }
          using (SolidBrush brush = new SolidBrush(SystemPens.GrayText.Color)) {
            g.DrawString(StringResources.Resolve(835318069), font, brush, bounds, stringFormat);
          }
          return;
        }

        if (enabled) {
          g.DrawString(StringResources.Resolve(835318029), font, SystemBrushes.ControlDarkDark, bounds, stringFormat);
          return;
        }
        using (SolidBrush brush = new SolidBrush(SystemPens.GrayText.Color)) {
          g.DrawString(StringResources.Resolve(835318029), font, brush, bounds, stringFormat);
        }
      }
    }
  }

  public virtual DrawResult GetCellAt(int x, int y) {
    return DrawResult.None;
  }
}
