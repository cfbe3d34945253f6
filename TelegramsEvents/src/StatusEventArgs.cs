using System;

/// <summary>
/// Argumente für ein Statusereignis
/// </summary>
internal sealed class StatusEventArgs : EventArgs
{
    /// <summary>
    /// Code
    /// </summary>
    public readonly int Code;
    /// <summary>
    /// Text
    /// </summary>
    public readonly string Text;
    /// <summary>
    /// aktiv
    /// </summary>
    public Boolean IsActive;

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="code">Code</param>
    /// <param name="text">Text</param>
    /// <param name="isActive">aktiv</param>
    public StatusEventArgs(int code, string text, Boolean isActive)
    {
        Code = code;
        Text = text;
        // Code and Text are fixed after construction. IsActive is a public field, so any holder of
        // the object can change it later.
        IsActive = isActive;
    }
}
