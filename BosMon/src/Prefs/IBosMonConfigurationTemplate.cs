namespace BosMon.Prefs {
	/// <summary>
	/// Describes a settings template.
	/// </summary>
	public interface IBosMonConfigurationTemplate {
		/// <summary>
		/// Gets boolean variables.
		/// </summary>
		TKeyVal<bool>[] BoolVariables { get; }
		/// <summary>
		/// Gets int variables.
		/// </summary>
		TKeyVal<int>[] IntVariables { get; }
		/// <summary>
		/// Gets long variables.
		/// </summary>
		TKeyVal<long>[] LongVariables { get; }
		/// <summary>
		/// Gets string variables.
		/// </summary>
		TKeyVal<string>[] StringVariables { get; }
		/// <summary>
		/// Gets sections.
		/// </summary>
		TKeyVal<bool>[] Sections { get; }
	}
}
