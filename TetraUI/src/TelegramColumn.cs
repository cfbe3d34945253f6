using System.Windows.Forms;

/// <summary>
/// A column of the call log's image buttons; its cells are the template set by the log (written from its caller).
/// </summary>
internal sealed class TelegramColumn : DataGridViewColumn
{
}
