/*
 * Pairs a LabeledValue's text with a foreground and background colour, kept in two fields.
 */
using System.Drawing;

/// <summary>
/// The text and background colours can be changed after construction through the setters.
/// </summary>
internal sealed class ColoredItem : LabeledValue
{
    private Color foregroundColor;

    private Color backgroundColor;

    /// <summary>
    /// Chains to the three-argument constructor with the system window text and window colours,
    /// matching ordinary window content.
    /// </summary>
    public ColoredItem(string text)
        : this(text, SystemColors.WindowText, SystemColors.Window)
    {
    }

    /// <summary>
    /// Passes the text to LabeledValue and stores both colours as given, with no checks.
    /// </summary>
    public ColoredItem(string text, Color foreground, Color background)
        : base(text)
    {
        foregroundColor = foreground;
        backgroundColor = background;
    }

    public Color GetForegroundColor() => foregroundColor;

    public void SetForegroundColor(Color color) => foregroundColor = color;

    public Color GetBackgroundColor() => backgroundColor;

    public void SetBackgroundColor(Color color) => backgroundColor = color;
}
