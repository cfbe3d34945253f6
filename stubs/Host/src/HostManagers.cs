// Stand-in for the host program (the original is missing): the console, variables and telegram extension managers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BosMon.Console;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

namespace StandInHost {
	/// <summary>Console commands, keyed by group and name.</summary>
	public class ConsoleManager : IConsoleManager {
		private readonly Dictionary<string, ConsoleMethodDelegateAsync> m_methods = new Dictionary<string, ConsoleMethodDelegateAsync>(StringComparer.OrdinalIgnoreCase);

		private static string Key(string group, string name) { return group + " " + name; }

		public IEnumerable<string> Commands { get { lock (m_methods) { return m_methods.Keys.ToArray(); } } }

		public void AddMethod(string group, string name, string description, ConsoleMethodDelegateAsync method) {
			lock (m_methods) { m_methods[Key(group, name)] = method; }
		}

		public void RemoveMethod(string group, string name) {
			lock (m_methods) { m_methods.Remove(Key(group, name)); }
		}

		public Task<ConsoleResult> ExecuteMethodAsync(string group, string name, string[] arguments, CancellationToken ct) {
			ConsoleMethodDelegateAsync method;
			lock (m_methods) { m_methods.TryGetValue(Key(group, name), out method); }
			if (method == null) {
				return Task.FromResult<ConsoleResult>(new ConsoleResultAsString(false, "unknown command: " + Key(group, name)));
			}
			return method(arguments ?? new string[0], ct);
		}
	}

	/// <summary>Variables collection factories by name.</summary>
	public class VariablesManager : IVariablesCollectionManager {
		private readonly List<IVariablesCollectionFactory> m_factories = new List<IVariablesCollectionFactory>();

		public int Add(IVariablesCollectionFactory provider) {
			if (string.IsNullOrEmpty(provider.Name)) {
				throw new InvalidOperationException("name");
			}
			lock (m_factories) {
				int i = m_factories.FindIndex(f => f.Name == provider.Name);
				if (i >= 0) {
					m_factories[i] = provider;
					return i;
				}
				m_factories.Add(provider);
				return m_factories.Count - 1;
			}
		}

		public IVariablesCollection CreateVariablesCollection(string name, object data) {
			IVariablesCollectionFactory f;
			lock (m_factories) { f = m_factories.FirstOrDefault(x => x.Name == name); }
			if (f == null) {
				throw new ArgumentOutOfRangeException("name", name);
			}
			return f.CreateCollection(data);
		}
	}

	/// <summary>Telegram extension providers; a provider's index is its place in the list.</summary>
	public class TelegramExtensions : ITelegramExtensionManager {
		private readonly List<ITelegramExtensionProvider> m_providers = new List<ITelegramExtensionProvider>();

		public int Add(ITelegramExtensionProvider provider) {
			lock (m_providers) {
				m_providers.Add(provider);
				return m_providers.Count - 1;
			}
		}

		public int GetIndex(string name) {
			lock (m_providers) { return m_providers.FindIndex(p => p.Name == name); }
		}

		public bool TryGetExtIndex(string name, out int idx) {
			idx = GetIndex(name);
			return idx >= 0;
		}

		public bool TryGetValue(string name, out ITelegramExtensionProvider provider) {
			int i = GetIndex(name);
			provider = i >= 0 ? m_providers[i] : null;
			return provider != null;
		}

		public IEnumerable<int> GetIndexes() { return Enumerable.Range(0, Count); }
		public ITelegramExtensionProvider[] ToArray() { lock (m_providers) { return m_providers.ToArray(); } }
		public int Count { get { lock (m_providers) { return m_providers.Count; } } }
	}
}
