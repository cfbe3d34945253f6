using System.Diagnostics.CodeAnalysis;

namespace BosMon.Data.Variables {
	/// <summary>
	/// Describes a factory instance for creating a VariablesCollection instance.
	/// </summary>
	public interface IVariablesCollectionFactory {
		/// <summary>
		/// Gets the name of this VariablesCollection initializer.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Initializes a collection instance.
		/// </summary>
		IVariablesCollection CreateCollection(object data);
	}
}
