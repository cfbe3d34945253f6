using System.Runtime.CompilerServices;

/// <summary>
/// Resource texts of the plug-in. The texts are not in the source: each returns its own name.
/// </summary>
internal static class Translations
{
    private static string S([CallerMemberName] string name = null) => name;

    public static string PluginName => S();
    public static string PluginDescription => S();
    public static string ConfigurationStorageAlreadyGiven => S();
    public static string PluginNotInitialized => S();
    public static string ErrorStartingPlugin => S();
}

/// <summary>
/// Texts of the wait dialog (by name, as <see cref="Translations"/>).
/// </summary>
internal static class TaskWaitMsg
{
    public static string FROM_API => nameof(FROM_API);
}

namespace TalteLio.Cfg
{
    /// <summary>
    /// Texts of the group selection dialog (by name, as <see cref="Translations"/>).
    /// </summary>
    internal static class Resources
    {
        private static string S([CallerMemberName] string name = null) => name;

        public static string FormName01 => S();
        public static string FormName02 => S();
        public static string FormName03 => S();
        public static string FormName04 => S();
        public static string ExceptionMessage100 => S();
    }
}

/// <summary>
/// Images of the plug-in: blank placeholders (the images are not in the source).
/// </summary>
internal static class ResourceImages
{
    public static System.Drawing.Image GetLogo() => new System.Drawing.Bitmap(16, 16);
}

/// <summary>
/// Names of the telegram data the action reads.
/// </summary>
internal static class VariableNames
{
    /// <summary>The name of the telegram's location extension.</summary>
    public const string EventLocation = "Location";
}

/// <summary>
/// The action provider's name, description and category (by name, as <see cref="Translations"/>).
/// </summary>
internal sealed partial class ActionProvider
{
    private static string ActionProviderName => nameof(ActionProviderName);
    private static string ActionProviderDescription => nameof(ActionProviderDescription);
    private static string ActionProviderCategory => nameof(ActionProviderCategory);
}
