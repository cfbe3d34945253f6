using System;

using BosMon.Plugins;

namespace BosMon.Data.Variables {
	/// <summary>
	/// Describes a variables collection factory manager.
	/// </summary>
	public interface IVariablesCollectionManager {
		/// <summary>
		/// Creates a new variable collection instance.
		/// </summary>
		/// <param name="name">Name of the factory</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para>invalid name parameter</para>
		/// <para>- or -</para>
		/// <para>value exceeds range</para>
		/// </exception>
		IVariablesCollection CreateVariablesCollection(string name, object data);
		/// <summary>
		/// Adds or replaces a let.
		/// </summary>
		/// <remarks>Instances are usually registered by <see cref="IBosMonSignedPlugin"/> implementations.</remarks>
		/// <exception cref="System.InvalidOperationException">Invalid name parameter.</exception>
		int Add(IVariablesCollectionFactory provider);
	}
}
