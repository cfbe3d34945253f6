namespace BosMon.AccessManagement
{
	/// <summary>
	/// Interface for an single access rule.
	/// </summary>
	/// The methods CheckPath checks a provided path aganist iteself.
	/// 
	/// Pathes should be in the form "path\folder\name". Use backslashes only.
	/// The pathes "\\server\pfad\name" and "Server\pfad\" are different, eventhough
	/// they may refer to the same resource.
	public interface IAccessRule
	{
		/// <summary>
		/// Unique Id of the rule within a specified context.
		/// </summary>
		int Id { get; }

		/// <summary>
		/// Human readable description of the rule.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Returns AccessResult.Allowed if the specified path is allowed
		/// Returns AccessResult.Denied if the specified path is denied
		/// Returns AccessResult.NotMatching if the specified path does not match the rule.
		/// </summary>
		AccessResult CheckPath(string path);
	}
}
