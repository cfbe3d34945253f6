using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A read-only rich text box that shows a hint with a link in it; a click on the link raises LinkClicked.
/// </summary>
internal sealed class HintTextBox : RichTextBox
{
    private int linkStart = -1, linkLength;

    public HintTextBox()
    {
        ReadOnly = true;
        DetectUrls = false;
    }

    /// <summary>
    /// Inserts the text at the position and marks it as the link.
    /// </summary>
    public void InsertLink(string text, int position)
    {
        Select(position, 0);
        SelectedText = text;
        Select(position, text.Length);
        SelectionColor = Color.Blue;
        SelectionFont = new Font(Font, FontStyle.Underline);
        DeselectAll();
        linkStart = position;
        linkLength = text.Length;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        int index = GetCharIndexFromPosition(e.Location);
        if (linkStart >= 0 && index >= linkStart && index < linkStart + linkLength)
        {
            OnLinkClicked(new LinkClickedEventArgs(Text.Substring(linkStart, linkLength)));
        }
    }
}
