using System.Diagnostics.CodeAnalysis;

using BosMon.Plugins;

namespace BosMon.Data.Serialization {
	/// <summary>
	/// <para>Describes an instance which is used to create and initialize new <see cref="IBosMonSerializationWriter"/> instances.</para>
	/// <para>Instances are typically used by <see cref="IBosMonSignedPlugin"/> instances.</para>
	/// </summary>
	/// <seealso cref="IBosMonSignedPlugin"/>
	public interface IBosMonSerializationWriterFactory {
		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Creates a new IBosMonSerializationWriter instance.
		/// </summary>
		IBosMonSerializationWriter CreateInstance();
	}
}
