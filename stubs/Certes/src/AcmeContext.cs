// Plain stand-in for Certes' AcmeContext: the ACME directory is a remote service, which this machine
// does not have, so every call that would talk to it fails with a WebException.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Certes.Acme;

namespace Certes
{
	public class AcmeContext
	{
		public AcmeContext(Uri directoryUri, IKey accountKey = null, HttpClient http = null, int badNonceRetryCount = 1)
		{
			DirectoryUri = directoryUri;
			AccountKey = accountKey;
		}

		public Uri DirectoryUri { get; }
		public IKey AccountKey { get; }

		public Task<IAccountContext> NewAccount(IList<string> contact, bool termsOfServiceAgreed = false) => Unreachable<IAccountContext>();
		public Task<IAccountContext> Account() => Unreachable<IAccountContext>();
		public Task<IOrderContext> NewOrder(IList<string> identifiers, DateTimeOffset? notBefore = null, DateTimeOffset? notAfter = null) => Unreachable<IOrderContext>();

		Task<T> Unreachable<T>()
		{
			var ret = new TaskCompletionSource<T>();
			ret.SetException(new WebException("No ACME server is reachable at " + DirectoryUri + " (stand-in).", WebExceptionStatus.ConnectFailure));
			return ret.Task;
		}
	}
}
