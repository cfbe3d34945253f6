namespace BosMon.Data.Warnings
{
    /// <summary>
    /// A warning carried by WarningEventArgs.
    /// </summary>
    public interface IWarning
    {
    }
}
