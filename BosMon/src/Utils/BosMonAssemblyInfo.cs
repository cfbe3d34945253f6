namespace BosMon.Utils
{
	/// <summary>
	/// Information about the core assembly (its name names log sources).
	/// </summary>
	public sealed class BosMonAssemblyInfo
	{
		private static readonly BosMonAssemblyInfo instance = new BosMonAssemblyInfo();

		public static BosMonAssemblyInfo Instance() => instance;

		public string Name => typeof(BosMonAssemblyInfo).Assembly.GetName().Name;
	}
}
