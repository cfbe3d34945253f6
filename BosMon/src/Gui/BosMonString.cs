namespace BosMon.Gui
{
	/// <summary>
	/// A host text picked by group and id. The texts are not in the repository, so a stand-in made from
	/// the ids is returned.
	/// </summary>
	public class BosMonString
	{
		private readonly int m_group;
		private readonly int m_id;

		public BosMonString(int group, int id)
		{
			m_group = group;
			m_id = id;
		}

		public override string ToString() => "S" + m_group + "." + m_id;
	}
}
