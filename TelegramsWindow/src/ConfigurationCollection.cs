/*
 * Wraps an array of StationConfiguration objects so the whole set can be written by the BosMon
 * serialization writer as one object, named by the same resource string that keys its element
 * list.
 */
using System.Collections.Generic;

using BosMon.Data.Serialization;

/// <summary>
/// Serializable container of configurations
/// </summary>
internal sealed class ConfigurationCollection : IBosMonSerializable
{
    #region Public fields

    /// <summary>
    /// The contained configurations.
    /// </summary>
    public StationConfiguration[] configurations;
	#endregion

	#region Constructors
	/// <summary>
	/// Constructs a new container
	/// </summary>
	/// <param name="configurations">The configurations</param>
	public ConfigurationCollection(StationConfiguration[] configurations)
    {
        this.configurations = configurations;
    }
	#endregion

	#region Implementation of IBosMonSerializable
	public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
    {
        StationConfiguration[] doc = this.configurations;

        writer.Begin();

        // A null array still produces an empty Begin/End pair rather than no output.
        if (doc != null)
        {
            // Array covariance lets the array pass as a sequence of IBosMonSerializable without
            // copying.
            writer.Write(ResourceStrings.GetString(-2076574210), (IEnumerable<IBosMonSerializable>)doc, additionalInfo);
        }

        writer.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
    {
        return ResourceStrings.GetString(-2076574210);
    }
    #endregion
}
