namespace BosMon.Prefs
{
    /// <summary>
    /// Static access to the host's <see cref="IBosMonConfigurationFactory"/>, which the host sets at start-up.
    /// </summary>
    public static class BosMonConfigurationFactory
    {
        public static IBosMonConfigurationFactory Factory { get; set; }

        public static IBosMonConfigurationStorage CreateStorage(string type, string name)
        {
            return Factory.CreateStorage(type, name);
        }

        public static IBosMonConfigurationStorage CreateStorage(string type, string fileName, string name)
        {
            return Factory.CreateStorage(type, fileName, name);
        }
    }
}
