namespace BosMon.UserManagement {
	/// <summary>
	/// Describes a specific access rule.
	/// </summary>
	/// <remarks>Instances of access rules may be used to lookup information which fits the specified access rule.</remarks>
	public interface IAccessRule {
		/// <summary>
		/// The rule identifier; lookups in IAccessRules use it, not the list index.
		/// </summary>
		int Id { get; }
		AccountType AccountType { get; }
		string Description { get; }
		/// <summary>
		/// Returns NotMatching when this rule does not cover the path.
		/// </summary>
		AccessResult CheckPath(string path);
	}
}
