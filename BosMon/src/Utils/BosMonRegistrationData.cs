/*
 * Holds fixed registration details: a user name, a serial and whether a user license exists.
 */
namespace BosMon.Utils
{
	public sealed class BosMonRegistrationData
	{
		public readonly string Username;
		public readonly string Serial;
		public readonly bool HasUserLicense;
		public string GetFirstFiveSegmentsOfSerial()
		{
			// Returns the first 24 characters; a null serial or one shorter than 24 characters
			// throws.
			return Serial.Substring(0, 24);
		}

		public BosMonRegistrationData(string username, string serial, bool hasUserLicense)
		{
			Username = username;
			Serial = serial;
			HasUserLicense = hasUserLicense;
		}
	}
}
