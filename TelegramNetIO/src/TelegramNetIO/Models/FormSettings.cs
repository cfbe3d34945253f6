/*
 * Describes one form by its description, numeric type and URL. It serializes them as an object
 * named form, writing description, type and url in that order inside one Begin/End pair.
 */
using System;
using BosMon.Data.Serialization;

namespace TelegramNetIO.Models
{
	public class FormSettings : IBosMonSerializable
	{
		string _description;
		int _type;
		string _url;

		public string Description { get => _description; set => _description = value; }
		public int Type { get => _type; set => _type = value; }
		public string Url { get => _url; set => _url = value; }

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();

			writer.Write("description", Description);
			writer.Write("type", Type);
			writer.Write("url", Url);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return "form";
		}
	}
}
