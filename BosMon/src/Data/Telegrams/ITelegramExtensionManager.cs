using System.Collections.Generic;

namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Describes a telegram extension manager.
	/// </summary>
	public interface ITelegramExtensionManager {
		/// <summary>
		/// Gets the index of an extension.
		/// </summary>
		/// <param name="name">Name of the extension.</param>
		/// <returns>-1 or the index.</returns>
		int GetIndex(string name);
		/// <summary>
		/// Gets the indexes of all registered extensions.
		/// </summary>
		/// <returns>indexes</returns>
		IEnumerable<int> GetIndexes();
		/// <summary>
		/// Adds extension provider to the internal collection.
		/// </summary>
		/// <param name="provider">Provider instance.</param>
		/// <returns>index</returns>
		int Add(ITelegramExtensionProvider provider);
		/// <summary>
		/// Converts internal storage to an array representation.
		/// </summary>
		/// <returns>array</returns>
		ITelegramExtensionProvider[] ToArray();
		/// <summary>
		/// Gets the provider matching the specified name.
		/// </summary>
		/// <param name="name">Name to search for.</param>
		/// <param name="provider">Output</param>
		/// <returns><c>true</c> if provider exists; otherwise <c>false</c>.</returns>
		/// <exception cref="System.IndexOutOfRangeException">on array index out of bounds</exception>
		bool TryGetValue(string name, out ITelegramExtensionProvider provider);
		/// <summary>
		/// Gets the number of registered providers.
		/// </summary>
		/// <remarks>This property may return a value greater than 0 once all providers have been registered. During the initialization of BosMon.Host self may return 0. Thus this property may be used to determine whether all providers have been registered during BosMon.Host startup.</remarks>
		int Count { get; }

		/// <summary>
		/// Searches for an extension with the specified name.
		/// </summary>
		/// <param name="name">Name to search for.</param>
		/// <param name="idx">Output</param>
		/// <returns><c>true</c> if extension exists; otherwise <c>false</c>.</returns>
		bool TryGetExtIndex(string name, out int idx);
	}
}
