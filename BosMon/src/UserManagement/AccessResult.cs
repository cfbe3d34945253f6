namespace BosMon.UserManagement {
	/// <summary>
	/// Defines all possible access rights.
	/// </summary>
	public enum AccessResult {
		/// <summary>
		/// Allowed and Denied are verdicts. NotMatching means the rule does not apply to the path,
		/// so other rules decide.
		/// </summary>
		Allowed,
		Denied,
		NotMatching,
		Granted = Allowed, Ok = Allowed, Success = Allowed, NoLimits = Allowed
	}
}
