/// <summary>
/// The core's and the plug-in's string resources are not in the source: each text stands in as its
/// own name (the host finds the telegram processor by its type where no name matches).
/// </summary>
namespace BosMonCore.Properties
{
    internal static class Resources
    {
        public static string BosMonPlugin_TelegramEventProcessorName => nameof(BosMonPlugin_TelegramEventProcessorName);
    }
}

namespace Plugin
{
    internal static class Resources
    {
        public static string VehicleWindow_SimulationSourceNotFound => nameof(VehicleWindow_SimulationSourceNotFound);
    }
}

namespace VehiclesWindow.Properties
{
    /// <summary>
    /// The images' resource file is not in the source: each image is a blank placeholder bitmap.
    /// </summary>
    internal static class Resources
    {
        public static System.Drawing.Bitmap ResizeThumb => new System.Drawing.Bitmap(12, 12);
    }
}
