using System.Drawing;

namespace TelegramPopup.Gui
{
    /// <summary>
    /// The popup of one telegram, on its older version <see cref="NotificationPopup"/> (fade in, hold, fade out, close):
    /// shows the time and the text in the colours and font of the appearance settings.
    /// </summary>
    internal sealed class NotifyFrm2 : NotificationPopup
    {
        public Color NotifyBackColor { get; set; }

        public Color NotifyForeColor { get; set; }

        public Font NotifyFont { get; set; }

        public void Show(string time, string text)
        {
            Font = NotifyFont;
            ShowMessage(NotifyForeColor, NotifyBackColor, null, time, Location, text);
        }
    }
}
