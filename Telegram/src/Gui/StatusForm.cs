using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Status window of the bot (File menu): the source's state, the bot's user and the chats it takes part in,
/// refreshed once a second while open.
/// </summary>
internal sealed class StatusForm : Form {
	private readonly TelegramBotIntegration integration;
	private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, Name = "Status" };
	private readonly Timer timer = new Timer { Interval = 1000 };

	public StatusForm(TelegramBotIntegration integration) {
		this.integration = integration;
		Text = ResourceStrings2.GetString(694533565);
		ClientSize = new Size(360, 240);
		Controls.Add(list);
		timer.Tick += (s, e) => UpdateStatus();
		timer.Start();
		FormClosed += (s, e) => timer.Dispose();
		UpdateStatus();
	}

	private void UpdateStatus() {
		TelegramBotSource source = integration.GetMonitor();
		list.BeginUpdate();
		list.Items.Clear();
		if (source == null) {
			list.Items.Add(integration.HasLicense ? "Stopped" : "Not licensed");
		}
		else {
			Telegram.Bot.Types.User user = source.GetBotUser();
			list.Items.Add(source.SourceState + (user == null ? string.Empty : ": @" + user.Username));
			foreach (ChatContext chat in source.GetChatSessions().Values) {
				list.Items.Add(chat.GetChatTitle() + " (" + chat.GetChatId() + ")");
			}
		}
		list.EndUpdate();
	}
}
