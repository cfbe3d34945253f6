/*
 * Wraps a Certes ACME context pointed at the Let's Encrypt production or staging directory to get
 * a certificate through an HTTP challenge. A caller creates or loads the account, calls
 * GetHttpChallengeAsync, validates the returned challenge and checks its resource, and then calls
 * GenerateCertificateAsync. That last step uses the order stored by GetHttpChallengeAsync, so it
 * must come after it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Certes;
using Certes.Acme;
using Certes.Acme.Resource;

internal sealed class AcmeClient {
	private readonly AcmeContext context;

	private IOrderContext order;

	private bool hasAccountKey;

	/// <summary>
	/// With a null PEM no key is passed to the context; otherwise the PEM is parsed into the
	/// account key.
	/// </summary>
	public AcmeClient(bool staging, string accountKeyPem = null) {
		IKey key = ((accountKeyPem == null) ? null : KeyFactory.FromPem(accountKeyPem));
		hasAccountKey = key != null;
		if (staging) {
			context = new AcmeContext(WellKnownServers.LetsEncryptStagingV2, key, null, 1);
		} else {
			context = new AcmeContext(WellKnownServers.LetsEncryptV2, key);
		}
	}

	public static AcmeClient LoadFromFile(bool staging, string path) {
		string pem = File.ReadAllText(path);
		return new AcmeClient(staging, pem);
	}

	public string GetAccountKeyPem() {
		return context.AccountKey.ToPem();
	}

	/// <summary>
	/// Registers with no contact addresses and with the terms of service marked as agreed.
	/// </summary>
	public Task<IAccountContext> CreateAccount() {
		return context.NewAccount(new List<string>(), true);
	}

	public Task<IAccountContext> GetAccount() {
		return context.Account();
	}

	public async Task<IChallengeContext> GetHttpChallengeAsync(string[] domains) {
		IOrderContext newOrder = await context.NewOrder(domains).ConfigureAwait(false);
		IEnumerable<IAuthorizationContext> authorizations = await newOrder.Authorizations().ConfigureAwait(false);
		// Only the first authorization's HTTP challenge is returned, even when several domains are
		// ordered.
		IChallengeContext challenge = await authorizations.First().Http().ConfigureAwait(false);
		order = newOrder;
		return challenge;
	}

	public async Task<Challenge> ValidateChallengeAsync(IChallengeContext challenge) {
		return await challenge.Validate().ConfigureAwait(false);
	}

	public async Task<Challenge> GetChallengeResourceAsync(IChallengeContext challenge) {
		return await challenge.Resource().ConfigureAwait(false);
	}

	public IKey GenerateKey() {
		return KeyFactory.NewKey(KeyAlgorithm.ES256);
	}

	public async Task<CertificateChain> GenerateCertificateAsync(CsrInfo csrInfo, IKey key) {
		return await order.Generate(csrInfo, key);
	}
}
