using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// A small search panel: the topic on top with a close button, the search text below.
	/// </summary>
	public class BosMonSearchBox : UserControl
	{
		private readonly Label m_topicLabel;
		private readonly Button m_closeButton;
		private readonly TextBox m_searchTextBox;

		public event EventHandler SearchTextChanged;

		public event EventHandler CloseClick;

		public BosMonSearchBox()
		{
			m_closeButton = new Button {
				Text = "X",
				FlatStyle = FlatStyle.Flat,
				Size = new Size(20, 20),
				Anchor = AnchorStyles.Top | AnchorStyles.Right,
				TabStop = false
			};
			m_closeButton.FlatAppearance.BorderSize = 0;
			m_closeButton.Click += (sender, e) => this.CloseClick?.Invoke(this, e);

			m_topicLabel = new Label {
				AutoEllipsis = true,
				Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
			};

			m_searchTextBox = new TextBox {
				Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
			};
			m_searchTextBox.TextChanged += (sender, e) => this.SearchTextChanged?.Invoke(this, e);
			// Escape closes like the close button.
			m_searchTextBox.KeyDown += (sender, e) => {
				if (e.KeyCode == Keys.Escape)
				{
					e.Handled = true;
					this.CloseClick?.Invoke(this, EventArgs.Empty);
				}
			};

			this.Size = new Size(200, 52);
			m_closeButton.Location = new Point(this.ClientSize.Width - m_closeButton.Width - 2, 2);
			m_topicLabel.Bounds = new Rectangle(4, 4, m_closeButton.Left - 6, 18);
			m_searchTextBox.Bounds = new Rectangle(4, 24, this.ClientSize.Width - 8, 20);

			this.Controls.Add(m_searchTextBox);
			this.Controls.Add(m_topicLabel);
			this.Controls.Add(m_closeButton);
		}

		[DefaultValue("")]
		public string Topic
		{
			get => m_topicLabel.Text;
			set => m_topicLabel.Text = value;
		}

		[DefaultValue("")]
		public string SearchText
		{
			get => m_searchTextBox.Text;
			set => m_searchTextBox.Text = value;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			m_searchTextBox.Focus();
		}
	}
}
