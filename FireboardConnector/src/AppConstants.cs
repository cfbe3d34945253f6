/// <summary>
/// Holds a build seed and a default name read from string resources.
/// </summary>
internal sealed class AppConstants {
  public static long BuildSeed = 1794642267L;
  public static string DefaultName = StringResources.Lookup(-1378349160);
}
