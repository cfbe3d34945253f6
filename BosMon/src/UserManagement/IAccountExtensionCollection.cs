/*
 * Account extensions reachable by position or by name, each lookup offered in untyped and generic
 * T forms, plus TryGetValue variants that return success as a bool.
 */
using System.Collections.Generic;

namespace BosMon.UserManagement {
	/// <summary>
	/// Describes an account extensions collection.
	/// </summary>
	public interface IAccountExtensionCollection : IEnumerable<IAccountExtension> {
		int Count { get; }
		IAccountExtension this[int idx] { get; set; }
		IAccountExtension this[string key] { get; set; }

		IAccountExtension Get(int idx);
		IAccountExtension Get(string key);

		T Get<T>(int idx) where T : IAccountExtension;
		T Get<T>(string key) where T : IAccountExtension;

		bool TryGetValue(int idx, out IAccountExtension value);
		/// <summary>
		/// The generic TryGetValue overloads hand back the found extension already typed as T
		/// through the out parameter.
		/// </summary>
		bool TryGetValue<T>(int idx, out T value) where T : IAccountExtension;

		bool TryGetValue(string key, out IAccountExtension value);
		bool TryGetValue<T>(string key, out T value) where T : IAccountExtension;
	}
}
