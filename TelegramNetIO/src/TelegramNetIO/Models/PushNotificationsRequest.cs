/*
 * Wraps a sequence of push notification requests in an object named notifications, holding one
 * array of the same name. The setter keeps the given sequence itself, so what gets written is its
 * contents at serialization time.
 */
using System.Collections.Generic;
using BosMon.Data.Serialization;

namespace TelegramNetIO.Models
{
	public class PushNotificationsRequest : IBosMonSerializable
	{
		IEnumerable<PushNotificationRequest> _notifications;

		public IEnumerable<PushNotificationRequest> Notifications { get => _notifications; set => _notifications = value; }

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
		{
			writer.Begin();

			writer.WriteAsArray("notifications", Notifications, additionalInfo);

			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
		{
			return "notifications";
		}
	}
}
