using System;

using BosMon.Data.Serialization;

namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Describes a telegram object.
	/// </summary>
	public interface ITelegram : ICloneable, IBosMonSerializable {
		/// <summary>
		/// Gets a value for displaying in a user interface.
		/// </summary>
		/// <returns>value</returns>
		string GetFormattedValue();
		/// <summary>
		/// Gets the timestamp.
		/// </summary>
		long Timestamp { get; }
		/// <summary>
		/// Gets or sets the flags.
		/// </summary>
		uint Flags { get; set; }
		/// <summary>
		/// Gets the address.
		/// </summary>
		string Address { get; }
		/// <summary>
		/// Gets the source identifier.
		/// </summary>
		/// <remarks>
		/// <para>The <see cref="SourceId"/> should identify a uniqe <see cref="BosMon.Data.IMonitoredSource"/> instance.</para>
		/// <para>If the type of <see cref="SourceId"/> differs from <see cref="int"/> use the <see cref="Type"/> property to get the actual type of the SourceId.</para>
		/// </remarks>
		int SourceId { get; }
		/// <summary>
		/// Gets or sets additional user data.
		/// </summary>
		object Tag { get; set; }
		/// <summary>
		/// Gets the type of the telegram.
		/// </summary>
		int Type { get; }
		/// <summary>
		/// Gets all extensions as defined in the protocol.
		/// </summary>
		ITelegramExtensionsCollection Extensions { get; }
		/// <summary>
		/// Check if a flag is set.
		/// </summary>
		/// <param name="value">Flag to check.</param>
		/// <returns><c>true</c> of the flag is set; otherwise <c>false</c>.</returns>
		/// <exception cref="IndexOutOfRangeException">thrown on array index out of bounds</exception>
		bool IsFlagSet(uint value);
		/// <summary>
		/// Clears the specified flag.
		/// </summary>
		/// <param name="value">Flag to clear.</param>
		/// <exception cref="IndexOutOfRangeException">thrown on array index out of bounds</exception>
		void ClearFlag(uint value);
		/// <summary>
		/// Sets the specified flag.
		/// </summary>
		/// <param name="value">Flag to set.</param>
		/// <exception cref="IndexOutOfRangeException">thrown on array index out of bounds</exception>
		void SetFlag(uint value);
	}
}
