using System;
using System.Drawing;
using System.Windows.Forms;

namespace HttpServer
{
	/// <summary>
	/// The popup of the status-bar item: the open connections of the web servers; a selected one
	/// can be closed.
	/// </summary>
	internal sealed class ConnectionsForm : Form
	{
		private static Size? savedSize;
		private readonly ServerController controller;
		private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
		private readonly Button closeButton = new Button { Dock = DockStyle.Bottom, Text = "Disconnect" };
		private readonly Timer timer = new Timer { Interval = 1000 };

		public ConnectionsForm(ServerController controller)
		{
			this.controller = controller;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = ServerController.statusHttp;
			if (savedSize.HasValue)
				Size = savedSize.Value;
			list.Columns.Add("Address", 120);
			list.Columns.Add("Port", 50);
			list.Columns.Add("User", 80);
			list.Columns.Add("Path", 150);
			list.Columns.Add("Agent", 150);
			Controls.Add(list);
			Controls.Add(closeButton);
			closeButton.Click += (s, e) => {
				foreach (ListViewItem item in list.SelectedItems)
					((ConnectionInformation)item.Tag).Close();
			};
			timer.Tick += (s, e) => Fill();
			timer.Start();
			Fill();
		}

		public Size? GetSavedSize()
		{
			return savedSize;
		}

		private void Fill()
		{
			list.BeginUpdate();
			list.Items.Clear();
			foreach (IBosMonWebServer server in new[] { controller.GetWebServer(), controller.GetLocalServer() })
			{
				foreach (ConnectionInformation c in server.GetActiveConnections())
				{
					list.Items.Add(new ListViewItem(new[] { c.Address.ToString(), c.Port.ToString(), c.UserName, c.Path, c.UserAgent }) { Tag = c });
				}
			}
			list.EndUpdate();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			timer.Dispose();
			savedSize = Size;
			base.OnFormClosed(e);
		}
	}
}
