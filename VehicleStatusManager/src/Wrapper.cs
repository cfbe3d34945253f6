/// <summary>
/// Represents a text with an optional attached object.
/// </summary>
internal sealed class Wrapper
{
    #region fields
    /// <summary>
    /// The displayed text.
    /// </summary>
    public string Text;

    /// <summary>
    /// The attached object.
    /// </summary>
    public object Tag;
    #endregion

    #region constructors
    /// <summary>
    /// Create new instance.
    /// </summary>
    /// <param name="text">Sets the displayed text.</param>
    public Wrapper(string text)
    {
        // Text may be null; ToString then returns null, which list controls usually show as an
        // empty entry.
        Text = text;
    }
    #endregion

    /// <inheritdoc/>
    public override string ToString()
    {
        // Returning Text lets list controls show the wrapper while Tag keeps the attached object.
        return Text;
    }
}
