namespace BosMon.Gui
{
	/// <summary>
	/// Hidden texts of the rule controls (HorizRule, VertRule) by id; the texts are not in the repo,
	/// so a stand-in made from the id is returned.
	/// </summary>
	internal static class v
	{
		internal static string fc(int id) => "S" + id;
	}
}
