/*
 * Declares a single read-only name property for user-identified objects.
 */
namespace BosMon.AccessManagement
{
	public interface IUserName
	{
		string Name { get; }
	}
}
