/// <summary>
/// Supplies a fixed "+CAIC:" name, and a sample response line as its version.
/// </summary>
sealed class DefaultHandler : OperationBase
{

    public override string GetName()
    {
        return "+CAIC:";
    }

    public override string GetVersion()
    {
        return @"+CAIC: 2900611,09704321,10346,A,001";
    }

}
