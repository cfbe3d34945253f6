using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BosMon.Gui
{
	/// <summary>
	/// A title bar with a button that asks to collapse or expand what it heads (CollapseClick); the
	/// owner does so and sets IsCollapsed, which turns the button's arrow and hides the title.
	/// </summary>
	public class BosMonCollapsibleBox : UserControl
	{
		private readonly Label m_titleLabel = new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
		private readonly Button m_collapseButton = new Button { Dock = DockStyle.Right, Width = 24, FlatStyle = FlatStyle.Flat, Text = "\u00ab" };
		private bool m_isCollapsed;

		public event EventHandler CollapseClick;

		public BosMonCollapsibleBox()
		{
			m_collapseButton.FlatAppearance.BorderSize = 0;
			m_collapseButton.Click += (sender, e) => this.CollapseClick?.Invoke(this, e);
			this.Controls.Add(m_titleLabel);
			this.Controls.Add(m_collapseButton);
		}

		[DefaultValue("")]
		public string Title { get => m_titleLabel.Text; set => m_titleLabel.Text = value; }

		[DefaultValue(false)]
		public bool IsCollapsed
		{
			get => m_isCollapsed;
			set
			{
				m_isCollapsed = value;
				m_collapseButton.Text = value ? "\u00bb" : "\u00ab";
				m_titleLabel.Visible = !value;
			}
		}
	}
}
