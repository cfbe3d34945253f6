using System.Drawing;
using System.Windows.Forms;

namespace TelegramBot.Gui {
	/// <summary>
	/// Shows what the running bot reports of itself (its user name and id) and the chats it takes part in.
	/// </summary>
	internal sealed class TelegramBotInformationDlg : Form {
		public TelegramBotInformationDlg() {
			Text = ResourceStrings2.GetString(694533565);
			ClientSize = new Size(360, 220);
			StartPosition = FormStartPosition.CenterParent;
			var list = new ListBox { Dock = DockStyle.Fill, Name = "Information" };
			TelegramBotSource source = TelegramBotIntegration.GetInstance()?.GetMonitor();
			Telegram.Bot.Types.User user = source?.GetBotUser();
			if (user == null) {
				list.Items.Add("-");
			}
			else {
				list.Items.Add("@" + user.Username + " (" + user.Id + ")");
				foreach (ChatContext chat in source.GetChatSessions().Values) {
					list.Items.Add(chat.GetChatTitle() + " (" + chat.GetChatId() + ")");
				}
			}
			Controls.Add(list);
		}
	}
}
