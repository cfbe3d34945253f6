using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BosMon.Utils {
	public static class Net {
		/// <summary>
		/// Certificate check shared by the web clients: accepts a server certificate only when it has no errors.
		/// </summary>
		public static bool BosMonServerCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
			return sslPolicyErrors == SslPolicyErrors.None;
		}
	}
}
