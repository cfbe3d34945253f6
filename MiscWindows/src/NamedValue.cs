/*
 * Pairs a name with an arbitrary object value. The value starts null and is set separately, and
 * ToString returns the name, so displaying the object shows its name.
 */
#pragma warning disable CS1591

internal sealed class NamedValue
{
    #region Fields

    private string name;
    private object value;

    #endregion

    #region Constructors / Finalizers

    public NamedValue( string name )
    {
        SetName( name );
    }

    #endregion

    #region Methods

    public string GetName()
    {
        return this.name;
    }

    public void SetName( string name )
    {
        this.name = name;
    }

    public object GetValue()
    {
        return this.value;
    }

    public void SetValue( object value )
    {
        this.value = value;
    }

    public override string ToString()
    {
        return GetName();
    }

    #endregion
}
#pragma warning restore CS1591
