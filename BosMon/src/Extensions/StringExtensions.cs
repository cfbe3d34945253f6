/*
 * Cuts a string to at most length characters; shorter strings return unchanged.
 */
namespace BosMon.Extensions
{
	public static class StringExtensions
	{
		public static string Truncate( this string value, int length ) => value.Length > length ? value.Substring( 0, length ) : value;
	}
}
