using System.Text;

namespace BosMon.Data.Variables {
	/// <summary>
	/// Describes a variables collection.
	/// </summary>
	public interface IVariablesCollection {
		/// <summary>
		/// Gets the value of the variable.
		/// </summary>
		/// <param name="prefix">Prefix of the variable (empty string or <c>null</c>)</param>
		/// <param name="key">Name of the variable.</param>
		/// <exception cref="BosMon.Data.Variables.UndefinedVariableException">Thrown in case of undefined variable</exception>
		string Get(string prefix, string key);
		/// <summary>
		/// Gets the value of the variable.
		/// </summary>
		/// <param name="prefix">Prefix of the variable (empty string or <c>null</c>)</param>
		/// <param name="key">Name of the variable.</param>
		/// <param name="defaultValue">The default value of the ariable if variable defintion is missing.</param>
		string Get(string prefix, string key, string defaultValue);
		/// <summary>
		/// Searches the specified variable.
		/// </summary>
		/// <param name="prefix">Prefix of the variable (empty string or <c>null</c>)</param>
		/// <param name="key">Name of the variable</param>
		/// <returns>TRUE if variable defintion exists; otherwise FALSE</returns>
		bool TryGetValue(string prefix, string key, out string value);
		/// <summary>
		/// Replaces variables reference in the specified input string.
		/// </summary>
		/// <seealso cref="IVariablesCollection.ReplaceVariables(StringBuilder)"/>
		/// <exception cref="BosMon.Data.Variables.UndefinedVariableException">Thrown in case of undefined variable</exception>
		string ReplaceVariables(string inString);
		/// <summary>
		/// Replaces variables reference in the specified string builder instance.
		/// </summary>
		/// <seealso cref="IVariablesCollection.ReplaceVariables(string)"/>
		/// <exception cref="BosMon.Data.Variables.UndefinedVariableException">Thrown in case of undefined variable</exception>
		void ReplaceVariables(StringBuilder sb);
	}
}
