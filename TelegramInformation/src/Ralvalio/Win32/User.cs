/*
 * Win32 window and static-control style flags that the rule controls OR into CreateParams.Style.
 */
namespace Ralvalio.Win32
{
	internal class User
	{
		public const int SS_ETCHEDHORZ = 0x00000010;
		public const int SS_ETCHEDVERT = 0x00000011;
		public const int WS_CHILD = 0x40000000;
		public const int WS_VISIBLE = 0x10000000;
	}
}
