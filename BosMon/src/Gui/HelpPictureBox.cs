/*
 * Wraps a 16x16 help image in a user control and passes clicks on the inner picture box on through
 * its own Click event.
 */
namespace BosMon.Gui
{
    using System;
    using System.Windows.Forms;

    public partial class HelpPictureBox : UserControl
    {
        public event EventHandler<EventArgs> Click;

        public HelpPictureBox()
        {
            this.InitializeComponent();
        }

        private void helpPBox_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
            {
                // The sender passed on is the inner picture box, not this control.
                this.Click.Invoke(sender, e);
            }
        }
    }
}
