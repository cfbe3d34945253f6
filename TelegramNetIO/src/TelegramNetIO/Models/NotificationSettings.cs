/*
 * Holds the request and result models for push notifications. A request carries target serials, a
 * body with its type, a critical flag and a ringtone with its volume. It serializes them as an
 * object named notification, which matches its XmlRoot name. The result is a plain holder of
 * serial, result and message strings.
 */
using System.Xml.Serialization;
using BosMon.Data.Serialization;

namespace TelegramNetIO.Models
{
	[XmlRoot("notification")]
	public class PushNotificationRequest : IBosMonSerializable
	{
		string[] _serials;
		string _body;
		string _bodyType;
		bool _critical;
		/// <summary>
		/// The volume defaults to 100 when it is never set, and that value is written as is.
		/// </summary>
		int _ringtoneVolume = 100;
		string _ringtone;

		public string[] Serials { get => _serials; set => _serials = value; }
		public string Body { get => _body; set => _body = value; }
		public string BodyType { get => _bodyType; set => _bodyType = value; }
		public bool Critical { get => _critical; set => _critical = value; }
		public int RingtoneVolume { get => _ringtoneVolume; set => _ringtoneVolume = value; }
		public string RingTone { get => _ringtone; set => _ringtone = value; }

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();

			writer.Write("serials", Serials);
			// BodyType is written under the key type, and RingTone further down under sound, so
			// these keys differ from the property names.
			writer.Write("type", BodyType);
			writer.Write("body", Body);
			writer.Write("ringtonevolume", RingtoneVolume);
			writer.Write("sound", RingTone);
			writer.Write("critical", Critical);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return "notification";
		}
	}

	public class PushNotificationResult
	{
		string _serial;
		string _result;
		string _message;

		public string serial { get => _serial; set => _serial = value; }
		public string result { get => _result; set => _result = value; }
		public string message { get => _message; set => _message = value; }
	}
}
