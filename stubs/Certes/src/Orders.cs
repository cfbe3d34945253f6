// Plain stand-in for the Certes order/challenge types (reached only after a remote ACME answer, which never comes here).
using System.Collections.Generic;
using System.Threading.Tasks;
using Certes.Acme.Resource;

namespace Certes
{
	public class CsrInfo
	{
		public string CommonName { get; set; }
		public string CountryName { get; set; }
		public string Locality { get; set; }
		public string Organization { get; set; }
		public string OrganizationUnit { get; set; }
		public string State { get; set; }
	}

	public abstract class CertificateChain
	{
		public abstract PfxBuilder ToPfx(IKey key);
	}

	public abstract class PfxBuilder
	{
		public abstract byte[] Build(string friendlyName, string password);
	}
}

namespace Certes.Acme
{
	using System;

	public static class WellKnownServers
	{
		public static Uri LetsEncryptV2 { get; } = new Uri("https://acme-v02.api.letsencrypt.org/directory");
		public static Uri LetsEncryptStagingV2 { get; } = new Uri("https://acme-staging-v02.api.letsencrypt.org/directory");
	}

	public interface IAccountContext
	{
	}

	public interface IOrderContext
	{
		Task<IEnumerable<IAuthorizationContext>> Authorizations();
		Task<CertificateChain> Generate(CsrInfo csr, IKey key);
	}

	public interface IAuthorizationContext
	{
		Task<IChallengeContext> Http();
	}

	public interface IChallengeContext
	{
		string Token { get; }
		string KeyAuthz { get; }
		Task<Challenge> Validate();
		Task<Challenge> Resource();
	}
}

namespace Certes.Acme.Resource
{
	public enum ChallengeStatus
	{
		Pending,
		Processing,
		Valid,
		Invalid
	}

	public class Challenge
	{
		public ChallengeStatus? Status { get; set; }
	}
}
