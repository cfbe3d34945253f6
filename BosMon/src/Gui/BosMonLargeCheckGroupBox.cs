using System.Drawing;

namespace BosMon.Gui
{
	/// <summary>
	/// A check box section with a larger, bold title, for a form's main section.
	/// </summary>
	public class BosMonLargeCheckGroupBox : BosMonSectionCheckBox
	{
		public BosMonLargeCheckGroupBox()
		{
			this.TitleControl.Font = new Font(this.Font.FontFamily, this.Font.Size * 1.25f, FontStyle.Bold);
		}
	}
}
