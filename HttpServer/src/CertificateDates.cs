using System;
using System.Security.Cryptography;

/// <summary>
/// Date and number helpers of the web server: days until a certificate expires, connection keys.
/// </summary>
internal static class CertificateDates
{
	/// <summary>
	/// Whole days from now until the given date (as X509Certificate.GetExpirationDateString gives it);
	/// negative when it has passed.
	/// </summary>
	public static int DifferenceInDaysFromNow(string date)
	{
		return (int)Math.Floor((DateTime.Parse(date) - DateTime.Now).TotalDays);
	}

	public static int CreateRandomInt()
	{
		byte[] bytes = new byte[4];
		using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			rng.GetBytes(bytes);
		return BitConverter.ToInt32(bytes, 0);
	}

	/// <summary>
	/// The SID of the account that owns a local session.
	/// </summary>
	public static string GetOwnerSid(System.Security.Principal.SecurityIdentifier owner)
	{
		return owner.Value;
	}
}
