/*
 * Declares how an object writes itself to a serialization writer and reports its object name, both
 * given additional context.
 */
namespace BosMon.Data.Serialization
{
	public interface IBosMonSerializeable
	{
		void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo);

		string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo);
	}
}
