using System.Collections.Generic;

namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Describes an extensions collection.
	/// </summary>
	public interface ITelegramExtensionsCollection : IEnumerable<ITelegramExtension> {
		/// <summary>
		/// Gets the number of extensions available.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets or sets the extension instance at the specified index.
		/// </summary>
		/// <remarks>The index values are defined by <see cref="ITelegramExtensionManager"/>.<see cref="ITelegramExtensionManager.GetIndex"/>.</remarks>
		ITelegramExtension this[int idx] { get; set; }
		/// <summary>
		/// Gets or sets the extension instance with the specified name.
		/// </summary>
		/// <remarks>This property is identical to <see cref="ITelegramExtension.ExtensionName"/>.</remarks>
		ITelegramExtension this[string key] { get; set; }
		/// <summary>
		/// Gets the telegram extension instance specified with the index <paramref name="idx"/>.
		/// </summary>
		/// <param name="idx">Lookup index.</param>
		/// <returns>An instance or <c>null</c>.</returns>
		T Get<T>(int idx) where T : ITelegramExtension;
		/// <summary>
		/// Gets the telegram extension instance with the name <paramref name="key"/>.
		/// </summary>
		/// <param name="key">Name to lookup.</param>
		/// <returns>An instance or <c>null</c>.</returns>
		T Get<T>(string key) where T : ITelegramExtension;
		/// <summary>
		/// Tries to get the telegram extension instance specified with the index <paramref name="idx"/>.
		/// </summary>
		/// <param name="idx">>Lookup index.</param>
		/// <param name="value">Output value.</param>
		/// <returns>A value indicating a successful operation.</returns>
		bool TryGetValue<T>(int idx, out T value) where T : ITelegramExtension;
		/// <summary>
		/// Tries to get the telegram extension instance with the name <paramref name="key"/>.
		/// </summary>
		/// <param name="key">Name to lookup.</param>
		/// <param name="value">Output value</param>
		/// <returns>A value indicating a successful operation.</returns>
		bool TryGetValue<T>(string key, out T value) where T : ITelegramExtension;
	}
}
