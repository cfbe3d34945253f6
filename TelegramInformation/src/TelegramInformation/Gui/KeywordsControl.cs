using System.Windows.Forms;
using BosMon.Data.Keyword;

namespace TelegramInformation.Gui
{
    /// <summary>
    /// Shows a telegram's alarm keywords extension, read-only.
    /// </summary>
    public class KeywordsControl : UserControl
    {
        public KeywordsControl(IAlarmKeywords keywords)
        {
            Controls.Add(new TextBox
            {
                Multiline = true, ReadOnly = true, Dock = DockStyle.Fill,
                Text = keywords == null ? string.Empty : string.Join("\r\n",
                    "Keyword: " + keywords.KeyShort, "Description: " + keywords.KeyLong,
                    "Text: " + keywords.Text, "Incident number: " + keywords.IncidentNumber)
            });
        }
    }
}
