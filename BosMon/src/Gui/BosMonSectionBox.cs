using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// A titled section: the title with a rule beside it on top, ContentsPanel below holding the
	/// section's controls.
	/// </summary>
	public class BosMonSectionBox : UserControl
	{
		private const int RULE_SPACING = 3;

		private readonly Control m_titleControl;
		private readonly Panel m_contentsPanel;

		public BosMonSectionBox()
			: this(new Label())
		{
		}

		/// <summary>
		/// The given control shows the title (a label, check box or radio button).
		/// </summary>
		protected BosMonSectionBox(Control titleControl)
		{
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			m_titleControl = titleControl;
			m_titleControl.AutoSize = true;
			m_titleControl.Location = new Point(0, 0);
			m_titleControl.SizeChanged += (sender, e) => { this.PerformLayout(); this.Invalidate(); };

			m_contentsPanel = new Panel();

			this.Controls.Add(m_contentsPanel);
			this.Controls.Add(m_titleControl);
		}

		protected Control TitleControl => m_titleControl;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Panel ContentsPanel => m_contentsPanel;

		[DefaultValue("")]
		public string Title
		{
			get => m_titleControl.Text;
			set => m_titleControl.Text = value;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int top = m_titleControl.Bottom + RULE_SPACING;
			Rectangle client = this.DisplayRectangle;
			m_contentsPanel.Bounds = new Rectangle(client.X, client.Y + top, client.Width, Math.Max(0, client.Height - top));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Etched rule from after the title to the right edge, at the title's middle.
			int y = m_titleControl.Top + m_titleControl.Height / 2;
			int x = m_titleControl.Right + RULE_SPACING;
			if (x < this.ClientSize.Width)
			{
				e.Graphics.DrawLine(SystemPens.ControlDark, x, y, this.ClientSize.Width - 1, y);
				e.Graphics.DrawLine(SystemPens.ControlLightLight, x, y + 1, this.ClientSize.Width - 1, y + 1);
			}
		}
	}
}
