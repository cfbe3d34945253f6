// Plain stand-in for Certes' keys (IKey, KeyFactory, KeyAlgorithm): a key is kept as its PEM text.
using System;

namespace Certes
{
	public enum KeyAlgorithm
	{
		RS256,
		ES256,
		ES384
	}

	public interface IKey
	{
		string ToPem();
	}

	public static class KeyFactory
	{
		public static IKey FromPem(string pem) => new PemKey(pem ?? throw new ArgumentNullException(nameof(pem)));

		/// <summary>Key generation belongs to the ACME flow, which cannot run here.</summary>
		public static IKey NewKey(KeyAlgorithm algorithm) => throw new NotSupportedException("ACME keys are not made by the stand-in.");

		sealed class PemKey : IKey
		{
			readonly string pem;
			public PemKey(string pem) { this.pem = pem; }
			public string ToPem() => pem;
		}
	}
}
