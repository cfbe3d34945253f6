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
