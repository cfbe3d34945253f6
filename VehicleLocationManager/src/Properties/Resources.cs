using System.Runtime.CompilerServices;

namespace VehicleLocationManager.Properties
{
    /// <summary>
    /// Texts of the part by name. The texts are not in the repository: each returns its own name.
    /// </summary>
    internal static class Resources
    {
        private static string S([CallerMemberName] string name = null) => name;

        public static string name => S();
        public static string VLMAN_INPUTDEVICE_DESCRIPTION => S();
        public static string VLMAN_OPTIONS_TREEENTRY => S();
        public static string VLMAN_PARAM_NAME_EMPTY => S();
    }
}
