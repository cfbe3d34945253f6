/*
 * A PictureBox that highlights itself while the mouse is over it: entering saves the current
 * background color and paints the background white, and leaving restores the saved color. The
 * enter and leave handlers share one field, so the restore depends on an enter having happened
 * first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorvoTor.Gui
{
    /// <summary>
    /// Picture button.
    /// </summary>
    public class DorvoTorPictureButton : PictureBox
    {
        /// <summary>
        /// Background color from before the hover; it is set on MouseEnter and read back on
        /// MouseLeave.
        /// </summary>
        Color m_savedBackColor;

        /// <summary>Initializes a new instance of the <see cref="DorvoTor.Gui.DorvoTorPictureButton"/> class.</summary>
        public DorvoTorPictureButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Changes the color brightness.
        /// </summary>
        /// <returns>The color brightness.</returns>
        /// <param name="color">Color.</param>
        /// <param name="correctionFactor">Correction factor.</param>
        /// <param name="mul">If set to <c>true</c> mul.</param>
        private static Color ChangeColorBrightness(Color color, float correctionFactor, bool mul)
        {
            float red = (float)color.R;
            float green = (float)color.G;
            float blue = (float)color.B;

            // Multiplies or divides R, G and B by the same factor and keeps alpha; for example,
            // R=100 with factor 1.5 gives 150 when multiplying and 66 when dividing.
            if (mul)
            {
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red /= correctionFactor;
                green /= correctionFactor;
                blue /= correctionFactor;
            }

            return Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        #region "Initialization code"
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CollapseControl_MouseClick);
            this.MouseEnter += new System.EventHandler(this.CollapseControl_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.CollapseControl_MouseLeave);

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private void CollapseControl_MouseEnter(object sender, EventArgs e)
        {
            // The color is saved before it is overwritten; otherwise leaving would restore white.
            m_savedBackColor = this.BackColor;
            this.BackColor = Color.White;
            this.Invalidate();
        }

        private void CollapseControl_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void CollapseControl_MouseLeave(object sender, EventArgs e)
        {
            this.BackColor = m_savedBackColor;
            this.Invalidate();
        }
        #endregion
    }
}
