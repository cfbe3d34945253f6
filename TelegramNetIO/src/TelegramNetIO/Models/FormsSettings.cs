/*
 * Groups form settings into an object named forms that holds one array, forms, built from the
 * Forms property. The caller's additional info is passed through to the array write.
 */
using BosMon.Data.Serialization;

namespace TelegramNetIO.Models
{
	public class FormsSettings : IBosMonSerializable
	{
		FormSettings[] _forms;

		public FormSettings[] Forms { get => _forms; set => _forms = value; }

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();

			writer.WriteAsArray("forms", Forms, additionalInfo);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return "forms";
		}
	}
}
