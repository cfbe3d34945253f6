/*
 * Splitter that paints a grab handle across its splitter bar after the normal painting.
 */
using System.Windows.Forms;

namespace BosMon.Gui
{
    public class BetterSplitContainer : SplitContainer
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            ControlPaint.DrawGrabHandle(e.Graphics, SplitterRectangle, false, Enabled);
        }
    }
}
