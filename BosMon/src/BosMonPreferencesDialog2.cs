using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;

namespace BosMon
{
	/// <summary>
	/// Preferences dialog with a page list on the left, the chosen page on the right and OK,
	/// Cancel and the page's help link below. Subclasses build their page panels, pass them to
	/// SetItems and close the dialog themselves from OkButtonClick and CancelButtonClick.
	/// </summary>
	public class BosMonPreferencesDialog2 : Form
	{
		/// <summary>
		/// Help context of the channel control page.
		/// </summary>
		public const string CHANNEL_JDB_CTRL_ID = "CHANNEL_JDB_CTRL_ID";

		/// <summary>
		/// A page: its title and image in the list, its panel and its help link.
		/// </summary>
		public class PreferencesItem
		{
			public string Title { get; }
			public Image Image { get; }
			public Control Panel { get; }
			public HelpLink HelpLink { get; }

			public PreferencesItem(string title, Image image, Control panel, HelpLink helpLink)
			{
				this.Title = title;
				this.Image = image;
				this.Panel = panel ?? throw new Exceptions.BosMonArgumentNullException(nameof(panel));
				this.HelpLink = helpLink;
			}
		}

		private readonly ListView m_pageList;
		private readonly ImageList m_images;
		private readonly Panel m_pagePanel;
		private readonly Panel m_buttonPanel;
		private readonly Button m_okButton;
		private readonly Button m_cancelButton;
		private readonly LinkLabel m_helpLabel;
		private readonly List<PreferencesItem> m_items = new List<PreferencesItem>();
		private PreferencesItem m_selected;

		public event EventHandler OkButtonClick;

		public event EventHandler CancelButtonClick;

		public BosMonPreferencesDialog2()
		{
			m_images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };

			m_pageList = new ListView {
				Dock = DockStyle.Left,
				Width = 150,
				View = View.List,
				MultiSelect = false,
				HideSelection = false,
				SmallImageList = m_images
			};
			m_pageList.SelectedIndexChanged += (sender, e) => {
				if (m_pageList.SelectedItems.Count == 1)
					this.ShowItem((PreferencesItem)m_pageList.SelectedItems[0].Tag);
			};

			m_pagePanel = new Panel { Dock = DockStyle.Fill };

			m_okButton = new Button { Text = "OK", Anchor = AnchorStyles.Top | AnchorStyles.Right };
			m_okButton.Click += (sender, e) => this.OkButtonClick?.Invoke(this, e);
			m_cancelButton = new Button { Text = "Abbrechen", Anchor = AnchorStyles.Top | AnchorStyles.Right };
			m_cancelButton.Click += (sender, e) => this.CancelButtonClick?.Invoke(this, e);
			m_helpLabel = new LinkLabel { AutoSize = true, Location = new Point(8, 13), Visible = false };
			m_helpLabel.LinkClicked += (sender, e) => m_selected?.HelpLink?.Visit();

			m_buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			m_buttonPanel.Controls.Add(m_helpLabel);
			m_buttonPanel.Controls.Add(m_okButton);
			m_buttonPanel.Controls.Add(m_cancelButton);
			m_buttonPanel.Resize += (sender, e) => {
				m_cancelButton.Location = new Point(m_buttonPanel.ClientSize.Width - m_cancelButton.Width - 8, 8);
				m_okButton.Location = new Point(m_cancelButton.Left - m_okButton.Width - 6, 8);
			};

			this.Controls.Add(m_pagePanel);
			this.Controls.Add(m_pageList);
			this.Controls.Add(m_buttonPanel);

			this.AcceptButton = m_okButton;
			this.CancelButton = m_cancelButton;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
		}

		/// <summary>
		/// Lists the pages and shows the first; each page panel moves into the page area.
		/// </summary>
		public void SetItems(IEnumerable<PreferencesItem> items)
		{
			m_items.Clear();
			m_pageList.Items.Clear();
			m_images.Images.Clear();
			foreach (PreferencesItem item in items)
			{
				m_items.Add(item);
				int imageIndex = -1;
				if (item.Image != null)
				{
					m_images.Images.Add(item.Image);
					imageIndex = m_images.Images.Count - 1;
				}
				m_pageList.Items.Add(new ListViewItem(item.Title, imageIndex) { Tag = item });

				item.Panel.Visible = false;
				item.Panel.Parent = m_pagePanel;
				item.Panel.Dock = DockStyle.Fill;
			}
			if (m_pageList.Items.Count > 0)
				m_pageList.Items[0].Selected = true;
		}

		/// <summary>
		/// Shows the page with the given title.
		/// </summary>
		public void SelectItem(string title)
		{
			foreach (ListViewItem listItem in m_pageList.Items)
			{
				if (((PreferencesItem)listItem.Tag).Title == title)
					listItem.Selected = true;
			}
		}

		private void ShowItem(PreferencesItem item)
		{
			foreach (PreferencesItem other in m_items)
			{
				if (other != item)
					other.Panel.Visible = false;
			}
			m_selected = item;
			item.Panel.Visible = true;
			m_helpLabel.Visible = item.HelpLink != null;
			m_helpLabel.Text = item.HelpLink?.Title;
		}
	}
}
