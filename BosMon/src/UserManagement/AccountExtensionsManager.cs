using System.Collections.Generic;

namespace BosMon.UserManagement {
	/// <summary>
	/// The account extension providers the plug-ins register (they read their extensions of a stored account).
	/// </summary>
	public sealed class AccountExtensionsManager {
		private static readonly AccountExtensionsManager instance = new AccountExtensionsManager();
		private readonly List<IAccountExtensionProvider> providers = new List<IAccountExtensionProvider>();

		public static AccountExtensionsManager GetInstance() {
			return instance;
		}

		public int Add(IAccountExtensionProvider provider) {
			lock (providers) {
				providers.Add(provider);
				return providers.Count - 1;
			}
		}

		public IAccountExtensionProvider[] ToArray() {
			lock (providers) {
				return providers.ToArray();
			}
		}
	}
}
