// Stand-in for the host program (the original is missing): the lists of its access manager.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using BosMon.Collections;
using BosMon.UserManagement;

namespace StandInHost {
	/// <summary>A list that counts its changes (Revision) and reports each one (OnModified).</summary>
	public class RevisionList<T> : Collection<T> {
		public int Revision { get; private set; }
		public event NotifyListChangedEventHandler<T> OnModified;

		protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Changed(NotifyListChangedAction.Add, item); }
		protected override void SetItem(int index, T item) { base.SetItem(index, item); Changed(NotifyListChangedAction.Replace, item); }
		protected override void RemoveItem(int index) { T item = this[index]; base.RemoveItem(index); Changed(NotifyListChangedAction.Remove, item); }
		protected override void ClearItems() { base.ClearItems(); Changed(NotifyListChangedAction.Clear, default(T)); }

		private void Changed(NotifyListChangedAction action, T item) {
			Revision++;
			OnModified?.Invoke(this, new NotifyListChangedEventArgs<T>(action, item));
		}

		public void AddRange(IEnumerable<T> items) { foreach (T item in items) Add(item); }
	}

	/// <summary>The access rules the plug-ins register; looked up by id.</summary>
	public class AccessRuleList : RevisionList<IAccessRule>, IAccessRules {
		public IAccessRule Get(int id) { return this.FirstOrDefault(r => r.Id == id); }
		public IAccessRule[] Get(IEnumerable<int> ids) { return this.Where(r => ids.Contains(r.Id)).ToArray(); }
		public int IndexOf(int id) { return IndexOf(Get(id)); }
		public bool Contains(int id) { return Get(id) != null; }
		public bool TryGetValue(int id, out IAccessRule item) { item = Get(id); return item != null; }
	}

	/// <summary>The tag rules the plug-ins register.</summary>
	public class TagRuleList : RevisionList<TagRule>, ITagRules {
		public bool Remove(int id) { return Remove(this.FirstOrDefault(r => r.Id == id)); }
	}

	/// <summary>The account tags; a tag added with id 0 gets the next free id.</summary>
	public class AccountTagList : RevisionList<AccountTag>, IAccountTags {
		protected override void InsertItem(int index, AccountTag item) {
			if (item.Id == 0) {
				item.Id = this.Select(t => t.Id).DefaultIfEmpty(0).Max() + 1;
			}
			base.InsertItem(index, item);
		}

		public AccountTag Get(int id) { return this.FirstOrDefault(t => t.Id == id); }
		public AccountTag Get(string name) { return this.FirstOrDefault(t => t.Name == name); }
		public AccountTag[] Get(IEnumerable<int> ids) { return ids?.Select(Get).Where(t => t != null).ToArray(); }
		public AccountTag[] Get(IEnumerable<string> names) { return names?.Select(Get).Where(t => t != null).ToArray(); }
		public int[] GetIds(IEnumerable<IAccountTag> tags) { return tags?.Select(t => t.Id).ToArray(); }
		public int IndexOf(int id) { return IndexOf(Get(id)); }
		public bool Contains(int id) { return Get(id) != null; }
		public bool TryGetValue(int id, out AccountTag item) { item = Get(id); return item != null; }
	}

	/// <summary>The accounts, looked up by login name (any case) or id.</summary>
	public class AccountCollection : RevisionList<IAccountSettings>, IAccountCollection {
		public event ItemModifiedEventHandler<IAccountSettings> ObservableItemModifiedEvent;

		public IAccountSettings this[string loginName] {
			get { return GetByLoginName<IAccountSettings>(loginName); }
			set {
				int i = IndexOf(this[loginName]);
				if (i >= 0) this[i] = value; else Add(value);
			}
		}

		public T Get<T>(int id) where T : IAccountSettings { return this.OfType<T>().FirstOrDefault(a => a.Id == id); }
		public T GetByLoginName<T>(string name) where T : IAccountSettings { return this.OfType<T>().FirstOrDefault(a => string.Equals(a.UserName, name, StringComparison.OrdinalIgnoreCase)); }
		public IEnumerable<T> Get<T>() where T : IAccountSettings { return this.OfType<T>(); }
		public bool ExistsByLoginName(string name) { return GetByLoginName<IAccountSettings>(name) != null; }
		public bool Exists(int id) { return Get<IAccountSettings>(id) != null; }
		public bool TryGetByLoginName<T>(string name, out T item) where T : IAccountSettings { item = GetByLoginName<T>(name); return item != null; }
		public bool TryGetValue<T>(int id, out T item) where T : IAccountSettings { item = Get<T>(id); return item != null; }

		/// <summary>The first account whose extension of that name the function accepts.</summary>
		public T GetByExtension<T, U>(string name, Func<T, U, bool> func) where T : IAccountSettings where U : IAccountExtension {
			return this.OfType<T>().FirstOrDefault(a => a.Extensions.TryGetValue(name, out U e) && func(a, e));
		}

		/// <summary>The first device account whose address of that index (the address manager's list) matches.</summary>
		public T GetByAddress<T>(int idx, string searchFor) where T : IDeviceAccountSettings { return GetByAddress<T>(idx, a => a == searchFor); }
		public T GetByAddress<T>(int idx, Func<string, bool> func) where T : IDeviceAccountSettings {
			return this.OfType<T>().FirstOrDefault(a => idx >= 0 && idx < a.Addresses.Count && func(a.Addresses[idx] ?? string.Empty));
		}
	}

	/// <summary>Mappings of account tags to objects (no built part registers any).</summary>
	public class TagsMappingList : ITagsMappings {
		private readonly List<TagMapping> m_mappings = new List<TagMapping>();

		public event NotifyListChangedEventHandler<TagMapping> ListModifiedEvent;

		public T[] Get<T>(IAccountTag tag) { return Get<T>(new[] { tag }); }

		public T[] Get<T>(IEnumerable<IAccountTag> tags) {
			lock (m_mappings) {
				return m_mappings.Where(m => m.Tags.Any(t => tags.Any(x => x.Id == t.Id))).SelectMany(m => m.Values.OfType<T>()).Distinct().ToArray();
			}
		}

		public void AddMapping(TagMapping mapping) {
			lock (m_mappings) { m_mappings.Add(mapping); }
			ListModifiedEvent?.Invoke(this, new NotifyListChangedEventArgs<TagMapping>(NotifyListChangedAction.Add, mapping));
		}

		public void RemoveMapping(TagMapping mapping) {
			lock (m_mappings) { m_mappings.Remove(mapping); }
			ListModifiedEvent?.Invoke(this, new NotifyListChangedEventArgs<TagMapping>(NotifyListChangedAction.Remove, mapping));
		}
	}
}
