using System;

/// <summary>
///     Value with a display label.
/// </summary>
internal class LabeledValue
{
    /// <summary>
    ///     Label to display.
    /// </summary>
    public String Label;


    /// <summary>
    ///     Attached value.
    /// </summary>
    public Object Value;



    /// <summary>
    ///     Construct the object.
    /// </summary>
    /// <param name="label">
    ///     Label to display.
    /// </param>
    public LabeledValue( String label )
    {
        Label = label;
    }



    /// <summary>
    ///     Return the label.
    /// </summary>
    /// <returns>
    ///     Label.
    /// </returns>
    public override String ToString()
    {
        // The list controls display this item through ToString, so it shows only the label.
        return Label;
    }
}
