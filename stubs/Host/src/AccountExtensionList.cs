// Stand-in for the host program (the original is missing): the extensions plug-ins keep on an account.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BosMon.Data.Serialization;
using BosMon.UserManagement;
using BosMon.Utils;

namespace StandInHost {
	/// <summary>
	/// An account's extensions by their names (an index is the position). Each is kept as its JSON in the settings; a
	/// stored one is read, on first use, by the registered provider (<see cref="AccountExtensionsManager"/>) that
	/// reads it back under its name. Setting one saves the accounts.
	/// </summary>
	public class AccountExtensionList : IAccountExtensionCollection {
		private readonly List<IAccountExtension> m_items = new List<IAccountExtension>();
		private readonly Dictionary<string, string> m_stored = new Dictionary<string, string>();

		public int Count { get { return this.Count(); } }

		public IAccountExtension this[int idx] { get { return Get(idx); } set { this[this.ElementAt(idx).ExtensionName] = value; } }

		public IAccountExtension this[string key] {
			get { return Get(key); }
			set {
				m_items.RemoveAll(e => e.ExtensionName == key);
				m_stored.Remove(key);
				if (value != null) m_items.Add(value);
				AccessManager.GetInstance()?.Save();
			}
		}

		public IAccountExtension Get(int idx) { return this.ElementAtOrDefault(idx); }
		public IAccountExtension Get(string key) { return this.FirstOrDefault(e => e.ExtensionName == key); }
		public T Get<T>(int idx) where T : IAccountExtension { return (T)Get(idx); }
		public T Get<T>(string key) where T : IAccountExtension { return (T)Get(key); }
		public bool TryGetValue(int idx, out IAccountExtension value) { value = Get(idx); return value != null; }
		public bool TryGetValue(string key, out IAccountExtension value) { value = Get(key); return value != null; }
		public bool TryGetValue<T>(int idx, out T value) where T : IAccountExtension { value = Get(idx) is T t ? t : default(T); return value != null; }
		public bool TryGetValue<T>(string key, out T value) where T : IAccountExtension { value = Get(key) is T t ? t : default(T); return value != null; }

		public IEnumerator<IAccountExtension> GetEnumerator() {
			foreach (KeyValuePair<string, string> s in m_stored.ToArray()) {
				IAccountExtension e = Read(s.Key, s.Value);
				if (e != null) { m_items.Add(e); m_stored.Remove(s.Key); }
			}
			return m_items.ToList().GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		private static IAccountExtension Read(string name, string json) {
			JsonObject data = SimpleJson.DeserializeObject<JsonObject>(json);
			foreach (IAccountExtensionProvider p in AccountExtensionsManager.GetInstance().ToArray()) {
				try {
					IAccountExtension e = p.FromJson(data);
					if (e?.ExtensionName == name) return e;
				} catch { }   // another provider's data
			}
			return null;
		}

		/// <summary>The extensions as name and JSON (those not read yet as stored).</summary>
		public IEnumerable<KeyValuePair<string, string>> ToJson() {
			return m_stored.Concat(m_items.Select(e => new KeyValuePair<string, string>(e.ExtensionName, new BosMonJsonSerializationWriter(false, false, 0).Serialize(e, null, null))));
		}

		public void Store(string name, string json) { m_stored[name] = json; }
	}
}
