using System.Drawing;

namespace BosMon.Properties
{
	/// <summary>
	/// Images of the core. The image files are not in the repository: each is a blank placeholder
	/// bitmap of its size.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap help => new Bitmap(16, 16);

		internal static Bitmap Clearallrequests_8816 => new Bitmap(16, 16);

		internal static Bitmap Clearallrequests_8816_bw => new Bitmap(16, 16);
	}
}
