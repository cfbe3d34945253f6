using BosMon.Plugins;

namespace BosMon
{
	/// <summary>
	/// Older name of <see cref="Instance"/>; its Host is the same one.
	/// </summary>
	public static class BosMonClasses
	{
		public static IBosMonHost Host { get => Instance.Host; set => Instance.Host = value; }

		public static class Prefs
		{
			/// <summary>
			/// Host texts by id; the texts are not in the repo, so a stand-in made from the id is returned.
			/// </summary>
			public static class Texts
			{
				public const int STR_ERROR = 1;

				public static string GetText(int id) => "S" + id;
			}
		}
	}
}
