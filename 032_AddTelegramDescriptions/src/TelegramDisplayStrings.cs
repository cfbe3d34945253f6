using System.Drawing;

/// <summary>
/// Fixed positions in a quoted list: texts at 0 to 3 and 6 to 7, HTML colour strings at 4 and 5;
/// fewer items make the accessors throw.
/// </summary>
sealed class TelegramDisplayStrings : QuotedList
{
    public string FirstText()
    {
        return Items[0];
    }

    public string SecondText()
    {
        return Items[1];
    }

    public string ThirdText()
    {
        return Items[2];
    }

    public string FourthText()
    {
        return Items[3];
    }

    public Color ForeColor()
    {
        // Accepts HTML colour forms such as "#FF0000" or a colour name.
        return ColorTranslator.FromHtml( Items[4] );
    }

    public Color BackColor()
    {
        return ColorTranslator.FromHtml( Items[5] );
    }

    public string SixthText()
    {
        return Items[6];
    }

    public string SeventhText()
    {
        return Items[7];
    }
}
