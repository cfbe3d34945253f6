using BosMon.Utils;

namespace BosMon.UserManagement {
	/// <summary>
	/// Describes an instance which is able to load and deserialize an account extension.
	/// </summary>
	/// <remarks><para>Instances are used by the <see cref="IAccountExtensionManager"/> to deserialize an account extension</para></remarks>
	public interface IAccountExtensionProvider {
		/// <summary>
		/// Gets the name of the extension.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Gets the description of the extension.
		/// </summary>
		string Description { get; }
		/// <summary>
		/// Creates a new instance of an extension.
		/// </summary>
		/// <param name="data">Stored serialized format (plain JSON).</param>
		/// <returns>New instance</returns>
		IAccountExtension FromJson(string data);
		/// <summary>
		/// Creates a new instance of an extension.
		/// </summary>
		/// <param name="data">Deserialized data set.</param>
		/// <returns>New instance</returns>
		IAccountExtension FromJson(JsonObject data);
	}
}
