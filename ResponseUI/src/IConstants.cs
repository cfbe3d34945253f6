/// <summary>
/// Names of the window sections and their counter in the plug-in's settings.
/// </summary>
internal static class IConstants
{
    public const string SectionBaseName = "Section";
    public const string SectionCounter = "SectionCount";
}
