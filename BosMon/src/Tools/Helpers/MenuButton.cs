using System.Drawing;
using System.Windows.Forms;

namespace BosMon.Tools.Helpers
{
    /// <summary>
    /// A button with a drop-down menu: a click on its arrow (the right edge) opens <see cref="DropDownMenu"/> below it,
    /// a click elsewhere is an ordinary click.
    /// </summary>
    public class MenuButton : Button
    {
        private const int ArrowWidth = 16;

        public ContextMenuStrip DropDownMenu { get; set; }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (DropDownMenu != null && e.Button == MouseButtons.Left && e.X >= Width - ArrowWidth)
            {
                DropDownMenu.Show(this, new Point(0, Height));
                return;
            }
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (DropDownMenu != null)
            {
                int x = Width - ArrowWidth / 2, y = Height / 2;
                e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                    new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
            }
        }
    }
}
