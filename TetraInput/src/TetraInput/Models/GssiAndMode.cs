namespace TetraInput.Models;

/// <summary>
/// A group (GSSI) together with the operation mode it belongs to.
/// </summary>
public sealed class GssiAndMode
{
    public GssiAndMode(OPERATION_MODE mode, string gssi)
    {
        Mode = mode;
        Gssi = gssi;
    }

    public OPERATION_MODE Mode { get; }

    public string Gssi { get; }
}
