namespace TetraInput.Models.Enums;

/// <summary>
/// How much the terminal reports about errors (sent as its number by <see cref="LevelTag"/>).
/// </summary>
public enum ReportLevel
{
    Off = 0,
    Numeric = 1,
    Verbose = 2
}
