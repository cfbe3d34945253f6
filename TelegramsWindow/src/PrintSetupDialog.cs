using System.Drawing.Printing;
using System.Windows.Forms;

/// <summary>
/// The print preview of a telegram list, with the framework's preview dialog (page view, zoom,
/// print).
/// </summary>
internal sealed class PrintSetupDialog : PrintPreviewDialog
{
    public void SetPrintDocument(PrintDocument document)
    {
        Document = document;
    }

    public bool IsShown()
    {
        return Visible;
    }
}
