using BosMon.Plugins;

namespace BosMon
{
	/// <summary>
	/// The running host, set once by the host program at start-up; plug-ins read it from here.
	/// </summary>
	public static class Instance
	{
		public static IBosMonHost Host { get; set; }
	}
}
